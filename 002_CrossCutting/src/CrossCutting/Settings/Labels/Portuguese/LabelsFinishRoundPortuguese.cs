/*
 * Gives ILabelsFinishRound its Portuguese texts for choosing and applying a round winner; each
 * getter returns a constant literal with no formatting placeholders.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
	public class LabelsFinishRoundPortuguese : ILabelsFinishRound
	{
		public string Title => "Vencedor";
		public string Winner => "Selecione o Vencedor do Round";
		public string Blue => "Azul";
		public string Red => "Vermelho";
		public string Apply => "Aplicar";

		public string Match => "Luta";
		public string Round => "Round";
		public string BlueGamJeom => "Gam-Jeom Azul";
		public string RedGamJeom => "Gam-Jeom Vermelho";

		/// <summary>
		/// Points and MenorVence are lowercase fragments meant to follow a number or a criterion
		/// name, not to stand alone as captions.
		/// </summary>
		public string Points => "pontos";
		/// <summary>
		/// Full sentence for the case where no criterion separates the athletes.
		/// </summary>
		public string EmpateTotal => "Empate por todos os critérios. A decisão é do árbitro.";
		public string ResumoDosCriterios => "Resumo dos critérios";
		public string Criterio => "Critério";
		public string MotivoSugerido => "Sugestão do sistema";
		public string MotivoArbitro => "Decisão do árbitro";
		public string MenorVence => "menor vence";
		public string CriterioDecisivo => "Critério que decidiu";
		public string Selecionado => "Selecionado";
		public string SemSelecao => "Selecione o vencedor para aplicar.";
		public string CorrigirPlacar => "Corrigir placar";
	}
}
