/*
 * English victory captions for the winner display, exposed through ILabelsWinner.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English;

public class LabelsWinnerEnglish : ILabelsWinner
{
    public string Vitory => "Vitory";
    public string Winner => "WINNER";
}
