/*
 * Supplies the fixed Portuguese texts for the final-decision screen through ILabelsDecisaoFinal;
 * every property returns a string literal, so reading it has no side effects and always yields the
 * same text.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
    public class LabelsDecisaoFinalPortuguese : ILabelsDecisaoFinal
    {
        public string Titulo => "Decisão final";

        public string Luta => "Luta";
        public string Round => "Round";
        public string Azul => "Azul";
        public string Vermelho => "Vermelho";

        public string Pontos => "Pontos";
        public string GamJeom => "Gam-jeom";
        public string Rounds => "Rounds";
        public string Vencedor => "Vencedor";
        public string Decisao => "Decisão";

        /// <summary>
        /// Lowercase fragment, so it reads as a qualifier placed after another word rather than as
        /// a standalone caption.
        /// </summary>
        public string Sugerida => "sugerida";
        public string Confirmar => "Confirmar";
        public string VoltarALuta => "Voltar à luta";

        public string SelecioneOVencedor => "Selecione o vencedor.";
        public string AguardandoDecisao => "Aguardando decisão";
        public string ConfirmarEncerramentoManual =>
            "Deseja encerrar a luta manualmente?";
    }
}
