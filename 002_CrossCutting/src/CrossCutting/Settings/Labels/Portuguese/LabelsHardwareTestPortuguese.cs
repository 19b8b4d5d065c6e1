/*
 * Holds the two Portuguese captions that ILabelsHardwareTest exposes, both fixed literals.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
	public class LabelsHardwareTestPortuguese : ILabelsHardwareTest
	{
		public string HardwareTest => "Testar Hardware";
		public string Reset => "Reiniciar";
	}
}
