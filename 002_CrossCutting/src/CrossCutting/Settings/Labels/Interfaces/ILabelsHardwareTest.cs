/*
 * Two get-only captions: one for the hardware test and one for reset.
 */
namespace CrossCutting.Settings.Labels.Interfaces;

public interface ILabelsHardwareTest
{
    string HardwareTest { get; }
    string Reset { get; }
}
