/*
 * Supplies ILabelsScore with four fixed Portuguese status words for the score display: paused,
 * rest, not started and finished.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
	public class LabelsScorePortuguese : ILabelsScore
	{
		public string Timeout => "Pausado";
		public string RestTime => "Intervalo";
		public string NotInitialized => "Não Iniciado";
		public string Finished => "Luta Finalizada";
	}
}
