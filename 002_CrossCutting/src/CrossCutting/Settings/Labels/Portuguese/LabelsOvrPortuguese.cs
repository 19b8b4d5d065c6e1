/*
 * Supplies ILabelsOvr with the Portuguese texts for the integration settings tab, connection
 * status, fight loading window and pairing flow. Many members are composite format strings with
 * numbered slots, so a caller must pass as many values as the highest slot plus one; status texts
 * that begin with a separator are built to be appended to another status line.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
	public class LabelsOvrPortuguese : ILabelsOvr
	{
		public string Aba => "🏆 OVR";
		public string Titulo => "INTEGRAÇÃO OVR";
		public string Ajuda =>
			"Digite ou cole a URL gerada no OVR em Dia do evento › Placar Eletrônico e informe o número desta quadra (Court).";
		public string UrlAtual => "URL atual:";
		public string Nenhuma => "nenhuma";
		public string NovaUrl => "Nova URL:";
		public string NovaUrlDica => "Digite ou cole aqui para substituir a URL atual";
		public string Quadra => "Número da quadra:";
		public string Habilitar => "Habilitar integração";
		public string TestarConexao => "TESTAR CONEXÃO";
		public string Salvar => "💾 SALVAR";

		/// <summary>
		/// Among the status texts, only EstadoConectado takes a value: the last contact, in slot
		/// {0}.
		/// </summary>
		public string EstadoDesabilitado => "Integração desabilitada";
		public string EstadoNaoConfigurado => "Informe a URL e a quadra";
		public string EstadoAguardando => "Aguardando contato com o OVR";
		public string EstadoTestando => "Testando conexão…";
		public string EstadoConectado => "Conectado — último contato {0}";
		public string EstadoSemConexao => "Sem conexão com o OVR";
		public string EstadoTokenInvalido => "URL inválida ou revogada — gere outra no OVR";
		/// <summary>
		/// Pendentes and Recusados start with a space and a middle dot and hold a count in {0};
		/// with 3 the first reads " · 3 envio(s) pendente(s)".
		/// </summary>
		public string Pendentes => " · {0} envio(s) pendente(s)";

		public string UrlInvalida => "URL inválida. Confira a URL completa no painel Placar Eletrônico ou na ficha da quadra.";
		/// <summary>
		/// States the accepted range to the user: 1 or more.
		/// </summary>
		public string QuadraInvalida => "Informe o número da quadra (1 ou mais).";
		public string Salvo => "Configuração salva.";
		public string TesteOk => "Conexão com o OVR funcionando.";
		public string TesteFalhou => "Falha no teste: {0}";

		public string BotaoCarregar => "📡 Carregar do OVR";
		public string Buscando => "Buscando…";
		public string NaoConfigurada => "Configure a integração em Configurações › OVR.";
		/// <summary>
		/// NenhumaLuta and TituloJanelaLutas take the court number in {0}.
		/// </summary>
		public string NenhumaLuta => "Nenhuma luta disponível para a quadra {0}.";
		public string ErroBusca => "Não foi possível buscar as lutas: {0}";

		public string TituloJanelaLutas => "Lutas da quadra {0}";
		public string ColunaNumero => "Nº";
		public string ColunaFase => "Fase";
		public string ColunaAzul => "Azul";
		public string ColunaVermelho => "Vermelho";
		public string ColunaCategoria => "Categoria";
		public string ColunaConfiguracao => "Rounds";
		public string Carregar => "CARREGAR";
		public string Cancelar => "CANCELAR";
		/// <summary>
		/// Three slots: {0} after Luta, then {1} and {2} on either side of ×; 5, A and B give "Luta
		/// 5 carregada: A × B".
		/// </summary>
		public string LutaCarregada => "Luta {0} carregada: {1} × {2}";
		/// <summary>
		/// Two slots, the remote configuration in {0} and the local one in {1}.
		/// </summary>
		public string AvisoConfiguracao => "Atenção: OVR usa {0}; o placar está em {1}.";
		public string ErroGravar => "Erro ao gravar a luta: {0}";
		public string TituloMensagem => "OVR";
		public string Recusados => " · {0} envio(s) recusado(s) pelo OVR — confira a luta na conferência";
		/// <summary>
		/// One slot, the number of pending sends; the text ends in a yes-or-no question.
		/// </summary>
		public string ConfirmarTrocaDeUrl =>
			"Há {0} envio(s) pendente(s) da URL atual. Eles serão entregues na nova URL. Se ela for de outro evento, esses envios se perdem. Continuar?";
		public string ReenviarRecusados => "🔁 REENVIAR RECUSADOS";
		public string RecusadosReenviados => "Os envios recusados voltaram para a fila.";

		public string ColunaSituacao => "Situação";
		public string SituacaoDisponivel => "Disponível";
		public string SituacaoCarregada => "Carregada";
		public string SituacaoEmAndamento => "Em andamento";
		/// <summary>
		/// A dash instead of words marks an unknown state.
		/// </summary>
		public string SituacaoDesconhecida => "—";
		/// <summary>
		/// {0} is the fight and {1} its state, wrapped in escaped double quotes inside the literal.
		/// </summary>
		public string ConfirmarLutaOcupada =>
			"A luta {0} está \"{1}\" no OVR e pode estar aberta em outro placar. Carregar neste placar mesmo assim?";

		public string ParearTitulo => "Parear com o OVR";
		public string ParearAjuda =>
			"No OVR, abra Dia do evento › Placar Eletrônico, clique em Conectar placar na placa desta quadra e digite aqui o código de 6 dígitos.";
		public string ParearCodigo => "Código de pareamento:";
		public string ParearBotao => "🔗 PAREAR";
		public string ParearCodigoFormato => "Digite os 6 dígitos mostrados no OVR.";
		/// <summary>
		/// Three slots; the third follows the fixed word Court.
		/// </summary>
		public string ParearSucesso => "Pareado com {0}, {1}, Court {2}.";
		public string ParearRecusado => "Código inválido ou expirado. Gere outro no OVR.";
		/// <summary>
		/// The 15-minute wait is only part of the message text.
		/// </summary>
		public string ParearMuitasTentativas => "Muitas tentativas com código errado. Aguarde 15 minutos e peça um código novo.";
		public string ParearSemConexao => "Não foi possível falar com o OVR. Verifique a internet deste computador.";
		public string Pareando => "Pareando…";
		public string ParearManual => "Ou digite a URL manualmente";
		public string ParearFalhou => "Não foi possível parear com o OVR: {0}";
	}
}
