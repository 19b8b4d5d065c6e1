/*
 * Gives the Spanish words used to announce a winner through ILabelsWinner. Winner is in upper case
 * and Vitory is not.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish
{
    public class LabelsWinnerSpanish : ILabelsWinner
    {
        public string Vitory => "Victoria";

        public string Winner => "GANADOR";
    }
}
