/*
 * Implements ILabelsMatchManager with Portuguese texts for match configuration, the fight list
 * editor and its messages. Most members are fixed captions; the error, header and backup members
 * are .NET composite format strings whose numbered slots must be filled in order, and the number
 * of slots differs per member.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
	public class LabelsMatchManagerPortuguese : ILabelsMatchManager
	{
		public string Rounds => "Rounds";
		public string RoundTime => "Tempo de Luta";
		public string KyeShiTime => "Tempo Médico";
		public string RestTime => "Intervalo";
		public string GoldenRoundTime => "Golden Round";
		public string DifferentialScore => "Diferença de Pontos";
		public string MaxGamJeom => "Gam-Jeom Máximo";
		public string CotaDeVideo => "Replay (cota)";
		public string VictoryBy => "Vitória por";
		public string BodyLevel => "Calibragem Tronco";
		public string HeadLevel => "Calibragem Capacete";
		public string BlueAthlete => "Atleta Azul";
		public string RedAthlete => "Atleta Vermelho";
		public string Blue => "Azul";
		public string Red => "Vermelho";
		public string Save => "Salvar";
		/// <summary>
		/// Member name starts with lowercase lbl unlike the rest; renaming it means changing
		/// ILabelsMatchManager as well.
		/// </summary>
		public string lblMatchNumber => "Nº Luta";

		public string ManageFights => "Gerenciar Lutas";
		public string SelectFight => "Selecionar Luta";
		public string NewFight => "Nova Luta";
		public string Edit => "Editar";
		public string Delete => "Excluir";
		public string Cancel => "Cancelar";
		public string Select => "Selecionar";
		public string BlueSigla => "Sigla Azul";
		public string RedSigla => "Sigla Vermelha";
		public string FightNumber => "Número";
		public string AddRow => "Adicionar Linha";
		public string ReorderByFightNumber => "Reordenar por Nº";

		/// <summary>
		/// FightManagerTitle and FightSelectorTitle repeat the texts of ManageFights and
		/// SelectFight; each pair is edited separately.
		/// </summary>
		public string FightManagerTitle => "Gerenciar Lutas";
		public string FightSelectorTitle => "Selecionar Luta";

		public string FillRequiredFields => "Preencha todos os campos obrigatórios.";
		public string SelectFightToEdit => "Selecione uma luta para editar.";
		public string SelectFightToDelete => "Selecione uma luta para excluir.";
		public string ConfirmDelete => "Tem certeza que deseja excluir esta luta?";
		public string FightDeletedSuccess => "Luta excluída com sucesso!";
		public string FightSavedSuccess => "Luta salva com sucesso!";
		public string SelectOneFight => "Selecione uma luta.";
		/// <summary>
		/// Each error text has one slot, {0}, placed after the colon for a detail text.
		/// </summary>
		public string ErrorLoadingFights => "Erro ao carregar lutas: {0}";
		public string ErrorSavingFight => "Erro ao salvar luta: {0}";
		public string ErrorDeletingFight => "Erro ao excluir luta: {0}";

		public string ClearAll => "🧹 Limpar Tudo";
		public string ConfirmClearAll => "Tem certeza que deseja excluir todas as lutas? Esta ação não pode ser desfeita.";
		public string AllFightsClearedSuccess => "Todas as lutas foram excluídas com sucesso!";
		public string ErrorClearingFights => "Erro ao limpar lutas: {0}";

		public string MatchLog => "Histórico";
		public string ViewMatchLog => "Ver histórico da luta";
		public string NoMatchLogForFight => "Esta luta ainda não possui histórico registrado.";
		public string ErrorLoadingMatchLog => "Não foi possível carregar o histórico da luta: {0}";
		/// <summary>
		/// Three slots: {0} before the dash, {1} and {2} on either side of the x; given 12, A and B
		/// it reads "Luta 12 — A x B".
		/// </summary>
		public string MatchLogHeader => "Luta {0} — {1} x {2}";

		/// <summary>
		/// Single slot {0} holds the location where the earlier database was preserved, shown after
		/// the colon.
		/// </summary>
		public string DatabaseBackupCreated =>
			"O banco de dados anterior não pôde ser lido e foi preservado em: {0}";
	}
}
