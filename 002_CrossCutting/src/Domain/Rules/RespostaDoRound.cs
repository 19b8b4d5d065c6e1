using Domain.Enums;

namespace Domain.Rules;

/// <summary>
/// Decisão registrada para um round: o vencedor escolhido ou, com correção, vencedor nulo.
/// </summary>
public sealed record RespostaDoRound(
    AthleteWinnerEnum? Vencedor,
    bool SolicitouCorrecao = false)
{
    public static RespostaDoRound Correcao() => new(null, true);

    /// <summary>
    /// Lets a plain winner, null included, be used as a response without a correction request.
    /// </summary>
    public static implicit operator RespostaDoRound(AthleteWinnerEnum? vencedor) =>
        new(vencedor, false);
}
