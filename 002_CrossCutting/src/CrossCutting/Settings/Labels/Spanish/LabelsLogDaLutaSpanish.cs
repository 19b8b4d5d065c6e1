/*
 * Supplies the Spanish wording for the fight log through the ILabelsLogDaLuta contract. It covers
 * column headers, strike kinds, athlete colours, point sources and event names. Each property
 * getter returns a fixed literal, so an instance holds no state and its members can be read in any
 * order.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish
{
    /// <summary>
    /// A Spanish implementation of ILabelsLogDaLuta. Adding a log label means adding the member
    /// here and in the interface, unless the interface gives it a default body; otherwise the class
    /// no longer compiles.
    /// </summary>
    public class LabelsLogDaLutaSpanish : ILabelsLogDaLuta
    {
        /// <summary>
        /// Column headers for the log grid. ColunaPlacar reads "Marcador", the same word
        /// LabelsManagerSpanish.Scoreboard uses, but each literal is separate and changing one
        /// leaves the other as it is.
        /// </summary>
        public string ColunaHora { get { return "Hora"; } }
        public string ColunaRound { get { return "Round"; } }
        public string ColunaTempo { get { return "Tiempo"; } }
        public string ColunaGolpe { get { return "Golpe"; } }
        public string ColunaAtleta { get { return "Atleta"; } }
        public string ColunaOrigem { get { return "Origen"; } }
        public string ColunaEvento { get { return "Evento"; } }
        public string ColunaPontos { get { return "Puntos"; } }
        public string ColunaPlacar { get { return "Marcador"; } }

        /// <summary>
        /// Strike names. GolpeSemPonto and ColunaGolpe share the literal "Golpe" but are
        /// independent members, so editing one does not change the other.
        /// </summary>
        public string GolpeSemPonto { get { return "Golpe"; } }
        public string GolpeSoco { get { return "Puño"; } }
        public string GolpeTronco { get { return "Tronco"; } }
        public string GolpeTroncoComGiro { get { return "Tronco con giro"; } }
        public string GolpeCabeca { get { return "Cabeza"; } }
        public string GolpeCabecaComGiro { get { return "Cabeza con giro"; } }
        /// <summary>
        /// Gam-jeom is kept as the Korean term, not translated.
        /// </summary>
        public string GolpeGamJeom { get { return "Gam-jeom"; } }

        /// <summary>
        /// Athlete colours. The same colour words come back below inside the source texts, written
        /// as separate literals.
        /// </summary>
        public string AtletaAzul { get { return "Azul"; } }
        public string AtletaVermelho { get { return "Rojo"; } }

        /// <summary>
        /// The adjective agrees with the noun: "Cabeza roja" is feminine, while "Tronco rojo" is
        /// masculine. That is why OrigemCabecaVermelha and OrigemTroncoVermelho end differently.
        /// </summary>
        public string OrigemTroncoAzul { get { return "Tronco azul"; } }
        public string OrigemTroncoVermelho { get { return "Tronco rojo"; } }
        public string OrigemCabecaAzul { get { return "Cabeza azul"; } }
        public string OrigemCabecaVermelha { get { return "Cabeza roja"; } }
        /// <summary>
        /// Each of the three judge sources is its own property, so a further judge source needs a
        /// new member here and in the interface.
        /// </summary>
        public string OrigemJuiz1 { get { return "Juez 1"; } }
        public string OrigemJuiz2 { get { return "Juez 2"; } }
        public string OrigemJuiz3 { get { return "Juez 3"; } }

        /// <summary>
        /// Event names for the round flow, input devices, hardware state and results.
        /// </summary>
        public string EventoRoundIniciado { get { return "Round iniciado"; } }
        public string EventoRoundPausado { get { return "Round pausado"; } }
        public string EventoRoundRetomado { get { return "Round reanudado"; } }
        public string EventoKyeShi { get { return "Kye-shi"; } }
        public string EventoDescanso { get { return "Descanso"; } }
        public string EventoJoystick { get { return "Joystick"; } }
        public string EventoSensor { get { return "Sensor"; } }
        public string EventoPontoNaMesa { get { return "Punto en mesa"; } }
        public string EventoCorrecaoNaMesa { get { return "Corrección en mesa"; } }
        public string EventoHardwareDesconectado { get { return "Hardware desconectado"; } }
        public string EventoFimDeRound { get { return "Fin de round"; } }
        public string EventoFimDeLuta { get { return "Fin de combate"; } }
        public string EventoVencedorDoRound { get { return "Ganador del round"; } }
        public string EventoVencedorDaLuta { get { return "Ganador del combate"; } }

        // Mesa e replay
        public string EventoResultadoProposto { get { return "Resultado propuesto"; } }
        /// <summary>
        /// Events for table results and replay requests, with the correction and reopening of a
        /// round. Each is a plain literal with no placeholders.
        /// </summary>
        public string EventoResultadoDesfeito { get { return "Resultado deshecho"; } }
        public string EventoLutaRetomada { get { return "Combate reanudado"; } }
        public string EventoReplaySolicitado { get { return "Repetición solicitada"; } }
        public string EventoReplayAceito { get { return "Repetición aceptada"; } }
        public string EventoReplayRejeitado { get { return "Repetición rechazada"; } }
        public string EventoReplayCancelado { get { return "Repetición cancelada"; } }
        public string EventoRoundEmCorrecao { get { return "Round en corrección"; } }
        public string EventoRoundReaberto { get { return "Round reabierto"; } }
    }
}
