namespace Domain.Enums;

/// <summary>
/// Declared order is not the match flow; ReadyToStart (6) comes before Running in play, so compare
/// by value, not by order.
/// </summary>
public enum MatchStatusEnum
{
    NotInitialized = 0,
    RestTime       = 1,
    Paused         = 2,   // Pausado
    Running        = 3,   // Em andamento
    KyeShiTime     = 4,
    Finished       = 5,   // Fim de Luta
    ReadyToStart   = 6,   // Pronto para começar
    // Luta encerrada e resultado exibido, aguardando confirmação do operador.
    AguardandoConfirmacao = 7
}
