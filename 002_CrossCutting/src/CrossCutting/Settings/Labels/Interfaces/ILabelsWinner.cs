namespace CrossCutting.Settings.Labels.Interfaces;

/// <summary>
/// Read-only captions for the winner display. The member name Vitory must be used as spelled.
/// </summary>
public interface ILabelsWinner
{
    string Vitory { get; }
    string Winner { get; }
}
