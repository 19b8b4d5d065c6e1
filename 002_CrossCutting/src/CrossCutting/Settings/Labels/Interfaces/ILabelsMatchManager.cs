namespace CrossCutting.Settings.Labels.Interfaces;

/// <summary>
/// Read-only strings for the match configuration and fight list screens. These cover rule settings,
/// athlete fields, list actions, window titles, confirmation prompts and success or error messages.
/// </summary>
public interface ILabelsMatchManager
{
    /// <summary>
    /// The rule settings run from Rounds to HeadLevel.
    /// </summary>
    string Rounds { get; }
    string RoundTime { get; }
    string KyeShiTime { get; }
    string RestTime { get; }
    string GoldenRoundTime { get; }
    string DifferentialScore { get; }
    string MaxGamJeom { get; }
    string CotaDeVideo { get; }
    string VictoryBy { get; }
    string BodyLevel { get; }
    string HeadLevel { get; }
    string BlueAthlete { get; }
    string RedAthlete { get; }
    string Blue { get; }
    string Red { get; }
    string Save { get; }
    /// <summary>
    /// This member uses a lowercase prefix, unlike its neighbours, and must be written as it
    /// stands.
    /// </summary>
    string lblMatchNumber { get; }
    string ManageFights { get; }
    string SelectFight { get; }
    string NewFight { get; }
    string Edit { get; }
    string Delete { get; }
    string Cancel { get; }
    string Select { get; }
    /// <summary>
    /// The short colour tags sit beside the full Blue and Red captions.
    /// </summary>
    string BlueSigla { get; }
    string RedSigla { get; }
    string FightNumber { get; }
    string AddRow { get; }
    string ReorderByFightNumber { get; }
    string FightManagerTitle { get; }
    string FightSelectorTitle { get; }
    /// <summary>
    /// From here on the strings are user messages rather than field captions, mostly success, error
    /// or confirm prompts for loading, saving, deleting and clearing fights.
    /// </summary>
    string FillRequiredFields { get; }
    string SelectFightToEdit { get; }
    string SelectFightToDelete { get; }
    string ConfirmDelete { get; }
    string FightDeletedSuccess { get; }
    string FightSavedSuccess { get; }
    string SelectOneFight { get; }
    string ErrorLoadingFights { get; }
    string ErrorSavingFight { get; }
    string ErrorDeletingFight { get; }
    string ClearAll { get; }
    string ConfirmClearAll { get; }
    string AllFightsClearedSuccess { get; }
    string ErrorClearingFights { get; }
    /// <summary>
    /// A second MatchLog caption also appears in ILabelsManager, so each screen reads its own copy.
    /// </summary>
    string MatchLog { get; }
    string ViewMatchLog { get; }
    string NoMatchLogForFight { get; }
    string ErrorLoadingMatchLog { get; }
    string MatchLogHeader { get; }
    /// <summary>
    /// DatabaseBackupCreated is a message string.
    /// </summary>
    string DatabaseBackupCreated { get; }
}
