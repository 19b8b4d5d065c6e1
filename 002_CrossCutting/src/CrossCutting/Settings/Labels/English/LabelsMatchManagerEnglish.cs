/*
 * Supplies the English text for the match settings and fight management screens through
 * ILabelsMatchManager. This covers field captions, dialog titles, confirmation and result
 * messages, and the match history view. Every member is an expression-bodied property that returns
 * a constant, so nothing is cached or shared and each read gives the same text. Entries containing
 * {0} and similar are format templates, and the caller must supply the matching number of values.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English;

public class LabelsMatchManagerEnglish : ILabelsMatchManager
{
    public string Rounds => "Rounds";
    public string RoundTime => "Round Time";
    public string KyeShiTime => "Kye-Shi Time";
    public string RestTime => "Rest Time";
    public string GoldenRoundTime => "Golden Round";
    public string DifferentialScore => "Differential Score";
    public string MaxGamJeom => "Max Gam-Jeom";
    public string CotaDeVideo => "Video replay (quota)";
    public string VictoryBy => "Victory By";
    public string BodyLevel => "Body Level";
    public string HeadLevel => "Head Level";
    public string BlueAthlete => "Blue Atlhete";
    public string RedAthlete => "Red Atlhete";
    public string Blue => "Blue";
    public string Red => "Red";
    public string Save => "Save";
    public string lblMatchNumber => "Match Number";
    public string ManageFights => "Manage Fights";
    public string SelectFight => "Select Fight";
    public string NewFight => "New Fight";
    public string Edit => "Edit";
    public string Delete => "Delete";
    public string Cancel => "Cancel";
    public string Select => "Select";
    public string BlueSigla => "Blue Abbreviation";
    public string RedSigla => "Red Abbreviation";
    public string FightNumber => "Number";
    public string AddRow => "Add Row";
    public string ReorderByFightNumber => "Reorder by No.";

    // Mensagens do gerenciador e do seletor de lutas
    public string FightManagerTitle => "Manage Fights";
    public string FightSelectorTitle => "Select Fight";
    public string FillRequiredFields => "Fill in all required fields.";
    public string SelectFightToEdit => "Select a fight to edit.";
    public string SelectFightToDelete => "Select a fight to delete.";
    public string ConfirmDelete => "Are you sure you want to delete this fight?";
    public string FightDeletedSuccess => "Fight deleted successfully!";
    public string FightSavedSuccess => "Fight saved successfully!";
    public string SelectOneFight => "Select a fight.";
    /// <summary>
    /// Each of these three error messages takes exactly one value in {0}, the error detail shown
    /// after the colon.
    /// </summary>
    public string ErrorLoadingFights => "Error loading fights: {0}";
    public string ErrorSavingFight => "Error saving fight: {0}";
    public string ErrorDeletingFight => "Error deleting fight: {0}";

    // ClearAll
    public string ClearAll => "🧹 Clear All";
    /// <summary>
    /// Worded as a yes/no question, so it fits a confirmation dialog shown before every fight is
    /// removed.
    /// </summary>
    public string ConfirmClearAll =>
        "Are you sure you want to delete all fights? This action cannot be undone.";
    public string AllFightsClearedSuccess => "All fights cleared successfully!";
    public string ErrorClearingFights => "Error clearing fights: {0}";

    // Log da luta (integridade do banco)
    public string MatchLog => "History";
    public string ViewMatchLog => "View match history";
    public string NoMatchLogForFight => "This fight has no recorded history yet.";
    public string ErrorLoadingMatchLog => "Could not load the match history: {0}";
    /// <summary>
    /// Needs three values in order: the fight number for {0}, then the two sides for {1} and {2},
    /// joined by an x.
    /// </summary>
    public string MatchLogHeader => "Fight {0} — {1} x {2}";
    /// <summary>
    /// The {0} receives the location where the unreadable database was kept.
    /// </summary>
    public string DatabaseBackupCreated =>
        "The previous database could not be read and was preserved at: {0}";
}
