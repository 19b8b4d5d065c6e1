/*
 * Get-only caption strings for the finish-round labels. They cover winner choice, gam-jeom and
 * points, and a summary of decision criteria. Member names mix English and Portuguese, so look
 * them up exactly as written.
 */
namespace CrossCutting.Settings.Labels.Interfaces;

public interface ILabelsFinishRound
{
    string Title { get; }
    string Winner { get; }
    string Blue { get; }
    string Red { get; }
    string Apply { get; } // aplicar
    string Match { get; }
    string Round { get; }
    string BlueGamJeom { get; }
    string RedGamJeom { get; }
    string Points { get; }
    string EmpateTotal { get; }
    string ResumoDosCriterios { get; }
    string Criterio { get; }
    string MotivoSugerido { get; }
    string MotivoArbitro { get; }
    string MenorVence { get; }
    string CriterioDecisivo { get; }
    string Selecionado { get; }
    string SemSelecao { get; }
    string CorrigirPlacar { get; }
}
