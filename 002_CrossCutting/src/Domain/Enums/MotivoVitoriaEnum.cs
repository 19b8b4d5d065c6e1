namespace Domain.Enums;

/// <summary>
/// NaoInformado is 0, the default, so an unset reason reads as not informed. Values 18 to 20 are
/// tie-break reasons numbered after 17. Appending them this way leaves the earlier numbers
/// unchanged.
/// </summary>
public enum MotivoVitoriaEnum
{
    NaoInformado = 0,
    MaisPontos = 1,
    DiferencaDePontos = 2,
    GamJeomMaximo = 3,
    LimiteGoldenRound = 4,
    DesempatePorTecnica = 5,
    DesempatePorCabeca = 6,
    DesempatePorTronco = 7,
    DesempatePorPunho = 8,
    DesempatePorGamJeom = 9,
    DesempatePorGolpes = 10,
    DecisaoDeSuperioridade = 11,
    BarraDeVida = 12,
    RoundsVencidos = 13,
    InterrupcaoPeloArbitro = 14,
    Desistencia = 15,
    Desclassificacao = 16,
    DesclassificacaoPorConduta = 17,
    DesempatePorGiroDeCabeca = 18,
    DesempatePorPrimeiroPonto = 19,
    DesempatePorPrimeiroHit = 20
}
