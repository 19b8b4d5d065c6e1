namespace Service.Wt;

/// <summary>
/// O que o cabeçalho do WT e o aparelho precisam: o round, o tempo que falta e o
/// placar, num molde só.
/// </summary>
public sealed record EstadoPlacarWt(
    int Round,
    TimeSpan Restante,
    PlacarWt Placar,
    bool Iniciada = false,
    bool Pausada = false,
    bool RoundEmCurso = false);
