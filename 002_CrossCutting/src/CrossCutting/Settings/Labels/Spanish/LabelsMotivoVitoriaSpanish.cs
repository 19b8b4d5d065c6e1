/*
 * Lists the Spanish names for the ways a fight or round can be won, behind ILabelsMotivoVitoria.
 * It also supplies the Coluna header for the column that shows them. Every property returns a
 * fixed literal with no placeholders.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish
{
    public class LabelsMotivoVitoriaSpanish : ILabelsMotivoVitoria
    {
        public string Coluna => "Motivo";
        public string MaisPontos => "Más puntos";
        public string DiferencaDePontos => "Diferencia de puntos";
        public string GamJeomMaximo => "Gam-jeom máximo";
        public string LimiteGoldenRound => "Límite del golden round";
        /// <summary>
        /// Every tiebreak label starts with "Desempate: " followed by the deciding criterion, so
        /// these labels sort together alphabetically.
        /// </summary>
        public string DesempatePorTecnica => "Desempate: golpe técnico";
        public string DesempatePorCabeca => "Desempate: patada a la cabeza";
        public string DesempatePorTronco => "Desempate: patada al tronco";
        public string DesempatePorPunho => "Desempate: puño";
        public string DesempatePorGamJeom => "Desempate: menos gam-jeom";
        public string DesempatePorGolpes => "Desempate: golpes registrados";
        public string DesempatePorGiroDeCabeca => "Desempate: giro a la cabeza";
        public string DesempatePorPrimeiroPonto => "Desempate: primer punto";
        public string DesempatePorPrimeiroHit => "Desempate: primer golpe";
        public string DecisaoDeSuperioridade => "Decisión del árbitro";
        public string BarraDeVida => "Barra de vida";
        public string RoundsVencidos => "Rounds ganados";
        public string InterrupcaoPeloArbitro => "Detención por el árbitro";
        public string Desistencia => "Abandono";
        /// <summary>
        /// There are two disqualification texts. DesclassificacaoPorConduta adds the reason, while
        /// Desclassificacao gives none.
        /// </summary>
        public string Desclassificacao => "Descalificación";
        public string DesclassificacaoPorConduta => "Descalificación por conducta antideportiva";
    }
}
