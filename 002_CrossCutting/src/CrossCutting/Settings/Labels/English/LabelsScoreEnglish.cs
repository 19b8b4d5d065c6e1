/*
 * Constant English texts for the scoreboard's timer and match states, exposed through
 * ILabelsScore.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English;

public class LabelsScoreEnglish : ILabelsScore
{
    public string Timeout => "Timeout";
    public string RestTime => "Rest Time";
    public string NotInitialized => "Not Initialized";
    public string Finished => "Finished Match";
}
