/*
 * Gives the Spanish title and prompt for offering to resume an unfinished fight, through
 * ILabelsRetomada.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish
{
    public class LabelsRetomadaSpanish : ILabelsRetomada
    {
        public string Titulo => "Reanudar combate";
        /// <summary>
        /// Needs seven arguments, {0} to {6}, in this order: fight number, blue athlete, red
        /// athlete, round, the two scores and the time saved. Passing fewer makes string.Format
        /// throw FormatException.
        /// </summary>
        public string LutaEncontrada =>
            "Se encontró un combate sin finalizar:\n\n" +
            "Combate {0} — {1} (azul) × {2} (rojo)\n" +
            "Round {3} · Marcador {4} × {5}\n" +
            "Guardado a las {6}\n\n" +
            "¿Desea reanudar este combate?";
    }
}
