/*
 * Holds the English text for the OVR integration. This includes the settings tab with URL, court
 * number, pairing and connection test; the status line; the match list loaded from OVR; and the
 * replies to each action. All members are constant strings. Those containing {0}, {1} or {2} are
 * format templates, and a few begin with a separator so they can be appended to another text.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English;

public class LabelsOvrEnglish : ILabelsOvr
{
    public string Aba => "🏆 OVR";
    public string Titulo => "OVR INTEGRATION";

    public string Ajuda =>
        "Type or paste the URL generated in OVR under Event day › Electronic Scoreboard and enter this court number (Court).";

    public string UrlAtual => "Current URL:";
    public string Nenhuma => "none";
    public string NovaUrl => "New URL:";
    public string NovaUrlDica => "Type or paste here to replace the current URL";
    public string Quadra => "Court number:";
    public string Habilitar => "Enable integration";
    public string TestarConexao => "TEST CONNECTION";
    public string Salvar => "💾 SAVE";

    /// <summary>
    /// The Estado texts are alternative states of one status line. Only EstadoConectado takes a
    /// value: the time of the last contact, in {0}.
    /// </summary>
    public string EstadoDesabilitado => "Integration disabled";
    public string EstadoNaoConfigurado => "Enter the URL and the court";
    public string EstadoAguardando => "Waiting for contact with OVR";
    public string EstadoTestando => "Testing connection…";
    public string EstadoConectado => "Connected — last contact {0}";
    public string EstadoSemConexao => "No connection to OVR";
    public string EstadoTokenInvalido => "Invalid or revoked URL — generate a new one on OVR";
    /// <summary>
    /// Starts with " · " so it is appended to the status text rather than standing alone; {0} is
    /// the number of pending deliveries.
    /// </summary>
    public string Pendentes => " · {0} pending delivery(ies)";

    public string UrlInvalida =>
        "Invalid URL. Check the full URL on the Electronic Scoreboard panel or on the court sheet.";

    public string QuadraInvalida => "Enter the court number (1 or more).";
    public string Salvo => "Settings saved.";
    public string TesteOk => "Connection to OVR is working.";
    public string TesteFalhou => "Test failed: {0}";

    public string BotaoCarregar => "📡 Load from OVR";
    public string Buscando => "Searching…";
    public string NaoConfigurada => "Set up the integration in Settings › OVR.";
    public string NenhumaLuta => "No match available for court {0}.";
    public string ErroBusca => "Could not fetch the matches: {0}";

    public string TituloJanelaLutas => "Court {0} matches";
    public string ColunaNumero => "No.";
    public string ColunaFase => "Phase";
    public string ColunaAzul => "Blue";
    public string ColunaVermelho => "Red";
    public string ColunaCategoria => "Category";
    public string ColunaConfiguracao => "Rounds";
    public string Carregar => "LOAD";
    public string Cancelar => "CANCEL";
    /// <summary>
    /// Takes three values: the match number, then the blue and red names, in the same order as the
    /// match list columns.
    /// </summary>
    public string LutaCarregada => "Match {0} loaded: {1} × {2}";
    /// <summary>
    /// {0} is the round setup that OVR uses and {1} is the scoreboard's own, shown when the two
    /// differ.
    /// </summary>
    public string AvisoConfiguracao => "Warning: OVR uses {0}; the scoreboard is set to {1}.";
    public string ErroGravar => "Error saving the match: {0}";
    public string TituloMensagem => "OVR";

    /// <summary>
    /// Appended to the status line like Pendentes; {0} counts the deliveries that OVR refused.
    /// </summary>
    public string Recusados => " · {0} delivery(ies) rejected by OVR — check the match in the review queue";
    /// <summary>
    /// Asked before replacing a URL while deliveries are still pending, with their number in {0}.
    /// </summary>
    public string ConfirmarTrocaDeUrl => "There are {0} pending delivery(ies) for the current URL. They will be sent to the new URL. If it belongs to another event, they will be lost. Continue?";
    public string ReenviarRecusados => "🔁 RESEND REJECTED";
    public string RecusadosReenviados => "Rejected deliveries are back in the queue.";
    public string ColunaSituacao => "Status";
    public string SituacaoDisponivel => "Available";
    public string SituacaoCarregada => "Loaded";
    public string SituacaoEmAndamento => "In progress";
    /// <summary>
    /// Shown as a dash when a match's OVR status is none of the known ones.
    /// </summary>
    public string SituacaoDesconhecida => "—";
    /// <summary>
    /// {0} is the match number and {1} is its status, wrapped in escaped quotes so the status
    /// appears quoted in the prompt.
    /// </summary>
    public string ConfirmarLutaOcupada => "Match {0} is \"{1}\" in OVR and may be open on another scoreboard. Load it on this scoreboard anyway?";

    public string ParearTitulo => "Pair with OVR";
    public string ParearAjuda => "In OVR, open Event day › Electronic Scoreboard, click Connect scoreboard on this court card and type the 6-digit code here.";
    public string ParearCodigo => "Pairing code:";
    public string ParearBotao => "🔗 PAIR";
    public string ParearCodigoFormato => "Type the 6 digits shown in OVR.";
    /// <summary>
    /// Three values fill the success text; {2} is the court number.
    /// </summary>
    public string ParearSucesso => "Paired with {0}, {1}, Court {2}.";
    public string ParearRecusado => "Invalid or expired code. Generate a new one in OVR.";
    public string ParearMuitasTentativas => "Too many attempts with a wrong code. Wait 15 minutes and ask for a new code.";
    public string ParearSemConexao => "Could not reach OVR. Check this computer's internet connection.";
    public string Pareando => "Pairing…";
    public string ParearManual => "Or type the URL manually";
    public string ParearFalhou => "Could not pair with OVR: {0}";
}
