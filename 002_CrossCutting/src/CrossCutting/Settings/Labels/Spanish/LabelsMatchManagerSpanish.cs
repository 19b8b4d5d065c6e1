/*
 * Holds the Spanish text for setting up a match and managing the stored list of fights through
 * ILabelsMatchManager. It covers field captions, buttons, window titles, validation messages and
 * the results of saving, deleting and clearing. Every property returns a literal. The error,
 * header and backup texts carry composite-format placeholders that a caller fills, for example
 * with string.Format.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish
{
    public class LabelsMatchManagerSpanish : ILabelsMatchManager
    {
        public string Rounds => "Rounds";
        public string RoundTime => "Tiempo de Round";
        public string KyeShiTime => "Tiempo Médico";
        public string RestTime => "Descanso";
        public string GoldenRoundTime => "Round de Oro";
        public string DifferentialScore => "Diferencia de Puntos";
        public string MaxGamJeom => "Gam-Jeom Máximo";
        /// <summary>
        /// The word "cuota" in parentheses ties this caption to the replay quota described in
        /// LabelsReplaySpanish.Pergunta.
        /// </summary>
        public string CotaDeVideo => "Repetición (cuota)";
        public string VictoryBy => "Victoria por";
        public string BodyLevel => "Nivel del Chaleco";
        public string HeadLevel => "Nivel del Casco";
        public string BlueAthlete => "Atleta Azul";
        public string RedAthlete => "Atleta Rojo";
        public string Blue => "Azul";
        public string Red => "Rojo";
        public string Save => "Guardar";
        /// <summary>
        /// lblMatchNumber keeps its lower-case prefix because an implementing member's name must
        /// match the interface member exactly.
        /// </summary>
        public string lblMatchNumber => "N° Combate";
        public string ManageFights => "Gestionar Combates";
        public string SelectFight => "Seleccionar Combate";
        public string NewFight => "Nuevo Combate";
        public string Edit => "Editar";
        public string Delete => "Eliminar";
        public string Cancel => "Cancelar";
        public string Select => "Seleccionar";
        public string BlueSigla => "Sigla Azul";
        public string RedSigla => "Sigla Roja";
        public string FightNumber => "Número";
        public string AddRow => "Agregar Fila";
        public string ReorderByFightNumber => "Reordenar por N°";
        /// <summary>
        /// FightManagerTitle and FightSelectorTitle repeat the text of ManageFights and
        /// SelectFight. Changing a caption therefore means editing both members.
        /// </summary>
        public string FightManagerTitle => "Gestionar Combates";
        public string FightSelectorTitle => "Seleccionar Combate";
        public string FillRequiredFields => "Complete todos los campos obligatorios.";
        public string SelectFightToEdit => "Seleccione un combate para editar.";
        public string SelectFightToDelete => "Seleccione un combate para eliminar.";
        public string ConfirmDelete => "¿Está seguro de que desea eliminar este combate?";
        public string FightDeletedSuccess => "¡Combate eliminado con éxito!";
        public string FightSavedSuccess => "¡Combate guardado con éxito!";
        public string SelectOneFight => "Seleccione un combate.";
        /// <summary>
        /// Each of these four error texts has one {0} slot. For example,
        /// string.Format(ErrorLoadingFights, "timeout") gives "Error al cargar combates: timeout".
        /// Calling string.Format with no argument throws FormatException.
        /// </summary>
        public string ErrorLoadingFights => "Error al cargar combates: {0}";
        public string ErrorSavingFight => "Error al guardar combate: {0}";
        public string ErrorDeletingFight => "Error al eliminar combate: {0}";
        /// <summary>
        /// The leading emoji and space are part of the literal, so any code that compares or
        /// measures this caption sees them too.
        /// </summary>
        public string ClearAll => "🧹 Limpiar Todo";
        /// <summary>
        /// Unlike ConfirmDelete, this prompt states that the action cannot be undone.
        /// </summary>
        public string ConfirmClearAll => "¿Está seguro de que desea eliminar todos los combates? Esta acción no se puede deshacer.";
        public string AllFightsClearedSuccess => "¡Todos los combates eliminados con éxito!";
        public string ErrorClearingFights => "Error al limpiar combates: {0}";
        public string MatchLog => "Historial";
        public string ViewMatchLog => "Ver historial del combate";
        public string NoMatchLogForFight => "Este combate aún no tiene historial registrado.";
        public string ErrorLoadingMatchLog => "No se pudo cargar el historial del combate: {0}";
        /// <summary>
        /// MatchLogHeader takes three arguments. string.Format(MatchLogHeader, 7, "A", "B") gives
        /// "Combate 7 — A x B".
        /// </summary>
        public string MatchLogHeader => "Combate {0} — {1} x {2}";
        /// <summary>
        /// The {0} slot receives the location that follows "se conservó en:".
        /// </summary>
        public string DatabaseBackupCreated => "La base de datos anterior no pudo leerse y se conservó en: {0}";
    }
}
