/*
 * Read-only display strings for the match log: column headers, names for each kind of strike,
 * athlete and source, and one caption per logged event. Callers can only read them, never set
 * them.
 */
namespace CrossCutting.Settings.Labels.Interfaces;

public interface ILabelsLogDaLuta
{
    /// <summary>
    /// The nine column headers are Hora through Placar.
    /// </summary>
    string ColunaHora { get; }
    string ColunaRound { get; }
    string ColunaTempo { get; }
    string ColunaGolpe { get; }
    string ColunaAtleta { get; }
    string ColunaOrigem { get; }
    string ColunaEvento { get; }
    string ColunaPontos { get; }
    string ColunaPlacar { get; }
    /// <summary>
    /// The seven strike names follow the order of the HitEnum members, from the plain hit to
    /// GamJeom.
    /// </summary>
    string GolpeSemPonto { get; }
    string GolpeSoco { get; }
    string GolpeTronco { get; }
    string GolpeTroncoComGiro { get; }
    string GolpeCabeca { get; }
    string GolpeCabecaComGiro { get; }
    string GolpeGamJeom { get; }
    string AtletaAzul { get; }
    string AtletaVermelho { get; }
    /// <summary>
    /// The seven source names follow the order of the DeviceEnum members: the body sensors, then
    /// the head sensors, then the three judges.
    /// </summary>
    string OrigemTroncoAzul { get; }
    string OrigemTroncoVermelho { get; }
    string OrigemCabecaAzul { get; }
    string OrigemCabecaVermelha { get; }
    string OrigemJuiz1 { get; }
    string OrigemJuiz2 { get; }
    string OrigemJuiz3 { get; }
    /// <summary>
    /// The 23 event captions follow the order of the LogHistoryEnum members, from RoundStarted to
    /// RoundReaberto.
    /// </summary>
    string EventoRoundIniciado { get; }
    string EventoRoundPausado { get; }
    string EventoRoundRetomado { get; }
    string EventoKyeShi { get; }
    string EventoDescanso { get; }
    string EventoJoystick { get; }
    string EventoSensor { get; }
    string EventoPontoNaMesa { get; }
    string EventoCorrecaoNaMesa { get; }
    string EventoHardwareDesconectado { get; }
    string EventoFimDeRound { get; }
    string EventoFimDeLuta { get; }
    string EventoVencedorDoRound { get; }
    string EventoVencedorDaLuta { get; }
    string EventoResultadoProposto { get; }
    string EventoResultadoDesfeito { get; }
    string EventoLutaRetomada { get; }
    string EventoReplaySolicitado { get; }
    string EventoReplayAceito { get; }
    string EventoReplayRejeitado { get; }
    string EventoReplayCancelado { get; }
    string EventoRoundEmCorrecao { get; }
    string EventoRoundReaberto { get; }
}
