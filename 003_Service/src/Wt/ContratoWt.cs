/*
 * Immutable records hold one fight's identifiers, a blue/red scoreboard, and the data for either a
 * single in-fight action or the final result. MontadorWt turns each of these into a JSON document.
 */
namespace Service.Wt;

using Domain.Enums;

public sealed record IdentidadeLutaWt(string IdLuta, string IdAzul, string IdVermelho);

public sealed record PlacarWt(int PontosAzul, int PontosVermelho, int PenalidadesAzul, int PenalidadesVermelho)
{
    /// <summary>
    /// Shared starting scoreboard with all four counts at zero.
    /// </summary>
    public static PlacarWt Zerado { get; } = new(0, 0, 0, 0);
}

public sealed record AcaoWt(
    string Acao,
    int HitLevel,
    int Round,
    TimeSpan TempoDoRound,
    int Position,
    PlacarWt Placar,
    DateTimeOffset Instante,
    IdentidadeLutaWt Identidade);

/// <summary>
/// Round is nullable so that a result can carry an explicit JSON null round. A Vencedor of None
/// leaves both side types null.
/// </summary>
public sealed record ResultadoWt(
    string Status,
    int? Round,
    int Position,
    string Decisao,
    AthleteWinnerEnum Vencedor,
    PlacarWt Placar,
    DateTimeOffset Instante,
    IdentidadeLutaWt Identidade);
