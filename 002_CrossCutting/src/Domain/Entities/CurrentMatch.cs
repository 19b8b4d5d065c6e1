using System.ComponentModel;
using CrossCutting.Settings;
using Domain.Enums;

namespace Domain.Entities;

/// <summary>
/// Current match.
/// </summary>
public class CurrentMatch : INotifyPropertyChanged, ICloneable
{
    /// <summary>
    /// Match logs.
    /// </summary>
    public List<MatchLog> MatchLogs { get; set; }
    
    /// <summary>
    /// Match configuration.
    /// </summary>
    public MatchConfiguration MatchConfiguration { get; set; }

    /// <summary>
    /// Blue hits.
    /// </summary>
    public List<HitEnum> BlueHits { get; set; }

    /// <summary>
    /// Red hits.
    /// </summary>
    public List<HitEnum> RedHits { get; set; }

    /// <summary>
    /// Judge blue punch Armbands.
    /// </summary>
    public List<DeviceEnum> JudgeBluePunch { get; private set; }

    /// <summary>
    /// Judge red punch Armbands.
    /// </summary>
    public List<DeviceEnum> JudgeRedPunch { get; private set; }

    /// <summary>
    /// Judge blue head Armbands.
    /// </summary>
    public List<DeviceEnum> JudgeBlueHead { get; private set; }

    /// <summary>
    /// Judge red head Armbands.
    /// </summary>
    public List<DeviceEnum> JudgeRedHead { get; private set; }

    /// <summary>
    /// Judge blue body Armbands.
    /// </summary>
    public List<DeviceEnum> JudgeBlueBody { get; private set; }

    /// <summary>
    /// Judge red body Armbands.
    /// </summary>
    public List<DeviceEnum> JudgeRedBody { get; private set; }
    /// <summary>
    /// Kick votes per judge, kept apart from the punch, head and body lists and copied into new
    /// lists by Clone like them.
    /// </summary>
    public List<DeviceEnum> JudgeBlueKick { get; private set; }
    public List<DeviceEnum> JudgeRedKick { get; private set; }

    /// <summary>
    /// Is configured.
    /// </summary>
    public bool IsConfigured { get; set; }

    /// <summary>
    /// Blue name.
    /// </summary>
    public string BlueName { get; set; }

    /// <summary>
    /// Red name.
    /// </summary>
    public string RedName { get; set; }

    /// <summary>
    /// Blue sigla.
    /// </summary>
    public string BlueSigla { get; set; }

    /// <summary>
    /// Red sigla.
    /// </summary>
    public string RedSigla { get; set; }

    /// <summary>
    /// Blue academy logo.
    /// </summary>
    public byte[] BlueLogoAcademia { get; set; }

    /// <summary>
    /// Red academy logo.
    /// </summary>
    public byte[] RedLogoAcademia { get; set; }

    /// <summary>
    /// Sorteio Match number.
    /// </summary>
    public string MatchNumber { get; set; }
    
    /// <summary>
    /// Fight id.
    /// </summary>
    public int? FightId { get; set; }


    /// <summary>
    /// Current matc points (Blue).
    /// </summary>
    public int BluePoints { get; set; }

    /// <summary>
    /// Current matc points (Red).
    /// </summary>
    public int RedPoints { get; set; }

    /// <summary>
    /// Blue GamJeom.
    /// </summary>
    public int BlueGamJeom { get; set; }

    /// <summary>
    /// Red GamJeom.
    /// </summary>
    public int RedGamJeom { get; set; }

    // Contador dedicado de punicoes para a regra GamJeomLate.
    public int BlueLateGamJeomCount { get; set; }
    /// <summary>
    /// Only ZerarPontos resets these two counters; changing BlueGamJeom or RedGamJeom directly
    /// leaves them untouched.
    /// </summary>
    public int RedLateGamJeomCount { get; set; }

