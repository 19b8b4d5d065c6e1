using Domain.Enums;

namespace CrossCutting.Settings;

/// <summary>
/// One reading from a receiver: the device that sent it and its value (a sensor's force, or the
/// judge's button).
/// </summary>
public class FrameRecept
{
    public DeviceEnum Device { get; set; }
    public int Value { get; set; }
}
