namespace Domain.Rules;

/// <summary>
/// Pontuação padrão das regras de competição da World Taekwondo e o limiar de juízes.
/// </summary>
public static class PontuacaoPadrao
{
    public const int Soco = 1;
    public const int Tronco = 2;
    public const int Cabeca = 3;
    // Com giro: o extra somado ao ponto do sensor (tronco 2 + 2 = 4, cabeça 3 + 2 = 5).
    public const int TroncoComGiro = 2;
    public const int CabecaComGiro = 2;
    public const int ConfirmacaoDeJuizes = 2;

    /// <summary>
    /// De 1 a 3 (são três juízes) fica como está; qualquer outro valor dá o padrão 2.
    /// </summary>
    public static int NormalizarConfirmacaoDeJuizes(int juizes) =>
        juizes is >= 1 and <= 3 ? juizes : ConfirmacaoDeJuizes;
}