    /// <summary>
    /// Both quotas start from MatchConfiguration.CotaDeVideo in the constructor and are not reset
    /// by ZerarPontos.
    /// </summary>
    public int CotaDeVideoAzul { get; set; }
    public int CotaDeVideoVermelho { get; set; }

    /// <summary>
    /// Current matc points (Blue).
    /// </summary>
    public int TotalBluePoints => BluePoints + RedGamJeom;

    /// <summary>
    /// Current matc points (Red).
    /// </summary>
    public int TotalRedPoints => RedPoints + BlueGamJeom;
    /// <summary>
    /// Blue hit.
    /// </summary>
    public int BlueHit { get; set; }
    
    /// <summary>
    /// Red hit.
    /// </summary>
    public int RedHit { get; set; }
    
    /// <summary>
    /// Max life points.
    /// </summary>    
    public int MaxLife { get; private set; } = 100;
    /// <summary>
    /// Life points start at MaxLife's default of 100; nothing here keeps them within 0..MaxLife.
    /// </summary>
    public int BlueLifePoints { get; set; } =100;
    public int RedLifePoints { get; set; } = 100;
    
    
    /// <summary>
    /// Current round/event
    /// </summary>
    public int CurrentRound { get; set; }

    /// <summary>
    /// Current time
    /// </summary>
    public DateTime CurrentTime { get; set; }

