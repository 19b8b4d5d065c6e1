using Domain.Entities;
using Domain.Enums;

namespace Domain.Rules
{
    /// <summary>
    /// Um round já decidido: o número, o vencedor e o motivo.
    /// </summary>
    public sealed record RoundDecidido(
        int Numero,
        AthleteWinnerEnum Vencedor,
        MotivoVitoriaEnum Motivo);

    /// <summary>
    /// Resultado proposto: o vencedor, o motivo e o round decidido que o originou.
    /// </summary>
    public sealed record PropostaDeResultado(
        AthleteWinnerEnum Vencedor,
        MotivoVitoriaEnum Motivo,
        RoundDecidido Round);
}
