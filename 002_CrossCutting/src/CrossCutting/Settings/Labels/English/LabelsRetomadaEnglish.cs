/*
 * English title and prompt for resuming an unfinished match; the prompt needs seven values, {0} to
 * {6}.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English;

public class LabelsRetomadaEnglish : ILabelsRetomada
{
    public string Titulo => "Resume match";
    public string LutaEncontrada => "An unfinished match was found:\n\nMatch {0} — {1} (blue) × {2} (red)\nRound {3} · Score {4} × {5}\nSaved at {6}\n\nDo you want to resume this match?";
}
