using Domain.Entities;
using Domain.Enums;

namespace Domain.Rules;

/// <summary>
/// Regras puras para retomar um <see cref="CurrentMatch"/> a partir de um retrato.
/// </summary>
public static class RetomadaDeLuta
{
    /// <summary>
    /// Snapshots with any other version are never resumed. PodeRetomar also needs a configured
    /// match whose status is neither NotInitialized nor Finished. A change here makes every
    /// snapshot saved under the old number unusable.
    /// </summary>
    public const int VersaoAtual = 1;

    /// <summary>Existe retrato utilizável para reinstalar luta em andamento.</summary>
    public static bool PodeRetomar(RetratoDaLuta? retrato) =>
        retrato is { Versao: VersaoAtual, IsConfigured: true } and
            { MatchStatus: not MatchStatusEnum.NotInitialized and not MatchStatusEnum.Finished };

    /// <summary>
    /// Estado a reinstalar na tela de luta. NotInitialized, ReadyToStart e Finished permanecem;
    /// os demais entram pausados.
    /// </summary>
    public static MatchStatusEnum StatusAoRetomar(MatchStatusEnum status) => status switch
    {
        MatchStatusEnum.NotInitialized => MatchStatusEnum.NotInitialized,
        MatchStatusEnum.ReadyToStart or MatchStatusEnum.Finished => status,
        _ => MatchStatusEnum.Paused,
    };

    /// <summary>
    /// Se a revalidação leva ao próximo round. Só o intervalo entre rounds avança.
    /// </summary>
    public static bool AvancaParaProximoRound(MatchStatusEnum status) =>
        status == MatchStatusEnum.RestTime;
}
