/*
 * Returns the Portuguese names of victory reasons for ILabelsMotivoVitoria, plus the header of the
 * column they fill; all are fixed literals.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
    public class LabelsMotivoVitoriaPortuguese : ILabelsMotivoVitoria
    {
        public string Coluna => "Motivo";
        public string MaisPontos => "Mais pontos";
        public string DiferencaDePontos => "Diferença de pontos";
        public string GamJeomMaximo => "Gam-jeom máximo";
        public string LimiteGoldenRound => "Limite do golden round";
		/// <summary>
		/// Tie-break reasons share the prefix "Desempate: ", which sets them apart from the direct
		/// victory reasons above.
		/// </summary>
		public string DesempatePorTecnica => "Desempate: golpe técnico";
		public string DesempatePorCabeca => "Desempate: chute na cabeça";
		public string DesempatePorTronco => "Desempate: chute no tronco";
		public string DesempatePorPunho => "Desempate: soco";
		public string DesempatePorGamJeom => "Desempate: menos gam-jeom";
		public string DesempatePorGolpes => "Desempate: golpes registrados";
        public string DesempatePorGiroDeCabeca => "Desempate: giro na cabeça";
        public string DesempatePorPrimeiroPonto => "Desempate: primeiro ponto";
		public string DesempatePorPrimeiroHit => "Desempate: primeiro hit";
		/// <summary>
		/// Its text matches MotivoArbitro in LabelsFinishRoundPortuguese although the member name
		/// differs.
		/// </summary>
		public string DecisaoDeSuperioridade => "Decisão do árbitro";
		public string BarraDeVida => "Barra de vida";
		public string RoundsVencidos => "Rounds vencidos";
		public string InterrupcaoPeloArbitro => "Interrupção pelo árbitro";
		/// <summary>
		/// Two disqualification texts follow: a general one and one naming unsporting conduct.
		/// </summary>
		public string Desistencia => "Desistência";
		public string Desclassificacao => "Desclassificação";
		public string DesclassificacaoPorConduta => "Desclassificação por conduta antidesportiva";
    }
}
