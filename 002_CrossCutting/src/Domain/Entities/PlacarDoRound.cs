namespace Domain.Entities;

/// <summary>
/// Placar final do round — pontos de luta e gam-jeom de cada lado.
/// </summary>
public sealed record PlacarDoRound(
    int Round,
    int PontosAzul,
    int PontosVermelho,
    int GamJeomAzul,
    int GamJeomVermelho);
