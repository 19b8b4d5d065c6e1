/*
 * Provides the English text of the settings window through ILabelsSettings. It covers network and
 * serial connection, body and head sensors, scoring rules, language choice, update checks, sensor
 * status and judge setup with joysticks. Each property returns a constant, so the class holds no
 * state and its members can be read in any order. Only ReceiversFound is a format template; every
 * other text is shown as it is.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English;

public class LabelsSettingsEnglish : ILabelsSettings
{
    // Comunicacao
    public string NetworkConfig => "Network Config";
    public string Connect => "connect";
    public string Port => "Port";
    // Esp 32
    public string BodySensors => "Body Sensors";
    public string HeadSensors => "Head Sensors";
    public string Head => "Head";
    public string Body => "Body";
    public string OldVersion => "Old Version";
    // Regras
    public string Rules => "Rules";
    public string BodyPoints => "Body Points";
    public string BodyTechPoints => "Body Tech. Points";
    public string HeadPoints => "Head";
    public string HeadTechPoints => "Head Tech. Points";
    public string PunchPoints => "Punch Points";
    // Idioma
    public string Language => "Language";
    public string Portuguese => "Portuguese";
    public string English => "English";
    public string Spanish => "Spanish";
    // Geral
    public string Save => "Save";
    public string Close => "Close";
    public string SaveSuccessfully => "Save Successfully";
    // Botões da Janela de Configurações Principal
    public string ButtonPunch => "Punch";
    public string ButtonBody => "Body";
    public string ButtonTech => "Tech";
    // Atualização
    public string CheckUpdate => "Check Update";
    public string Checking => "Checking...";
    public string UpdateAvailable => "Update Available";
    public string NoUpdateAvailable => "No Update Available";
    public string DownloadingUpdate => "Downloading Update...";
    public string UpdateError => "Update Error";
    public string UpdateCurrentVersion => "Current version";
    public string UpdateNewVersion => "New version";
    public string UpdateReleaseDate => "Release date";
    public string UpdateSize => "Size";
    public string UpdateSizeUnknown => "Size not available";
    public string UpdateNow => "Update now";
    public string UpdateLater => "Later";
    public string UpdateCancel => "Cancel";
    public string UpdateTryAgain => "Try again";
    public string UpdateInstallAndRestart => "Install and restart";
    public string UpdateDownloadCompleted => "Download completed";
    public string UpdateCanceled => "Update canceled";
    public string UpdatePreparingInstaller => "Opening the installer...";
    public string UpdateYouHaveLatestVersion => "You already have the latest version";
    public string UpdateConnectionError => "Could not connect to the update server. Check the internet connection.";
    public string UpdateDiskError => "Could not write the file. Check the available disk space.";
    public string UpdateInstallerError => "Could not open the installer.";
    public string UpdateDownloadUrlMissing => "Download address not available.";
    /// <summary>
    /// Shown when an update is refused because a match is still in progress.
    /// </summary>
    public string UpdateBlockedMatchRunning => "Cannot update while a match is running. Finish the match and try again.";
    public string UpdateCheckFailed => "Could not check for updates.";
    // Status dos Sensores
    public string Sensor => "Sensor";
    public string ConnectionStatus => "Connection Status";
    public string Connected => "Connected";
    public string Disconnected => "Disconnected";
    public string SensorStatus => "Sensor Status";
    public string SerialConnection => "SERIAL CONNECTION";
    public string Sensors => "SENSORS";
    public string ComPort => "COM Port";
    public string Disconnect => "DISCONNECT";
    // Juízes
    public string JudgeCount => "Number of Judges to Confirm";
    public string SearchingReceivers => "Searching for receivers...";
    /// <summary>
    /// Singular form with no placeholder, while the plural ReceiversFound carries the count in {0},
    /// so a single receiver reads correctly without a number.
    /// </summary>
    public string ReceiverFound => "1 receiver found";
    public string ReceiversFound => "{0} receivers found";
    /// <summary>
    /// Separates two empty cases: no serial port at all on the machine, versus ports present but no
    /// receiver found.
    /// </summary>
    public string NoReceiverFound => "No receiver found. Check that they are powered on and connected to the computer.";
    public string NoSerialPortFound => "No serial port found on this machine.";
    public string JoystickConfig => "JOYSTICK CONFIGURATION";
    /// <summary>
    /// Describes the capture flow whose progress and failure are reported by JoystickWaiting and
    /// JoystickNotDetected.
    /// </summary>
    public string JoystickHint => "Click Capture and press the judge's controller button.";
    public string JoystickCapture => "Capture";
    public string JoystickClear => "Clear";
    public string JoystickWaiting => "Waiting for button...";
    public string JoystickNotDetected => "No controller detected";
    public string JoystickJudge => "Judge";
    public string AthleteBlue => "Blue";
    public string AthleteRed => "Red";
}
