namespace Service.Wt;

/// <summary>
/// O que voltou do aparelho depois do <c>POST</c> de pareamento.
/// </summary>
public sealed record ResultadoPareamentoWt(
    EstadoPareamentoWt Estado,
    string? Url = null,
    int Quadra = 0,
    string? Area = null,
    string? Evento = null,
    string? Mensagem = null)
{
    /// <summary>
    /// True only for EstadoPareamentoWt.Sucesso; every other state, including CodigoInvalido and
    /// SemConexao, counts as not paired.
    /// </summary>
    public bool Sucesso => Estado == EstadoPareamentoWt.Sucesso;
}
