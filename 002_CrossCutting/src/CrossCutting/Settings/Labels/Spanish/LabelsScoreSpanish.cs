/*
 * Gives the Spanish status captions for the score display through ILabelsScore: timeout, rest, not
 * started and finished. Each is a fixed literal.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish
{
    public class LabelsScoreSpanish : ILabelsScore
    {
        public string Timeout => "Tiempo Agotado";

        public string RestTime => "Tiempo de Descanso";

        public string NotInitialized => "No Iniciado";

        public string Finished => "Combate Finalizado";
    }
}
