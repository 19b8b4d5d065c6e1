namespace CrossCutting.Settings.Labels.Interfaces;

/// <summary>
/// Read-only strings for the Ovr settings tab and its related windows. These cover the URL and
/// court fields with their connection states, the fight selection list, rejected items, fight
/// status, and pairing by code with its outcome messages.
/// </summary>
public interface ILabelsOvr
{
    string Aba { get; }
    string Titulo { get; }
    string Ajuda { get; }
    /// <summary>
    /// UrlAtual shows the saved value, and Nenhuma is its caption when there is none.
    /// </summary>
    string UrlAtual { get; }
    string Nenhuma { get; }
    string NovaUrl { get; }
    string NovaUrlDica { get; }
    string Quadra { get; }
    string Habilitar { get; }
    string TestarConexao { get; }
    string Salvar { get; }
    /// <summary>
    /// There are seven Estado captions, from disabled to invalid token.
    /// </summary>
    string EstadoDesabilitado { get; }
    string EstadoNaoConfigurado { get; }
    string EstadoAguardando { get; }
    string EstadoTestando { get; }
    string EstadoConectado { get; }
    string EstadoSemConexao { get; }
    string EstadoTokenInvalido { get; }
    string Pendentes { get; }
    /// <summary>
    /// The validation and result messages for saving and testing run from here to TesteFalhou.
    /// </summary>
    string UrlInvalida { get; }
    string QuadraInvalida { get; }
    string Salvo { get; }
    string TesteOk { get; }
    string TesteFalhou { get; }

    // Janela de seleção de luta
    string BotaoCarregar { get; }
    string Buscando { get; }
    string NaoConfigurada { get; }
    string NenhumaLuta { get; }
    string ErroBusca { get; }
    string TituloJanelaLutas { get; }
    /// <summary>
    /// These are the column headers of the fight list window. ColunaSituacao, further down,
    /// completes the set.
    /// </summary>
    string ColunaNumero { get; }
    string ColunaFase { get; }
    string ColunaAzul { get; }
    string ColunaVermelho { get; }
    string ColunaCategoria { get; }
    string ColunaConfiguracao { get; }
    string Carregar { get; }
    string Cancelar { get; }
    string LutaCarregada { get; }
    string AvisoConfiguracao { get; }
    string ErroGravar { get; }
    string TituloMensagem { get; }

    // Recusados
    string Recusados { get; }
    string ConfirmarTrocaDeUrl { get; }
    string ReenviarRecusados { get; }
    string RecusadosReenviados { get; }

    // Situação da luta
    string ColunaSituacao { get; }
    /// <summary>
    /// SituacaoDesconhecida covers any status that is not available, loaded or in progress.
    /// </summary>
    string SituacaoDisponivel { get; }
    string SituacaoCarregada { get; }
    string SituacaoEmAndamento { get; }
    string SituacaoDesconhecida { get; }

    /// <summary>
    /// ConfirmarLutaOcupada is a prompt.
    /// </summary>
    string ConfirmarLutaOcupada { get; }

    // Pareamento por código
    string ParearTitulo { get; }
    string ParearAjuda { get; }
    string ParearCodigo { get; }
    string ParearBotao { get; }
    /// <summary>
    /// ParearCodigoFormato is a hint string.
    /// </summary>
    string ParearCodigoFormato { get; }

    // Mensagens de sucesso/erro do pareamento
    string ParearSucesso { get; }
    string ParearRecusado { get; }
    string ParearMuitasTentativas { get; }
    string ParearSemConexao { get; }
    string Pareando { get; }

    /// <summary>
    /// These two sit outside the grouped pairing messages.
    /// </summary>
    string ParearManual { get; }
    string ParearFalhou { get; }
}
