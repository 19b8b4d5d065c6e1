/*
 * Supplies the Spanish text for the ILabelsDecisaoFinal label set. Each property returns a fixed
 * literal, so instances hold no state and any instance gives the same strings.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish
{
    public class LabelsDecisaoFinalSpanish : ILabelsDecisaoFinal
    {
        public string Titulo => "Decisión final";
        public string Luta => "Combate";
        public string Round => "Round";
        public string Azul => "Azul";
        public string Vermelho => "Rojo";
        public string Pontos => "Puntos";
        public string GamJeom => "Gam-jeom";
        public string Rounds => "Rounds";
        public string Vencedor => "Ganador";
        public string Decisao => "Decisión";
        /// <summary>
        /// Unlike the other labels here, this one is lowercase, so it reads as a word placed after
        /// another label such as Decisao.
        /// </summary>
        public string Sugerida => "sugerida";
        public string Confirmar => "Confirmar";
        public string VoltarALuta => "Volver al combate";
        public string SelecioneOVencedor => "Seleccione el ganador.";
        public string AguardandoDecisao => "Esperando decisión";
        public string ConfirmarEncerramentoManual => "¿Desea finalizar el combate manualmente?";
    }
}
