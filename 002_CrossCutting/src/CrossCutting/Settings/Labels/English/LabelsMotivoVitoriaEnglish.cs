/*
 * Gives the English names of the victory reasons, and of the column that shows them, through
 * ILabelsMotivoVitoria. Each property returns a constant string.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English;

public class LabelsMotivoVitoriaEnglish : ILabelsMotivoVitoria
{
    public string Coluna => "Reason";
    public string MaisPontos => "More points";
    public string DiferencaDePontos => "Point gap";
    public string GamJeomMaximo => "Maximum gam-jeom";
    public string LimiteGoldenRound => "Golden round limit";
    /// <summary>
    /// The tiebreak entries share a "Tiebreak:" prefix, so in a list of reasons the matches decided
    /// by a tiebreak stand apart from outright wins.
    /// </summary>
    public string DesempatePorTecnica => "Tiebreak: technical kick";
    public string DesempatePorCabeca => "Tiebreak: head kick";
    public string DesempatePorTronco => "Tiebreak: body kick";
    public string DesempatePorPunho => "Tiebreak: punch";
    public string DesempatePorGamJeom => "Tiebreak: fewer gam-jeom";
    public string DesempatePorGolpes => "Tiebreak: registered hits";
    public string DesempatePorGiroDeCabeca => "Tiebreak: spinning head kick";
    public string DesempatePorPrimeiroPonto => "Tiebreak: first point";
    public string DesempatePorPrimeiroHit => "Tiebreak: first hit";
    public string DecisaoDeSuperioridade => "Referee decision";
    public string BarraDeVida => "Life bar";
    public string RoundsVencidos => "Rounds won";
    public string InterrupcaoPeloArbitro => "Referee stops contest";
    public string Desistencia => "Withdrawal";
    /// <summary>
    /// Two separate disqualification labels let the reason column tell a plain disqualification
    /// from one for conduct.
    /// </summary>
    public string Desclassificacao => "Disqualification";
    public string DesclassificacaoPorConduta => "Disqualification for unsportsmanlike behavior";
}
