namespace CrossCutting.Settings.Labels.Interfaces;

/// <summary>
/// Read-only names for win reasons, plus the header of the column that shows them.
/// </summary>
public interface ILabelsMotivoVitoria
{
    string Coluna { get; }
    /// <summary>
    /// There is one label for each non-zero MotivoVitoriaEnum member, 20 in all. NaoInformado has
    /// none. The order differs from the enum: GiroDeCabeca, PrimeiroPonto and PrimeiroHit sit among
    /// the tie-breaks here but are numbered last there.
    /// </summary>
    string MaisPontos { get; }
    string DiferencaDePontos { get; }
    string GamJeomMaximo { get; }
    string LimiteGoldenRound { get; }
    string DesempatePorTecnica { get; }
    string DesempatePorCabeca { get; }
    string DesempatePorTronco { get; }
    string DesempatePorPunho { get; }
    string DesempatePorGamJeom { get; }
    string DesempatePorGolpes { get; }
    string DesempatePorGiroDeCabeca { get; }
    string DesempatePorPrimeiroPonto { get; }
    string DesempatePorPrimeiroHit { get; }
    string DecisaoDeSuperioridade { get; }
    string BarraDeVida { get; }
    string RoundsVencidos { get; }
    string InterrupcaoPeloArbitro { get; }
    string Desistencia { get; }
    string Desclassificacao { get; }
    string DesclassificacaoPorConduta { get; }
}
