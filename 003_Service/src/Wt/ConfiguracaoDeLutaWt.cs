namespace Service.Wt;

/// <summary>
/// Configuração da luta conforme o armazenamento da TRTD:
/// quantidade de rounds, tempo do round e do descanso, e os demais
/// parâmetros da regra quando informados.
/// </summary>
public sealed record ConfiguracaoDeLutaWt(
    int Rounds,
    TimeSpan TempoDoRound,
    TimeSpan TempoDeDescanso)
{
    /// <summary>
    /// Regra da luta, como vem da TRTD.
    /// </summary>
    public string Regra { get; init; } = string.Empty;

    /// <summary>
    /// Tempo médico. Nulo quando a TRTD envia 0:00.
    /// </summary>
    public TimeSpan? TempoMedico { get; init; }

    /// <summary>
    /// Tempo do golden point. Nulo quando a TRTD envia 0:00.
    /// </summary>
    public TimeSpan? TempoGoldenPoint { get; init; }

    /// <summary>Diferença máxima de pontos, quando positiva.</summary>
    public int? DiferencaMaxima { get; init; }

    /// <summary>Máximo de GAM-JEOM, quando positivo.</summary>
    public int? MaximoGamJeom { get; init; }

    /// <summary>
    /// Cota de video replay da luta.
    /// </summary>
    public int? CotaDeReplay { get; init; }
}
