/*
 * Provides the Spanish words for the scoreboard through ILabelsScoreboard. The "+" suffix on
 * HeadTech and BodyTech marks the technical form of each target. Blue, Red and Apply are in upper
 * case.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish
{
    public class LabelsScoreboardSpanish : ILabelsScoreboard
    {
        public string Blue     => "AZUL";
        public string Red      => "ROJO";
        public string Head     => "Cabeza";
        public string HeadTech => "Cabeza +";
        public string Body     => "Cuerpo";
        public string BodyTech => "Cuerpo +";
        public string Punch    => "Puño";
        public string Apply    => "APLICAR";
    }
}
