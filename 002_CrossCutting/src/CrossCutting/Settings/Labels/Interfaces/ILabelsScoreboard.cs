namespace CrossCutting.Settings.Labels.Interfaces;

/// <summary>
/// Read-only scoreboard captions: colours, each scoring type and an apply action.
/// </summary>
public interface ILabelsScoreboard
{
    string Blue { get; }
    string Red { get; }
    string Head { get; }
    string HeadTech { get; }
    string Body { get; }
    string BodyTech { get; }
    string Punch { get; }
    string Apply { get; }
}
