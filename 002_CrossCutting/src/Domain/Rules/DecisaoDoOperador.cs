/*
 * Holds the operator's decision: either confirm a winner and reason, or return to the fight
 * unconfirmed.
 */
using Domain.Enums;

namespace Domain.Rules;

public sealed record DecisaoDoOperador(
    bool Confirmada,
    AthleteWinnerEnum Vencedor,
    MotivoVitoriaEnum Motivo)
{
    /// <summary>
    /// One shared instance, unconfirmed, with no winner and no reason given.
    /// </summary>
    public static DecisaoDoOperador VoltarALuta { get; } =
        new(false, AthleteWinnerEnum.None, MotivoVitoriaEnum.NaoInformado);

    public static DecisaoDoOperador Confirmar(AthleteWinnerEnum vencedor, MotivoVitoriaEnum motivo) =>
        new(true, vencedor, motivo);
}
