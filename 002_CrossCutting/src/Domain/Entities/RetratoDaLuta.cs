/*
 * Converts a live CurrentMatch to and from a flat snapshot that can be written and read back.
 * Capturar copies the match configuration, identity, scores, round state and hit history. It turns
 * every DateTime into ticks and copies each list into a new one, so later changes to the live
 * match leave the snapshot alone. ParaLuta runs the other way: it rebuilds a MatchConfiguration
 * and maps the saved status through RetomadaDeLuta.StatusAoRetomar. It derives IsReady from that
 * result, replaces null names with empty strings and copies the lists again, so the rebuilt match
 * shares no list with the snapshot.
 */
using Domain.Enums;

namespace Domain.Entities;

/// <summary>
/// Retrato do estado da luta num dado instante, só com tipos simples, listas e enums,
/// para poder ser gravado e lido e depois reconstruir a luta ao vivo.
/// </summary>
public sealed class RetratoDaLuta
{
    /// <summary>
    /// New snapshots carry RetomadaDeLuta.VersaoAtual; Capturar does not set Versao, so this
    /// initializer is what stamps it.
    /// </summary>
    public int Versao { get; set; } = Rules.RetomadaDeLuta.VersaoAtual;
    /// <summary>
    /// Taken from the instant passed to Capturar, not read from the clock here.
    /// </summary>
    public DateTime SalvoEm { get; set; }

    // Todas as regras de MatchConfiguration
    public int DifferentialScore { get; set; }
    public int MaxGamJeom { get; set; }
    public int GamJeomLateSeconds { get; set; }
    public int GamJeomLatePoints { get; set; }
    public int Rounds { get; set; }
    /// <summary>
    /// Ticks keep date and time but not DateTimeKind; new DateTime(ticks) in ParaLuta gives Kind
    /// Unspecified.
    /// </summary>
    public long RoundTime { get; set; }       // DateTime.Ticks
    public long KyeShiTime { get; set; }
    public long RestTime { get; set; }
    public long GoldenRoundTime { get; set; }
    public int PontosGoldenRound { get; set; }
    public int CotaDeVideo { get; set; }
    public int BodyLevel { get; set; }
    public int HeadLevel { get; set; }
    public VictoryCriteriaEnum VictoryCriteria { get; set; }

    public bool IsConfigured { get; set; }
    /// <summary>
    /// Nullable here, but ParaLuta turns a null MatchNumber, name or Sigla into string.Empty.
    /// </summary>
    public string? MatchNumber { get; set; }
    public int? FightId { get; set; }
    public string? BlueName { get; set; }
    public string? RedName { get; set; }
    public string? BlueSigla { get; set; }
    public string? RedSigla { get; set; }

    public int BluePoints { get; set; }
    public int RedPoints { get; set; }
    public int BlueGamJeom { get; set; }
    public int RedGamJeom { get; set; }
    public int BlueLateGamJeomCount { get; set; }
    public int RedLateGamJeomCount { get; set; }

    // Só os valores dos placares de round.
    public List<int> BlueRoundsWinList { get; set; } = [];
    public List<int> RedRoundsWinList { get; set; } = [];

    // Os placares consolidados, um por round, na ordem.
    public List<PlacarDoRound> PlacaresDosRounds { get; set; } = [];

    /// <summary>
    /// Per-side video quotas are kept apart from CotaDeVideo in the configuration block and
    /// restored as saved.
    /// </summary>
    public int CotaDeVideoAzul { get; set; }
    public int CotaDeVideoVermelho { get; set; }
    public int CurrentRound { get; set; }
    /// <summary>
    /// Clock of the current round as ticks, restored with new DateTime(CurrentTime).
    /// </summary>
    public long CurrentTime { get; set; }
    public bool IsGoldenRound { get; set; }
    /// <summary>
    /// Saved as it was; ParaLuta does not restore it verbatim but passes it through StatusAoRetomar
    /// first.
    /// </summary>
    public MatchStatusEnum MatchStatus { get; set; }

    /// <summary>
    /// Each side's total adds the opponent's gam-jeoms: BluePoints 7 with RedGamJeom 2 gives
    /// TotalBluePoints 9. These are computed on read, and ParaLuta never assigns them back.
    /// </summary>
    public int TotalBluePoints => BluePoints + RedGamJeom;
    public int TotalRedPoints => RedPoints + BlueGamJeom;

    /// <summary>
    /// A sequência de golpes registrados da luta.
    /// </summary>
    public List<GolpeRegistrado> SequenciaDeGolpes { get; set; } = [];

    /// <summary>
    /// Per-side hit lists, copied into new lists in both directions.
    /// </summary>
    public List<HitEnum> BlueHits { get; set; } = [];
    public List<HitEnum> RedHits { get; set; } = [];

