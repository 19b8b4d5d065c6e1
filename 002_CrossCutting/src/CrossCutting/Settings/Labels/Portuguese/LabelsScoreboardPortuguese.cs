/*
 * Provides ILabelsScoreboard with fixed Portuguese scoreboard captions; the colours and the apply
 * button are all capitals.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
	public class LabelsScoreboardPortuguese : ILabelsScoreboard
	{
		public string Blue => "AZUL";
		public string Red => "VERMELHO";
		public string Head => "Cabeça";
		/// <summary>
		/// The + suffix marks the technical variant of the head and body captions.
		/// </summary>
		public string HeadTech => "Cabeça +";
		public string Body => "Tronco";
		public string BodyTech => "Tronco +";
		public string Punch => "Soco";
		public string Apply => "APLICAR";
	}
}
