using System.Collections.Generic;
using System.Linq;
using Domain.Enums;

namespace Domain.Rules;

/// <summary>
/// Tradução entre a decisão informada pelo operador (<see cref="MotivoVitoriaEnum"/>) e os códigos de
/// decisão do Regulamento usados pelo placar.
/// </summary>
public static class CodigoDeDecisao
{
    /// <summary>
    /// Codes shown on the scoreboard. Every tie-break reason and RoundsVencidos collapse into
    /// Pontos in De.
    /// </summary>
    public const string Pontos = "PTF";
    public const string Diferenca = "PTG";
    public const string Superioridade = "SUP";
    public const string GoldenPoint = "GDP";
    public const string Punicao = "PUN";
    public const string InterrupcaoPeloArbitro = "RSC";
    public const string Desistencia = "WDR";
    public const string Desclassificacao = "DSQ";
    public const string DesclassificacaoPorConduta = "DQB";
    /// <summary>
    /// Fallback code for any reason De does not map, including null, NaoInformado and BarraDeVida.
    /// </summary>
    public const string Revisao = "REV";

    /// <summary>Código do Regulamento correspondente ao motivo de vitória.</summary>
    public static string De(MotivoVitoriaEnum? motivo) => motivo switch
    {
        MotivoVitoriaEnum.MaisPontos
            or MotivoVitoriaEnum.DesempatePorTecnica
            or MotivoVitoriaEnum.DesempatePorCabeca
            or MotivoVitoriaEnum.DesempatePorTronco
            or MotivoVitoriaEnum.DesempatePorPunho
            or MotivoVitoriaEnum.DesempatePorGamJeom
            or MotivoVitoriaEnum.DesempatePorGolpes
            or MotivoVitoriaEnum.RoundsVencidos
            or MotivoVitoriaEnum.DesempatePorGiroDeCabeca
            or MotivoVitoriaEnum.DesempatePorPrimeiroPonto
            or MotivoVitoriaEnum.DesempatePorPrimeiroHit => Pontos,
        MotivoVitoriaEnum.DiferencaDePontos => Diferenca,
        MotivoVitoriaEnum.DecisaoDeSuperioridade => Superioridade,
        MotivoVitoriaEnum.LimiteGoldenRound => GoldenPoint,
        MotivoVitoriaEnum.GamJeomMaximo => Punicao,
        MotivoVitoriaEnum.InterrupcaoPeloArbitro => InterrupcaoPeloArbitro,
        MotivoVitoriaEnum.Desistencia => Desistencia,
        MotivoVitoriaEnum.Desclassificacao => Desclassificacao,
        MotivoVitoriaEnum.DesclassificacaoPorConduta => DesclassificacaoPorConduta,
        _ => Revisao,
    };

    /// <summary>
    /// Decisões selecionáveis na janela de fim de round, conforme o critério do grupo e o motivo
    /// proposto.
    ///
    /// <para>
    /// O motivo proposto, quando informado, fica em primeiro lugar por ser o padrão. Nos grupos de
    /// melhor de 3 só entram as decisões do árbitro, precedidas de RoundsVencidos quando ele é o
    /// motivo proposto; um motivo proposto fora dessa lista não aparece.
    /// </para>
    /// </summary>
    public static IReadOnlyList<MotivoVitoriaEnum> Opcoes(
        MotivoVitoriaEnum proposto,
        VictoryCriteriaEnum criterio)
    {
        // Rounds groups get only the referee decisions, with RoundsVencidos prepended when it is
        // the proposed reason. Every other criterion gets the full selectable list.
        var decisoesDoCriterio = criterio == VictoryCriteriaEnum.Rounds
            ? DecisoesDoMelhorDeTres(proposto)
            : Selecionaveis;
        var motivos = new List<MotivoVitoriaEnum>();

        // The proposed reason goes first as the default. In Rounds groups it is kept only if it is
        // in that list, so a proposed MaisPontos is dropped there. With other criteria any
        // informed reason is kept, even a tie-break that Selecionaveis lacks.
        if (proposto != MotivoVitoriaEnum.NaoInformado &&
            (criterio != VictoryCriteriaEnum.Rounds ||
             decisoesDoCriterio.Contains(proposto)))
            motivos.Add(proposto);

        // Filtering out the proposed reason keeps it from appearing twice. Example: a proposed
        // Desistencia in a Rounds group gives Desistencia, InterrupcaoPeloArbitro,
        // Desclassificacao, DesclassificacaoPorConduta.
        motivos.AddRange(decisoesDoCriterio.Where(motivo => motivo != proposto));

        return motivos;
    }

