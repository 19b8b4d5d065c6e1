/*
 * Supplies the Spanish text for the settings screen through ILabelsSettings. It covers network and
 * serial connection, sensor levels, scoring rules, language choice, update checks and downloads,
 * and the joystick mapping for judges. Every property returns a constant, and ReceiversFound is
 * the only one with a placeholder.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish
{
    public class LabelsSettingsSpanish : ILabelsSettings
    {
        public string NetworkConfig => "Configuración de Red";
        public string Connect => "Conectar";
        public string Port => "Puerto";
        public string BodySensors => "Sensores de Tronco";
        public string HeadSensors => "Sensores de Cabeza";
        public string Head => "Cabeza";
        public string Body => "Cuerpo";
        public string OldVersion => "Usar Versión Anterior";
        public string Rules => "Reglas";
        public string BodyPoints => "Puntos en Cuerpo";
        public string BodyTechPoints => "Puntos Técnicos en Cuerpo";
        public string HeadPoints => "Puntos en Cabeza";
        public string HeadTechPoints => "Puntos Técnicos en Cabeza";
        public string PunchPoints => "Puntos por Puño";
        public string Language => "Idioma";
        /// <summary>
        /// Each language name is written in Spanish, so the choices appear in the current interface
        /// language rather than in each language's own name.
        /// </summary>
        public string Portuguese => "Portugués";
        public string English => "Inglés";
        public string Spanish => "Español";
        public string Save => "Guardar";
        public string Close => "Cerrar";
        public string SaveSuccessfully => "Guardado correctamente";
        /// <summary>
        /// ButtonPunch reads "Puñetazo", while PunchPoints uses "Puño". Each member is a separate
        /// literal.
        /// </summary>
        public string ButtonPunch => "Puñetazo";
        public string ButtonBody => "Cuerpo";
        public string ButtonTech => "Técnico";

        // ========== ★ UPDATE STATUS ==========
        public string CheckUpdate => "Verificar Actualización";
        /// <summary>
        /// Checking and DownloadingUpdate end in "..." because they are in-progress texts.
        /// </summary>
        public string Checking => "Verificando...";
        public string UpdateAvailable => "Actualización Disponible";
        public string NoUpdateAvailable => "No Hay Actualizaciones";
        public string DownloadingUpdate => "Descargando Actualización...";
        public string UpdateError => "Error de Actualización";

        // ========== ★ GENERAL UPDATE ==========
        public string UpdateCurrentVersion => "Versión actual";
        public string UpdateNewVersion => "Nueva versión";
        public string UpdateReleaseDate => "Fecha de la versión";
        public string UpdateSize => "Tamaño";
        public string UpdateSizeUnknown => "Tamaño no informado";
        public string UpdateNow => "Actualizar ahora";
        public string UpdateLater => "Después";
        public string UpdateCancel => "Cancelar";
        public string UpdateTryAgain => "Intentar de nuevo";
        public string UpdateInstallAndRestart => "Instalar y reiniciar";
        public string UpdateDownloadCompleted => "Descarga completada";
        public string UpdateCanceled => "Actualización cancelada";
        public string UpdatePreparingInstaller => "Abriendo el instalador...";
        public string UpdateYouHaveLatestVersion => "Ya tiene la versión más reciente";
        /// <summary>
        /// The messages from UpdateConnectionError to UpdateCheckFailed are full sentences with no
        /// placeholders, so no error detail can be put into them.
        /// </summary>
        public string UpdateConnectionError => "No se pudo conectar al servidor de actualización. Verifique la conexión a internet.";
        public string UpdateDiskError => "No se pudo grabar el archivo. Verifique el espacio en disco.";
        public string UpdateInstallerError => "No se pudo abrir el instalador.";
        public string UpdateDownloadUrlMissing => "Dirección de descarga no disponible.";
        /// <summary>
        /// Tells the user the fight must be finished before updating can go ahead.
        /// </summary>
        public string UpdateBlockedMatchRunning => "No se puede actualizar con un combate en curso. Finalice el combate e intente de nuevo.";
        public string UpdateCheckFailed => "No se pudo verificar si hay actualizaciones.";

        // ========== ★ SENSOR SECTION ==========
        public string Sensor => "Sensor";
        public string ConnectionStatus => "Estado de Conexión";
        public string Connected => "Conectado";
        public string Disconnected => "Desconectado";
        public string SensorStatus => "Estado de Sensores";

        // ========== ★ SENSOR CONFIGURATION PANEL ==========
        public string SerialConnection => "CONEXIÓN SERIAL";
        /// <summary>
        /// SerialConnection, Sensors and Disconnect are in upper case, like the other section
        /// headers in this panel.
        /// </summary>
        public string Sensors => "SENSORES";
        public string ComPort => "Puerto COM";

        public string Disconnect => "DESCONECTAR";
        public string JudgeCount => "Número de Jueces para Confirmar";
        public string SearchingReceivers => "Buscando receptores...";
        /// <summary>
        /// Singular and plural are separate members, and the caller picks between them. For one
        /// receiver ReceiverFound is used as written, while string.Format(ReceiversFound, 3) gives
        /// "3 receptores encontrados".
        /// </summary>
        public string ReceiverFound => "1 receptor encontrado";
        public string ReceiversFound => "{0} receptores encontrados";
        public string NoReceiverFound => "Ningún receptor encontrado. Verifique que estén encendidos y conectados a la computadora.";

        /// <summary>
        /// The body sits on its own line, but it is still a single literal.
        /// </summary>
        public string NoSerialPortFound =>
            "Ninguna puerta serial encontrada en esta máquina.";

        // ── Joystick ──
        public string JoystickConfig      => "CONFIGURACIÓN DE JOYSTICK";
        /// <summary>
        /// The hint mentions the "Capturar" button by name. If JoystickCapture changes, this text
        /// must change with it.
        /// </summary>
        public string JoystickHint        => "Haga clic en Capturar y presione el botón del control del juez.";
        public string JoystickCapture     => "Capturar";
        public string JoystickClear       => "Limpiar";
        public string JoystickWaiting     => "Esperando botón...";
        public string JoystickNotDetected => "Ningún control detectado";
        public string JoystickJudge       => "Juez";
        /// <summary>
        /// AthleteBlue and AthleteRed are title case, unlike the upper-case Blue and Red in
        /// LabelsScoreboardSpanish.
        /// </summary>
        public string AthleteBlue         => "Azul";
        public string AthleteRed          => "Rojo";
    }
}
