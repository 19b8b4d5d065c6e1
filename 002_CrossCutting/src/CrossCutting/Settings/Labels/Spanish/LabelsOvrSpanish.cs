/*
 * Supplies the Spanish text for the OVR integration: the settings tab and its status line, pairing
 * by a six-digit code, and the window that lists and loads a court's fights. Properties return
 * literals. Several carry composite-format placeholders that the caller fills. The Estado texts
 * name each status the screen can show.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish
{
    public class LabelsOvrSpanish : ILabelsOvr
    {
        public string Aba => "🏆 OVR";
        public string Titulo => "INTEGRACIÓN OVR";
        public string Ajuda => "Escriba o pegue la URL generada en OVR en Día del evento › Marcador Electrónico e informe el número de esta cancha (Court).";
        public string UrlAtual => "URL actual:";
        public string Nenhuma => "ninguna";
        public string NovaUrl => "Nueva URL:";
        public string NovaUrlDica => "Escriba o pegue aquí para reemplazar la URL actual";
        public string Quadra => "Número de cancha:";
        public string Habilitar => "Habilitar integración";
        public string TestarConexao => "PROBAR CONEXIÓN";
        public string Salvar => "💾 GUARDAR";
        public string EstadoDesabilitado => "Integración deshabilitada";
        public string EstadoNaoConfigurado => "Informe la URL y la cancha";
        public string EstadoAguardando => "Esperando contacto con OVR";
        public string EstadoTestando => "Probando conexión…";
        /// <summary>
        /// The {0} slot takes the time of last contact. string.Format(EstadoConectado, "10:42")
        /// gives "Conectado — último contacto 10:42".
        /// </summary>
        public string EstadoConectado => "Conectado — último contacto {0}";
        public string EstadoSemConexao => "Sin conexión con OVR";
        public string EstadoTokenInvalido => "URL inválida o revocada — genere otra en OVR";
        /// <summary>
        /// Pendentes and Recusados begin with " · " and have no capital letter, so they read as a
        /// suffix added after another status text. With 3 as the argument, Pendentes gives " · 3
        /// envío(s) pendiente(s)".
        /// </summary>
        public string Pendentes => " · {0} envío(s) pendiente(s)";
        public string UrlInvalida => "URL inválida. Verifique la URL completa en el panel Marcador Electrónico o en la hoja de la cancha.";
        /// <summary>
        /// The text states the input rule to the user: the court number must be 1 or more.
        /// </summary>
        public string QuadraInvalida => "Informe el número de cancha (1 o más).";
        public string Salvo => "Configuración guardada.";
        public string TesteOk => "Conexión con OVR funcionando.";
        public string TesteFalhou => "Falla en la prueba: {0}";
        public string BotaoCarregar => "📡 Cargar de OVR";
        public string Buscando => "Buscando…";
        public string NaoConfigurada => "Configure la integración en Configuración › OVR.";
        /// <summary>
        /// NenhumaLuta and TituloJanelaLutas both take the court number in {0}.
        /// </summary>
        public string NenhumaLuta => "Ningún combate disponible para la cancha {0}.";
        public string ErroBusca => "No fue posible buscar los combates: {0}";
        public string TituloJanelaLutas => "Combates de la cancha {0}";
        public string ColunaNumero => "Nº";
        public string ColunaFase => "Fase";
        public string ColunaAzul => "Azul";
        public string ColunaVermelho => "Rojo";
        public string ColunaCategoria => "Categoría";
        public string ColunaConfiguracao => "Rounds";
        public string Carregar => "CARGAR";
        public string Cancelar => "CANCELAR";
        /// <summary>
        /// LutaCarregada takes three arguments. Given 12, "A" and "B" it yields "Combate 12
        /// cargado: A × B".
        /// </summary>
        public string LutaCarregada => "Combate {0} cargado: {1} × {2}";
        /// <summary>
        /// {0} is the setting OVR uses and {1} is the scoreboard's own. For example, given "3
        /// rounds" and "2 rounds" the text reads "OVR usa 3 rounds; el marcador está en 2 rounds.".
        /// </summary>
        public string AvisoConfiguracao => "Atención: OVR usa {0}; el marcador está en {1}.";
        public string ErroGravar => "Error al guardar el combate: {0}";
        public string TituloMensagem => "OVR";
        public string Recusados => " · {0} envío(s) rechazado(s) por OVR — revise el combate en la conferencia";
        /// <summary>
        /// {0} is the count of pending sends. The text warns that these go to the new URL and are
        /// lost if that URL belongs to another event.
        /// </summary>
        public string ConfirmarTrocaDeUrl => "Hay {0} envío(s) pendiente(s) de la URL actual. Serán entregados en la nueva URL. Si es de otro evento, se perderán. ¿Continuar?";
        public string ReenviarRecusados => "🔁 REENVIAR RECHAZADOS";
        public string RecusadosReenviados => "Los envíos rechazados volvieron a la cola.";
        public string ColunaSituacao => "Situación";
        public string SituacaoDisponivel => "Disponible";
        public string SituacaoCarregada => "Cargado";
        public string SituacaoEmAndamento => "En curso";
        /// <summary>
        /// A dash rather than an empty string, so the situation cell always shows a visible mark.
        /// </summary>
        public string SituacaoDesconhecida => "—";
        /// <summary>
        /// The \" escapes put quotation marks around {1} inside the literal. Given 5 and "En
        /// curso", the text begins: El combate 5 está "En curso" en OVR.
        /// </summary>
        public string ConfirmarLutaOcupada => "El combate {0} está \"{1}\" en OVR y puede estar abierto en otro marcador. ¿Cargarlo en este marcador de todos modos?";
        public string ParearTitulo => "Emparejar con OVR";
        public string ParearAjuda => "En OVR, abra Día del evento › Marcador Electrónico, haga clic en Conectar marcador en la tarjeta de esta cancha y escriba aquí el código de 6 dígitos.";
        public string ParearCodigo => "Código de emparejamiento:";
        public string ParearBotao => "🔗 EMPAREJAR";
        /// <summary>
        /// The six-digit length appears as fixed text in both ParearAjuda and ParearCodigoFormato.
        /// A different code length means editing both texts.
        /// </summary>
        public string ParearCodigoFormato => "Escriba los 6 dígitos que muestra OVR.";
        /// <summary>
        /// ParearSucesso takes three arguments, and the third is shown after the word "Court".
        /// </summary>
        public string ParearSucesso => "Emparejado con {0}, {1}, Court {2}.";
        public string ParearRecusado => "Código inválido o vencido. Genere otro en OVR.";
        /// <summary>
        /// The 15-minute wait is part of the literal, not a placeholder. A waiting period set
        /// anywhere else will not change this message.
        /// </summary>
        public string ParearMuitasTentativas => "Demasiados intentos con código incorrecto. Espere 15 minutos y pida un código nuevo.";
        public string ParearSemConexao => "No fue posible comunicarse con OVR. Verifique la internet de esta computadora.";
        public string Pareando => "Emparejando…";
        public string ParearManual => "O escriba la URL manualmente";
        public string ParearFalhou => "No fue posible emparejar con OVR: {0}";
    }
}
