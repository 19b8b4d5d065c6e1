using System.Globalization;
using Domain.Enums;
using Domain.Rules;

namespace Service.Wt;

/// <summary>
/// O vocabulário da interface web do torneio: rotas, ações, decisões e a
/// forma dos campos.
/// </summary>
public static class VocabularioWt
{
    public const string TipoConteudo = "application/vnd.api+json";

    public const string RotaActions = "actions";
    public const string RotaResults = "results";

    // --- Ciclo da luta -----------------------------------------------------

    /// <summary>A luta foi carregada.</summary>
    public const string LutaCarregada = "MATCH_LOADED";

    /// <summary>A luta começa.</summary>
    public const string LutaIniciada = "MATCH_START";

    /// <summary>Um round começa.</summary>
    public const string RoundIniciado = "ROUND_START";

    /// <summary>
    /// O round termina. A batida seguinte, o <see cref="ResultadoDeRound"/>,
    /// traz o resultado dele.
    /// </summary>
    public const string RoundEncerrado = "ROUND_END";

    /// <summary>Cronômetro parado durante a luta.</summary>
    public const string LutaPausada = "MATCH_TIMEOUT";

    public const string LutaRetomada = "MATCH_RESUME";

    public const string LutaEncerrada = "MATCH_END";

    /// <summary>Batida que só informa o tempo da luta.</summary>
    public const string BatidaDeRelogio = "MATCH_TIME";

    /// <summary>O resultado de um round.</summary>
    public const string ResultadoDeRound = "INTERMEDIATE";

    public const string ResultadoDaLuta = "UNCONFIRMED";

    /// <summary>
    /// As formas de encerramento que o torneio recebe.
    /// </summary>
    public const string Vitoria = "WIN";
    public const string Derrota = "LOSS";
    public const string DecisaoPorPontos = "PTF";
    public const string DecisaoPorDiferenca = "PTG";
    public const string DecisaoPorSuperioridade = "SUP";
    public const string DecisaoPorGoldenPoint = "GDP";

    public const string DecisaoPorPunicao = "PUN";
    public const string DecisaoParaRevisao = "REV";

    public const string DecisaoDoArbitro = "RSC";

    public const string PrefixoDecisaoDeRound = "R-";

    // --- Atleta ------------------------------------------------------------

    public static string Lado(AthleteWinnerEnum atleta) =>
        atleta == AthleteWinnerEnum.Blue ? "HOME" : "AWAY";

    // --- Golpe e pontuação -------------------------------------------------

    /// <summary>
    /// O sufixo do código ("SCORE_HOME_&lt;sufixo&gt;") pelo golpe; nulo para
    /// os golpes que não têm código de pontuação.
    /// </summary>
    public static string? SufixoDoGolpe(HitEnum golpe) => golpe switch
    {
        HitEnum.Punch => "PUNCH",
        HitEnum.Body => "KICK",
        HitEnum.BodyTech => "TURNING_KICK",
        HitEnum.Head => "HEAD",
        HitEnum.HeadTech => "TURNING_HEAD",
        _ => null,
    };

    /// <summary>
    /// A ação de uma batida de pontuação ou de penalidade. É nula sem
    /// atleta ou para um golpe sem código.
    /// </summary>
    public static string? AcaoDoLancamento(HitEnum golpe, AthleteWinnerEnum atleta)
    {
        if (atleta == AthleteWinnerEnum.None)
            return null;

        // The foul is checked before the suffix, because it has no scoring suffix and would
        // otherwise come back null.
        if (golpe == HitEnum.GamJeom)
            return $"PENALTY_{Lado(atleta)}";

        var sufixo = SufixoDoGolpe(golpe);
        // For example, Body by Blue gives "SCORE_HOME_KICK".
        return sufixo is null ? null : $"SCORE_{Lado(atleta)}_{sufixo}";
    }

    // --- Decisão -----------------------------------------------------------

    /// <summary>
    /// O código de decisão que o torneio recebe para o motivo da vitória.
    /// </summary>
    public static string? Decisao(MotivoVitoriaEnum? motivo) => CodigoDeDecisao.De(motivo);

    /// <summary>
    /// A decisão de um round: o código da decisão com o prefixo de round.
    /// </summary>
    public static string? DecisaoDeRound(MotivoVitoriaEnum? motivo) =>
        PrefixoDecisaoDeRound + Decisao(motivo);

    // --- Forma dos campos --------------------------------------------------

    /// <summary>
    /// O tempo em minutos e segundos, "m:ss". Um tempo negativo vale zero.
    /// </summary>
    public static string Tempo(TimeSpan tempo)
    {
        // A negative time is clamped to zero so it never prints as "-0:05".
        if (tempo < TimeSpan.Zero)
            tempo = TimeSpan.Zero;

        // Fractions of a second are dropped. 125.9 seconds becomes 125, which prints as "2:05".
        var total = (int)tempo.TotalSeconds;

        // Minutes are not capped at 59. 3,700 seconds prints as "61:40".
        return $"{total / 60}:{total % 60:00}";
    }

    public static string Instante(DateTimeOffset instante) =>
        instante.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture);
}