    /// <summary>
    /// Decisões selecionáveis que também são permitidas para o vencedor escolhido.
    /// </summary>
    public static IReadOnlyList<MotivoVitoriaEnum> Opcoes(
        MotivoVitoriaEnum proposto,
        VictoryCriteriaEnum criterio,
        AthleteWinnerEnum vencedorEscolhido,
        AthleteWinnerEnum vencedorSugerido) =>
        Opcoes(proposto, criterio)
            .Where(motivo => Permitida(motivo, vencedorEscolhido, vencedorSugerido))
            .ToList();

    /// <summary>
    /// Vencedores permitidos em uma linha da janela de decisão.
    ///
    /// <para>
    /// Quando o motivo depende do placar, a linha exige que o sugerido seja vermelho ou azul e que o
    /// vencedor escolhido seja igual a ele.
    /// </para>
    /// </summary>
    public static bool Permitida(
        MotivoVitoriaEnum motivo,
        AthleteWinnerEnum vencedorEscolhido,
        AthleteWinnerEnum vencedorSugerido) =>
        !DependeDoPlacar(motivo) ||
        vencedorSugerido is AthleteWinnerEnum.Red or AthleteWinnerEnum.Blue &&
        vencedorEscolhido == vencedorSugerido;

    /// <summary>Motivos selecionáveis para o operador da mesa.</summary>
    private static readonly MotivoVitoriaEnum[] Selecionaveis =
    [
        MotivoVitoriaEnum.MaisPontos,
        MotivoVitoriaEnum.DiferencaDePontos,
        MotivoVitoriaEnum.DecisaoDeSuperioridade,
        MotivoVitoriaEnum.LimiteGoldenRound,
        MotivoVitoriaEnum.GamJeomMaximo,
        MotivoVitoriaEnum.InterrupcaoPeloArbitro,
        MotivoVitoriaEnum.Desistencia,
        MotivoVitoriaEnum.Desclassificacao,
        MotivoVitoriaEnum.DesclassificacaoPorConduta,
    ];

    /// <summary>
    /// Decisões do árbitro para grupos de melhor de 3, após o RoundsVencidos: RSC, WDR, DSQ e DQB.
    /// </summary>
    private static readonly MotivoVitoriaEnum[] DecisoesDoArbitroNoMelhorDeTres =
    [
        MotivoVitoriaEnum.InterrupcaoPeloArbitro,
        MotivoVitoriaEnum.Desistencia,
        MotivoVitoriaEnum.Desclassificacao,
        MotivoVitoriaEnum.DesclassificacaoPorConduta,
    ];

    /// <summary>
    /// Motivos que dependem do placar. Na janela de decisão o vencedor dessas decisões fica travado
    /// no candidato.
    /// </summary>
    private static readonly MotivoVitoriaEnum[] DependentesDoPlacar =
    [
        MotivoVitoriaEnum.MaisPontos,
        MotivoVitoriaEnum.RoundsVencidos,
        MotivoVitoriaEnum.DiferencaDePontos,
        MotivoVitoriaEnum.LimiteGoldenRound,
        MotivoVitoriaEnum.GamJeomMaximo,
        MotivoVitoriaEnum.DesempatePorTecnica,
        MotivoVitoriaEnum.DesempatePorCabeca,
        MotivoVitoriaEnum.DesempatePorTronco,
        MotivoVitoriaEnum.DesempatePorPunho,
        MotivoVitoriaEnum.DesempatePorGamJeom,
        MotivoVitoriaEnum.DesempatePorGolpes,
        MotivoVitoriaEnum.DesempatePorGiroDeCabeca,
        MotivoVitoriaEnum.DesempatePorPrimeiroPonto,
        MotivoVitoriaEnum.DesempatePorPrimeiroHit,
        MotivoVitoriaEnum.BarraDeVida,
    ];

    /// <summary>Indica se o motivo fica travado no candidato da janela.</summary>
    public static bool DependeDoPlacar(MotivoVitoriaEnum motivo) =>
        DependentesDoPlacar.Contains(motivo);

    /// <summary>
    /// A new array is built only when RoundsVencidos is proposed. Otherwise the shared static array
    /// is returned and must not be modified by callers.
    /// </summary>
    private static MotivoVitoriaEnum[] DecisoesDoMelhorDeTres(MotivoVitoriaEnum proposto) =>
        proposto == MotivoVitoriaEnum.RoundsVencidos
            ? DecisoesDoArbitroNoMelhorDeTres.Prepend(MotivoVitoriaEnum.RoundsVencidos).ToArray()
            : DecisoesDoArbitroNoMelhorDeTres;
}
