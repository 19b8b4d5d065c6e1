namespace CrossCutting.Settings.Labels.Interfaces;

/// <summary>
/// Read-only status captions for the score view: timeout, rest, not started and finished.
/// </summary>
public interface ILabelsScore
{
    string Timeout { get; }
    string RestTime { get; }
    string NotInitialized { get; }
    string Finished { get; }
}