    /// <summary>
    /// The live match must have its MatchConfiguration set, because its fields are read straight
    /// from cfg. Lists are copied shallowly: each new list holds the same elements as the live one.
    /// </summary>
    public static RetratoDaLuta Capturar(CurrentMatch luta, DateTime instante)
    {
        var cfg = luta.MatchConfiguration;

        return new RetratoDaLuta
        {
            SalvoEm = instante,

            DifferentialScore = cfg.DifferentialScore,
            MaxGamJeom = cfg.MaxGamJeom,
            GamJeomLateSeconds = cfg.GamJeomLateSeconds,
            GamJeomLatePoints = cfg.GamJeomLatePoints,
            Rounds = cfg.Rounds,
            RoundTime = cfg.RoundTime.Ticks,
            KyeShiTime = cfg.KyeShiTime.Ticks,
            RestTime = cfg.RestTime.Ticks,
            GoldenRoundTime = cfg.GoldenRoundTime.Ticks,
            PontosGoldenRound = cfg.PontosGoldenRound,
            CotaDeVideo = cfg.CotaDeVideo,
            BodyLevel = cfg.BodyLevel,
            HeadLevel = cfg.HeadLevel,
            VictoryCriteria = cfg.VictoryCriteria,

            IsConfigured = luta.IsConfigured,
            MatchNumber = luta.MatchNumber,
            FightId = luta.FightId,
            BlueName = luta.BlueName,
            RedName = luta.RedName,
            BlueSigla = luta.BlueSigla,
            RedSigla = luta.RedSigla,

            BluePoints = luta.BluePoints,
            RedPoints = luta.RedPoints,
            BlueGamJeom = luta.BlueGamJeom,
            RedGamJeom = luta.RedGamJeom,
            BlueLateGamJeomCount = luta.BlueLateGamJeomCount,
            RedLateGamJeomCount = luta.RedLateGamJeomCount,
            BlueRoundsWinList = new List<int>(luta.BlueRoundsWinList),
            RedRoundsWinList = new List<int>(luta.RedRoundsWinList),
            PlacaresDosRounds = new List<PlacarDoRound>(luta.PlacaresDosRounds),
            CotaDeVideoAzul = luta.CotaDeVideoAzul,
            CotaDeVideoVermelho = luta.CotaDeVideoVermelho,

            CurrentRound = luta.CurrentRound,
            CurrentTime = luta.CurrentTime.Ticks,
            IsGoldenRound = luta.IsGoldenRound,
            MatchStatus = luta.MatchStatus,

            SequenciaDeGolpes = new List<GolpeRegistrado>(luta.SequenciaDeGolpes),
            BlueHits = new List<HitEnum>(luta.BlueHits),
            RedHits = new List<HitEnum>(luta.RedHits),
        };
    }

    /// <summary>
    /// Reconstrói a luta ao vivo. A <c>IsReady</c> não é gravada — é consequência
    /// direta do <c>MatchStatus</c> restaurado.
    /// </summary>
    public CurrentMatch ParaLuta()
    {
        // A fresh configuration is built from the saved fields, with each tick count turned back
        // into a DateTime.
        var cfg = new MatchConfiguration
        {
            DifferentialScore = DifferentialScore,
            MaxGamJeom = MaxGamJeom,
            GamJeomLateSeconds = GamJeomLateSeconds,
            GamJeomLatePoints = GamJeomLatePoints,
            Rounds = Rounds,
            RoundTime = new DateTime(RoundTime),
            KyeShiTime = new DateTime(KyeShiTime),
            RestTime = new DateTime(RestTime),
            GoldenRoundTime = new DateTime(GoldenRoundTime),
            PontosGoldenRound = PontosGoldenRound,
            CotaDeVideo = CotaDeVideo,
            BodyLevel = BodyLevel,
            HeadLevel = HeadLevel,
            VictoryCriteria = VictoryCriteria,
        };

        // The status after resumption may differ from the saved one. MatchStatus and IsReady below
        // both use this value, so they stay consistent.
        var statusRestaurado = Rules.RetomadaDeLuta.StatusAoRetomar(MatchStatus);

        // Init assignments run in the order written. PlacaresDosRounds and SequenciaDeGolpes fall
        // back to empty lists when the snapshot holds null.
        var luta = new CurrentMatch(cfg)
        {
            IsConfigured = IsConfigured,
            MatchNumber = MatchNumber ?? string.Empty,
            FightId = FightId,
            BlueName = BlueName ?? string.Empty,
            RedName = RedName ?? string.Empty,
            BlueSigla = BlueSigla ?? string.Empty,
            RedSigla = RedSigla ?? string.Empty,

            BluePoints = BluePoints,
            RedPoints = RedPoints,
            BlueGamJeom = BlueGamJeom,
            RedGamJeom = RedGamJeom,
            BlueLateGamJeomCount = BlueLateGamJeomCount,
            RedLateGamJeomCount = RedLateGamJeomCount,
            CotaDeVideoAzul = CotaDeVideoAzul,
            CotaDeVideoVermelho = CotaDeVideoVermelho,

            CurrentRound = CurrentRound,
            CurrentTime = new DateTime(CurrentTime),
            IsGoldenRound = IsGoldenRound,
            MatchStatus = statusRestaurado,
            IsReady = statusRestaurado == MatchStatusEnum.ReadyToStart,

            // Lidos antes de PlacaresDosRounds, que delega para elas.
            BlueRoundsWinList = new List<int>(BlueRoundsWinList),
            RedRoundsWinList = new List<int>(RedRoundsWinList),
            PlacaresDosRounds = new List<PlacarDoRound>(PlacaresDosRounds ?? []),

            SequenciaDeGolpes = new List<GolpeRegistrado>(SequenciaDeGolpes ?? []),
            BlueHits = new List<HitEnum>(BlueHits),
            RedHits = new List<HitEnum>(RedHits),
        };

        return luta;
    }
}