    /// <summary>
    /// Current kye shi time
    /// </summary>
    public DateTime CurrentKyeShiTime { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="CurrentMatch"/> class.
    /// </summary>
    /// <param name="matchConfiguration"></param>
    public CurrentMatch(MatchConfiguration matchConfiguration)
    {
        // Throws before any state is set, so a CurrentMatch never holds a null MatchConfiguration.
        ArgumentNullException.ThrowIfNull(matchConfiguration);

        MatchConfiguration = matchConfiguration;
        // Every list below is created here so Clone, ZerarPontos and the derived counts never see
        // null.
        MatchStatus = MatchStatusEnum.NotInitialized;
        CurrentRound = 1;
        BlueHits = new List<HitEnum>();
        RedHits = new List<HitEnum>();
        JudgeBluePunch = new List<DeviceEnum>();
        JudgeRedPunch = new List<DeviceEnum>();
        JudgeBlueHead = new List<DeviceEnum>();
        JudgeRedHead = new List<DeviceEnum>();
        JudgeBlueBody = new List<DeviceEnum>();
        JudgeRedBody = new List<DeviceEnum>();
        JudgeBlueKick = new List<DeviceEnum>();
        JudgeRedKick = new List<DeviceEnum>();
        BlueRoundsWinList = new List<int>();
        RedRoundsWinList = new List<int>();
        PlacaresDosRounds = new List<PlacarDoRound>();
        SequenciaDeGolpes = new List<GolpeRegistrado>();
        // Each athlete gets the same starting video quota, counted down separately afterwards.
        CotaDeVideoAzul = matchConfiguration.CotaDeVideo;
        CotaDeVideoVermelho = matchConfiguration.CotaDeVideo;

        // Sensor flags are read once at construction; later connection changes are not reflected
        // here.
        SerialConnection serialConnection = SerialConnection.GetInstance(0);

        // Only the minute and second of RoundTime are used on top of the zero DateTime; hours are
        // dropped. Example: a 2:30 round gives CurrentTime 00:02:30.
        DateTime start = new DateTime();
        start = start.AddMinutes(matchConfiguration.RoundTime.Minute);
        CurrentTime = start.AddSeconds(matchConfiguration.RoundTime.Second);
        MatchLogs = new List<MatchLog>();

        // With no serial connection all four sensor flags stay at their default of false.
        if (serialConnection.IsConnected)
        {
            // A sensor counts as ready when its type is disabled or when it is connected, so a
            // disabled head or body check never blocks the flag.
            BlueBodySensor = !serialConnection.BodyEnabled || serialConnection.BlueBodyIsConnected;
            BlueHeadSensor = !serialConnection.HeadEnabled || serialConnection.BlueHeadIsConnected;
            RedBodySensor = !serialConnection.BodyEnabled || serialConnection.RedBodyIsConnected;
            RedHeadSensor = !serialConnection.HeadEnabled || serialConnection.RedHeadIsConnected;
        }
    }
    
    /// <summary>
    /// Shows total seconds without minutes. Example: 1:05 gives "65".
    /// </summary>
    public string CurrentKyeShiTimeString => $"{CurrentKyeShiTime.Minute * 60 + CurrentKyeShiTime.Second:00}";
    
    /// Current round time (string).
    public string CurrentRoundTimeString => CurrentTime.TimeOfDay >= TimeSpan.FromSeconds(10) || IsRestTime
        ? $"{CurrentTime.Minute:0}:{CurrentTime.Second:00}"
        : $"{CurrentTime.Second:0}.{CurrentTime.Millisecond / 10:00}";

    /// Zera apenas os pontos ativos do round (pontos, punicoes, hits e golpes
    /// registrados), preservando rounds vencidos e placares dos rounds.
    public void ZerarPontos()
    {
        // Rounds won, per-round scores, life points and video quotas are deliberately left as they
        // are.
        BluePoints = 0;
        RedPoints = 0;
        BlueGamJeom = 0;
        RedGamJeom = 0;
        BlueLateGamJeomCount = 0;
        RedLateGamJeomCount = 0;
        BlueHits.Clear();
        RedHits.Clear();
        SequenciaDeGolpes.Clear();
        AthleteWinning = AthleteWinnerEnum.None;
        // Raises one change under the name "currentMatch" rather than one per property.
        OnPropertyChanged("currentMatch");
    }

    // Registra um golpe validado na lista do atleta e na trilha ordenada da luta.
    public void RegistrarGolpe(AthleteWinnerEnum atleta, HitEnum golpe)
    {
        // The per-athlete list and the ordered trail are updated together; RemoverGolpe relies on
        // them matching.
        GolpesDo(atleta).Add(golpe);
        SequenciaDeGolpes.Add(new GolpeRegistrado(atleta, golpe));
    }

    // Remove um golpe.
    // Remove a ocorrencia mais recente correspondente; a LISTA e a fonte de
    // verdade - se ela nao tiver o golpe, nada e removido.
    public void RemoverGolpe(AthleteWinnerEnum atleta, HitEnum golpe)
    {
        // Nothing is removed from the trail when the athlete's list lacks the hit, so an unknown
        // removal changes nothing.
        if (!GolpesDo(atleta).Remove(golpe))
        {
            return;
        }

        // The trail may hold the same hit several times; only the most recent matching entry is
        // removed.
        int indiceTrilha = SequenciaDeGolpes.FindLastIndex(registro => registro.Atleta == atleta && registro.Golpe == golpe);
        if (indiceTrilha >= 0)
        {
            SequenciaDeGolpes.RemoveAt(indiceTrilha);
        }
    }

    // Lista de hits do atleta informado.
    private List<HitEnum> GolpesDo(AthleteWinnerEnum atleta)
    {
        // Any value other than Blue, including None, selects the red list.
        return atleta == AthleteWinnerEnum.Blue ? BlueHits : RedHits;
    }

    // Registra o placar consolidado do round em vigor (idempotente: substitui o
    // registro do round corrente). Total ja inclui GamJeom do adversario.
    public void RegistrarPlacarDoRound()
    {
        // Removing first makes repeated calls within one round leave a single entry for it.
        PlacaresDosRounds.RemoveAll(placar => placar.Round == CurrentRound);
        PlacaresDosRounds.Add(new PlacarDoRound(
            CurrentRound,
            TotalBluePoints,
            TotalRedPoints,
            BlueGamJeom,    // GamJeom total do azul no round = pontos dados ao vermelho
            RedGamJeom));   // GamJeom total do vermelho no round = pontos dados ao azul
    }

    // 🔔 evento para avisar mudanças em propriedades
    public event PropertyChangedEventHandler PropertyChanged;
    
    // 🔹 BlueRoundsWin e RedRoundsWin derivados da lista, sem duplicar estado.
    public List<int> BlueRoundsWinList { get; set; }

    /// <summary>
    /// The round count is the list length, so adding the same round twice counts it twice.
    /// </summary>
    public int BlueRoundsWin => BlueRoundsWinList.Count;

    public List<int> RedRoundsWinList { get; set; }

    public int RedRoundsWin => RedRoundsWinList.Count;

    /// <summary>
    /// Current match status.
    /// </summary>
    public MatchStatusEnum MatchStatus { get; set; }
    public bool IsReady { get; set; }

    public bool IsPaused => MatchStatus == MatchStatusEnum.Paused;
    public bool IsKyeShi => MatchStatus == MatchStatusEnum.KyeShiTime;
    public bool IsRunning => MatchStatus == MatchStatusEnum.Running;
    public bool IsNotInitialized => MatchStatus == MatchStatusEnum.NotInitialized;
    public bool IsRestTime => MatchStatus == MatchStatusEnum.RestTime;
    public bool IsFinished => MatchStatus == MatchStatusEnum.Finished;
    public bool IsReadyToStart => MatchStatus == MatchStatusEnum.ReadyToStart;
    public bool IsAguardandoConfirmacao => MatchStatus == MatchStatusEnum.AguardandoConfirmacao;

    /// <summary>
    /// Golden round status.
    /// </summary>
    public bool IsGoldenRound { get; set; }
    public AthleteWinnerEnum AthleteWinner { get; set; }
    public AthleteWinnerEnum AthleteWinning { get; set; }

    public List<PlacarDoRound> PlacaresDosRounds { get; set; }
    /// <summary>
    /// Sequência ordenada de todos golpes registrados na luta.
    /// </summary>
    public List<GolpeRegistrado> SequenciaDeGolpes { get; set; }

    /// <summary>
    /// No handler means nothing happens; the event may fire from whichever thread changes state.
    /// </summary>
    public void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Hardware test status.
    /// </summary>
    public bool HardwareTest { get; set; }

    public bool BlueBodySensor { get; set; }
    
    public bool BlueHeadSensor { get; set; }
    
    public bool RedBodySensor  { get; set; }
    
    public bool RedHeadSensor { get; set; }

    /// <summary>
    /// Lists are copied into new lists so changes to the live match don't reach the clone; the
    /// items and byte arrays themselves are shared.
    /// </summary>
    public object Clone()
    {
        // Faz clone raso do objeto
        var clone = (CurrentMatch)this.MemberwiseClone();

        // Cria novas listas para isolar o clone do estado que a UI pode mutar durante a serialização.
        clone.BlueHits = new List<HitEnum>(BlueHits);
        clone.RedHits = new List<HitEnum>(RedHits);

        clone.JudgeBluePunch = new List<DeviceEnum>(JudgeBluePunch);
        clone.JudgeRedPunch = new List<DeviceEnum>(JudgeRedPunch);
        clone.JudgeBlueHead = new List<DeviceEnum>(JudgeBlueHead);
        clone.JudgeRedHead = new List<DeviceEnum>(JudgeRedHead);
        clone.JudgeBlueBody = new List<DeviceEnum>(JudgeBlueBody);
        clone.JudgeRedBody = new List<DeviceEnum>(JudgeRedBody);
        clone.JudgeBlueKick = new List<DeviceEnum>(JudgeBlueKick);
        clone.JudgeRedKick = new List<DeviceEnum>(JudgeRedKick);

        clone.BlueRoundsWinList = new List<int>(BlueRoundsWinList);
        clone.RedRoundsWinList = new List<int>(RedRoundsWinList);

        clone.PlacaresDosRounds = new List<PlacarDoRound>(PlacaresDosRounds);
        clone.SequenciaDeGolpes = new List<GolpeRegistrado>(SequenciaDeGolpes);
        clone.MatchLogs = new List<MatchLog>(MatchLogs);

        return clone;
    }
}
