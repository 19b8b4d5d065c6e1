using Domain.Enums;
using Domain.Rules;

namespace Domain.Entities;

public class MatchConfiguration
{
    public int Id { get; set; }
    public int DifferentialScore { get; set; }
    public int MaxGamJeom { get; set; }

    /// <summary>
    /// Segundos da janela em que os Gam-Jeoms passam a contar como tardios.
    /// </summary>
    public int GamJeomLateSeconds { get; set; } = 10;

    /// <summary>
    /// Número de pontos concedidos à equipe adversária após uma sequência de Gam-Jeoms
    /// </summary>
    public int GamJeomLatePoints { get; set; } = 2;
    public int Rounds { get; set; } = 1;
    /// <summary>
    /// Only the time of day is meaningful here; the snapshot stores the full value as Ticks and
    /// rebuilds it with new DateTime(ticks).
    /// </summary>
    public DateTime RoundTime { get; set; }
    public DateTime KyeShiTime { get; set; }
    public DateTime RestTime { get; set; }
    public DateTime GoldenRoundTime { get; set; }
    /// <summary>
    /// Default of 2 points for the golden round; the snapshot copies it, so changing it only
    /// affects newly created configurations.
    /// </summary>
    public int PontosGoldenRound { get; set; } = 2;
    /// <summary>
    /// Each side's video replay quota starts from this value, 1 by default.
    /// </summary>
    public int CotaDeVideo { get; set; } = ReplayDeVideo.CotaPadrao;
    public int BodyLevel { get; set; }
    public int HeadLevel { get; set; }
    public VictoryCriteriaEnum VictoryCriteria { get; set; }
}
