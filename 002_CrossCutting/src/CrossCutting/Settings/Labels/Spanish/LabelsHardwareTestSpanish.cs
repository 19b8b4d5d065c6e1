/*
 * Returns fixed Spanish strings for the ILabelsHardwareTest labels; the class holds no state.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish
{
    public class LabelsHardwareTestSpanish : ILabelsHardwareTest
    {
        public string HardwareTest => "Probar Hardware";

        public string Reset => "Reiniciar";
    }
}
