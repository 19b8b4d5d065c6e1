/*
 * Provides ILabelsManager with the Portuguese captions and prompts of the main control panel as
 * constant literals.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
	public class LabelsManagerPortuguese : ILabelsManager
	{
		public string StartRound => "Iniciar Round";
		public string Pause => "Pausar / Continuar";
		public string Timeout => "Zerar Tempo";
		public string KyeShi => "Tempo Médico";
		public string MatchLog => "Logs";
		public string Scoreboard => "Alterar Placar";
		public string EndMatch => "Encerrar Luta";
		/// <summary>
		/// ExternalScreenOn and ExternalScreenOff are the two states of the second-screen toggle;
		/// only the word after the dash differs.
		/// </summary>
		public string ExternalScreenOn => "2ª Tela - ABERTO";
		public string ExternalScreenOff => "2ª Tela - FECHADO";
		public string MatchManager => "Gerenciar Luta";
		/// <summary>
		/// Same text as HardwareTest in LabelsHardwareTestPortuguese; changing one leaves the other
		/// as it is.
		/// </summary>
		public string HardwareTest => "Testar Hardware";
		public string Configuration => "Configurações";
		public string Potencia => "Potência";
		public string CheckUpdates => "Verificar atualização";
		/// <summary>
		/// Confirm and the Gam-Jeom texts below are prompts put to the operator before an action.
		/// </summary>
		public string Confirm => "Confirmar?";
		public string AddRedGamJeom => "Adicionar Gam-Jeom pro Vermelho?";
		public string AddBlueGamJeom => "Adicionar Gam-Jeom pro Azul";
		public string RemoveRedGamJeom => "Remover Gam-Jeom do Vermelho";
		public string RemoveBlueGamJeom => "Remover Gam-Jeom do Azul";
		public string NotConnected => "Não conectado";
		public string NotConfigured => "Não configurado";
		public string Connected => "Hardware Conectado";
		public string Configured => "Luta Configurada";
		public string Exit => "Deseja realmente sair?";
	}
}
