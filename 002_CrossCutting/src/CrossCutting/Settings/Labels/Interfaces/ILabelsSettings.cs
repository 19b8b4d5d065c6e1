namespace CrossCutting.Settings.Labels.Interfaces;

/// <summary>
/// Read-only strings for the settings window. These cover network and sensor setup, scoring rules,
/// language choice, the update check and download flow, serial connection and receiver search, and
/// joystick mapping.
/// </summary>
public interface ILabelsSettings
{
    string NetworkConfig { get; }
    string Connect { get; }
    string Port { get; }
    string BodySensors { get; }
    string HeadSensors { get; }
    string Head { get; }
    string Body { get; }
    /// <summary>
    /// OldVersion is a caption.
    /// </summary>
    string OldVersion { get; }
    string Rules { get; }
    /// <summary>
    /// There are five point captions, one for each scoring type.
    /// </summary>
    string BodyPoints { get; }
    string BodyTechPoints { get; }
    string HeadPoints { get; }
    string HeadTechPoints { get; }
    string PunchPoints { get; }
    string Language { get; }
    string Portuguese { get; }
    string English { get; }
    string Spanish { get; }
    string Save { get; }
    string Close { get; }
    string SaveSuccessfully { get; }
    /// <summary>
    /// These are three button-type captions: punch, body and tech.
    /// </summary>
    string ButtonPunch { get; }
    string ButtonBody { get; }
    string ButtonTech { get; }
    /// <summary>
    /// The update strings run from here to UpdateCheckFailed. They cover checking, the version and
    /// size details, download progress, user choices and the error messages. UpdateSizeUnknown
    /// stands in for UpdateSize when the size is not known.
    /// </summary>
    string CheckUpdate { get; }
    string Checking { get; }
    string UpdateAvailable { get; }
    string NoUpdateAvailable { get; }
    string DownloadingUpdate { get; }
    string UpdateError { get; }
    string UpdateCurrentVersion { get; }
    string UpdateNewVersion { get; }
    string UpdateReleaseDate { get; }
    string UpdateSize { get; }
    string UpdateSizeUnknown { get; }
    string UpdateNow { get; }
    string UpdateLater { get; }
    string UpdateCancel { get; }
    string UpdateTryAgain { get; }
    string UpdateInstallAndRestart { get; }
    string UpdateDownloadCompleted { get; }
    string UpdateCanceled { get; }
    string UpdatePreparingInstaller { get; }
    string UpdateYouHaveLatestVersion { get; }
    string UpdateConnectionError { get; }
    string UpdateDiskError { get; }
    string UpdateInstallerError { get; }
    string UpdateDownloadUrlMissing { get; }
    string UpdateBlockedMatchRunning { get; }
    string UpdateCheckFailed { get; }
    /// <summary>
    /// These are the sensor, connection and serial port strings.
    /// </summary>
    string Sensor { get; }
    string ConnectionStatus { get; }
    string Connected { get; }
    string Disconnected { get; }
    string SensorStatus { get; }
    string SerialConnection { get; }
    string Sensors { get; }
    string ComPort { get; }
    string Disconnect { get; }
    string JudgeCount { get; }
    string SearchingReceivers { get; }
    /// <summary>
    /// Both singular and plural forms exist, so the caller picks one by the number of receivers
    /// found.
    /// </summary>
    string ReceiverFound { get; }
    string ReceiversFound { get; }
    string NoReceiverFound { get; }
    string NoSerialPortFound { get; }
    /// <summary>
    /// These are the joystick capture strings, each per judge and athlete.
    /// </summary>
    string JoystickConfig { get; }
    string JoystickHint { get; }
    string JoystickCapture { get; }
    string JoystickClear { get; }
    string JoystickWaiting { get; }
    string JoystickNotDetected { get; }
    string JoystickJudge { get; }
    string AthleteBlue { get; }
    string AthleteRed { get; }
}
