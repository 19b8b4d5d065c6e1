/*
 * English text for the video replay buttons and for the question asked when a replay is requested.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English;

public class LabelsReplayEnglish : ILabelsReplay
{
    public string Titulo => "Video replay";
    public string BotaoAzul => "🎥 VIDEO BLUE ({0})";
    public string BotaoVermelho => "🎥 VIDEO RED ({0})";
    /// <summary>
    /// {0} names the side that asked, and the three answers map to a Yes/No/Cancel choice.
    /// </summary>
    public string Pergunta => "Replay requested by {0}.\n\nWas the replay ACCEPTED?\n\nYes — accepted: quota is kept and the scoreboard opens for correction.\nNo — rejected: the athlete loses 1 quota.\nCancel — the request does not count.";
    public string Azul => "BLUE";
    public string Vermelho => "RED";
}
