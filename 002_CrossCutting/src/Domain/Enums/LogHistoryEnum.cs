namespace Domain.Enums;

/// <summary>
/// There are 23 log entry types with contiguous values 1 to 23. Portuguese-named members start at
/// 15. The numbers are explicit, so reordering the members would not change any stored or cast
/// values.
/// </summary>
public enum LogHistoryEnum
{
    RoundStarted = 1,
    RoundPaused = 2,
    RoundRunning = 3,
    RoundKyeShiTime = 4,
    MatchRestTime = 5,
    Joystick = 6,
    Hardware = 7,
    AddScoreboard = 8,
    RemoveScoreboard = 9,
    HardwareDisconnected = 10,
    EndRound = 11,
    EndMatch = 12,
    RoundWinner = 13,
    MatchWinner = 14,
    ResultadoProposto = 15,
    ResultadoDesfeito = 16,
    LutaRetomada = 17,
    ReplaySolicitado = 18,
    ReplayAceito = 19,
    ReplayRejeitado = 20,
    ReplayCancelado = 21,
    RoundEmCorrecao = 22,
    RoundReaberto = 23
}
