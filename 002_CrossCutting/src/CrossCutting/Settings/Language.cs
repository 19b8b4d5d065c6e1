/*
 * Pairs the match-log label set and the victory-reason label set of each language into one of
 * three shared instances, all built once. GetInstance picks an instance by LanguageEnum, and
 * callers then read GetLabelsLogDaLuta or GetLabelsMotivoVitoria from it.
 */
using CrossCutting.Settings.Labels.English;
using CrossCutting.Settings.Labels.Interfaces;
using CrossCutting.Settings.Labels.Portuguese;
using CrossCutting.Settings.Labels.Spanish;

namespace CrossCutting.Settings;

/// <summary>
/// The label texts of one language.
/// </summary>
public class Language
{
    /// <summary>
    /// The constructor is private, so these three are the only instances, and each one is reused on
    /// every lookup.
    /// </summary>
    private static readonly Language Portuguese = new(new LabelsLogDaLutaPortuguese(), new LabelsMotivoVitoriaPortuguese());
    private static readonly Language English = new(new LabelsLogDaLutaEnglish(), new LabelsMotivoVitoriaEnglish());
    private static readonly Language Spanish = new(new LabelsLogDaLutaSpanish(), new LabelsMotivoVitoriaSpanish());

    public ILabelsLogDaLuta GetLabelsLogDaLuta { get; }
    public ILabelsMotivoVitoria GetLabelsMotivoVitoria { get; }

    private Language(ILabelsLogDaLuta labelsLogDaLuta, ILabelsMotivoVitoria labelsMotivoVitoria)
    {
        GetLabelsLogDaLuta = labelsLogDaLuta;
        GetLabelsMotivoVitoria = labelsMotivoVitoria;
    }

    /// <summary>
    /// A value outside the enum falls back to Portuguese.
    /// </summary>
    public static Language GetInstance(LanguageEnum language) => language switch
    {
        LanguageEnum.English => English,
        LanguageEnum.Spanish => Spanish,
        _ => Portuguese
    };
}
