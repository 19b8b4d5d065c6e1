namespace Service.Wt;

/// <summary>
/// A situação da integração para o painel: o estado e quantas batidas esperam ou foram recusadas.
/// </summary>
public sealed record SituacaoWt(EstadoIntegracaoWt Estado, int Pendentes, int Recusados);
