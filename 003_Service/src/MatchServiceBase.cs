/*
 * Runs one match on top of an abstract scoring service. A 50 ms DispatcherTimer counts down round,
 * rest and kye-shi time from the real clock. Sensor frames and judge presses arrive through
 * Update, move to the UI dispatcher, and pass repeat limiters and vote validators before they
 * become points, hits and penalties on the shared CurrentMatch. When round time reaches zero the
 * tick hands over to the subclass's WinnerRound and EndRound. Results go through ProporResultado
 * to an operator delegate before FinalizarLuta and the background database writes. Every change is
 * logged, and the real match also saves a resumable snapshot.
 */
using System.Windows.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CrossCutting.Settings;
using CrossCutting.Patterns.ObserverPattern;
using Data;
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;

namespace Service
{
    /// <summary>
    /// A real match observes the serial connections through Update, and a scoreboard copy never
    /// does. Dispose stops the timer, cancels pending vote expiries and detaches from the
    /// connections, so every instance needs it once it is no longer used.
    /// </summary>
    public abstract class MatchServiceBase : IObserver, IDisposable
    {
        #region Constantes de propriedades
        /// <summary>
        /// These are the property names passed to CurrentMatch.OnPropertyChanged. WPF bindings
        /// refresh by name, so each string has to match the bound property exactly.
        /// </summary>
        private const string PROPERTY_CURRENT_ROUND_TIME_STRING = "CurrentRoundTimeString";
        private const string PROPERTY_STATUS = "Status";
        private const string PROPERTY_TOTAL_BLUE_POINTS = "TotalBluePoints";
        private const string PROPERTY_TOTAL_RED_POINTS = "TotalRedPoints";
        private const string PROPERTY_BLUE_ROUNDS_WIN = "BlueRoundsWin";
        private const string PROPERTY_RED_ROUNDS_WIN = "RedRoundsWin";
        private const string PROPERTY_JUDGE_BLUE_TECH = "JudgeBlueTech";
        private const string PROPERTY_JUDGE_RED_TECH = "JudgeRedTech";
        private const string PROPERTY_JUDGE_BLUE_PUNCH = "JudgeBluePunch";
        private const string PROPERTY_JUDGE_RED_PUNCH = "JudgeRedPunch";
        private const string PROPERTY_JUDGE_BLUE_BODY = "JudgeBlueBody";
        private const string PROPERTY_JUDGE_RED_BODY = "JudgeRedBody";
        private const string PROPERTY_JUDGE_BLUE_HEAD = "JudgeBlueHead";
        private const string PROPERTY_JUDGE_RED_HEAD = "JudgeRedHead";
        #endregion
        #region Contratos com o hardware
        /// <summary>
        /// Frames from these three devices are judge presses, and their value picks the call and
        /// side. Unlike sensor frames, a value of zero from them is still a valid press.
        /// </summary>
        private static readonly DeviceEnum[] JudgeDevices =
        [
            DeviceEnum.Judge1, DeviceEnum.Judge2, DeviceEnum.Judge3
        ];
        #endregion

        #region Sons do evento (montados fora do serviço)
        /// <summary>
        /// The sound hooks are static, so one assignment serves every service instance. Each is
        /// null-checked before it is invoked, so leaving one unset only silences that sound.
        /// </summary>
        public static Action? PlayBoong { get; set; }
        public static Action? PlayDeduction { get; set; }
        public static Action? PlayHitBody { get; set; }
        public static Action? PlayHitHead { get; set; }
        public static Action? PlayMboong { get; set; }
        #endregion
        #region Eventos de interface
        /// <summary>Pede o vencedor do round quando o tempo zera.</summary>
        public static Func<DecisaoDeDesempate, RespostaDoRound>? RequestRoundWinner { get; set; }

        /// <summary>Abre o ajuste do round que acabou de fechar.</summary>
        public static Action? SolicitarCorrecaoDoRound { get; set; }

        /// <summary>
        /// Raised synchronously for each log of the real match, including logs applied from a
        /// scoreboard edit. It is static, so subscribers receive logs from every instance.
        /// </summary>
        public static event Action<MatchLog>? LogAdicionado;

        /// <summary>Pede ao operador a decisão sobre o resultado proposto.</summary>
        public static Func<PropostaDeResultado, DecisaoDoOperador>? SolicitarDecisaoFinal { get; set; }

        /// <summary>Logs registrados no placar durante a edição.</summary>
        public IReadOnlyList<MatchLog> LogsDaEdicao => _logsDaEdicao;

        /// <summary>Resultado proposto, aguardando a confirmação do operador.</summary>
        public PropostaDeResultado? ResultadoProposto { get; private set; }

        /// <summary>Atleta cuja cota está sendo consumida; nulo quando nenhum replay está em curso.</summary>
        public AthleteWinnerEnum? ReplayEmAndamento { get; private set; }

        /// <summary>
        /// Raised once when a replay opens with EmAnalise, and again when ConcluirReplay closes it
        /// with the stage that follows the verdict.
        /// </summary>
        public event Action<SituacaoDoReplay>? ReplayAlterado;
        #endregion

        #region Propriedades Publicas
        /// <summary>
        /// Counts the proposals made so far. Timer_Tick compares it before and after WinnerRound to
        /// tell whether the subclass proposed a result.
        /// </summary>
        protected int PropostasDeResultado => _propostasDeResultado;

        /// <summary>
        /// Exposes the late-penalty window computed by IsLateRound, the same test the penalty
        /// methods use.
        /// </summary>
        public bool EmUltimosSegundos => IsLateRound();

        public bool HardwareTest => _currentMatch.HardwareTest;
        #endregion

        #region Métodos abstratos
        /// <summary>
        /// Called by the tick when round time reaches zero, and also by Timeout and
        /// ConcluirCorrecaoDoRound. It may call ProporResultado or SolicitarVencedorRound, and the
        /// tick detects both so that it skips EndRound and the rest period.
        /// </summary>
        protected abstract void WinnerRound();

        protected abstract void EndRound();

        /// <summary>
        /// Called after every score, hit, penalty and edit change, often more than once per action.
        /// An implementation has to tolerate repeated calls within the same round.
        /// </summary>
        public abstract void VerifyEndRound();

        /// <summary>
        /// DeclararVencedorSePossivel and ConfirmarVencedorComArbitro call this with the reason
        /// already chosen.
        /// </summary>
        public abstract void DeclareBlueWin(MotivoVitoriaEnum motivo = default);

        public abstract void DeclareRedWin(MotivoVitoriaEnum motivo = default);
        #endregion

        #region Variaveis do construtor default
        /// <summary>
        /// Ticks every 50 ms on the dispatcher. Run, RestTime, KyeShiTime and resume start it.
        /// Pause, NextRound, kye-shi expiry, winner requests, proposals and match end stop it.
        /// </summary>
        protected readonly DispatcherTimer _timer;

        /// <summary>
        /// SetCurrentMatch replaces this reference. AplicarEdicaoDoPlacar copies values into the
        /// same object instead, so the UI keeps reading one instance.
        /// </summary>
        protected CurrentMatch _currentMatch;

        /// <summary>
        /// Captured at construction so vote expiry and serial frames, which arrive on other
        /// threads, run on the thread that owns the match and the timer.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// Real clock time of the previous tick. Each countdown subtracts the gap since then, so a
        /// late tick does not slow the clock. Every method that starts a countdown resets it, so
        /// time spent stopped is never subtracted.
        /// </summary>
        private DateTime _lastTickTime;
        /// <summary>
        /// Remaining round, kye-shi and rest durations. CurrentTime or CurrentKyeShiTime mirrors
        /// whichever countdown is active on each tick.
        /// </summary>
        private TimeSpan _targetTime;
        private TimeSpan _targetKyeShiTime;
        private TimeSpan _targetRestTime;
        /// <summary>
        /// Judge presses for the same call count together only inside this window. Every validator
        /// is built with it, and expiry is scheduled just after it closes.
        /// </summary>
        private static readonly TimeSpan JanelaDeVotacao = TimeSpan.FromMilliseconds(800);
        /// <summary>
        /// Minimum gap between the snapshots that Timer_Tick saves on its own, measured from
        /// _ultimoRetrato.
        /// </summary>
        private static readonly TimeSpan IntervaloEntreRetratos;
        /// <summary>
        /// Dispose cancels this token, so pending vote expiries do nothing once the service is
        /// gone.
        /// </summary>
        private readonly CancellationTokenSource _cts = new();

        /// <summary>
        /// There is one limiter per sensor area and side, each built with IntervaloEntreImpactos.
        /// An impact it rejects leaves the score, the log and the technical validation untouched.
        /// </summary>
        private readonly LimitadorDeRepeticao _impactoTroncoAzul =

            new(IntervaloEntreImpactos);

        private readonly LimitadorDeRepeticao _impactoTroncoVermelho =

            new(IntervaloEntreImpactos);

        private readonly LimitadorDeRepeticao _impactoCabecaAzul =

            new(IntervaloEntreImpactos);

        private readonly LimitadorDeRepeticao _impactoCabecaVermelha =

            new(IntervaloEntreImpactos);

        /// <summary>
        /// Majority-vote validators, one per call and side. SincronizarVotos mirrors their Votos
        /// lists into the CurrentMatch judge lists that the screen draws.
        /// </summary>
        private readonly ValidadorDeVotoDeJuizes _socoAzul = new(JanelaDeVotacao);
        private readonly ValidadorDeVotoDeJuizes _socoVermelho = new(JanelaDeVotacao);
        private readonly ValidadorDeVotoDeJuizes _troncoAzul = new(JanelaDeVotacao);
        private readonly ValidadorDeVotoDeJuizes _troncoVermelho = new(JanelaDeVotacao);
        private readonly ValidadorDeVotoDeJuizes _cabecaAzul = new(JanelaDeVotacao);
        private readonly ValidadorDeVotoDeJuizes _cabecaVermelho = new(JanelaDeVotacao);
        /// <summary>
        /// The technical kick validators combine judge votes with the sensor impacts reported by
        /// RegistrarImpactoTecnico. Avaliar returns the technical hits to award.
        /// </summary>
        private readonly ValidadorDeGolpeTecnico _tecnicoAzul = new(JanelaDeVotacao);
        private readonly ValidadorDeGolpeTecnico _tecnicoVermelho = new(JanelaDeVotacao);
        /// <summary>
        /// This extra delay makes the expiry check run after the voting window has fully closed,
        /// not at its edge.
        /// </summary>
        private static readonly TimeSpan FolgaDeExpiracao = TimeSpan.FromMilliseconds(10);
        private static readonly TimeSpan IntervaloEntreImpactos = TimeSpan.FromMilliseconds(250);
        /// <summary>
        /// Only ever incremented, inside ProporResultado.
        /// </summary>
        private int _propostasDeResultado;

        // Marcas por round: a decisão e o descanso do mesmo round não rodam duas vezes.
        private int _effectiveRounds;
        /// <summary>
        /// Each holds a round number, and zero means no round. Resetting to zero lets the same
        /// round be decided again. Example: after DesfazerResultadoProposto in round 2,
        /// RoundJaDecidido becomes false and WinnerRound may evaluate round 2 once more.
        /// </summary>
        private int _roundComDecisaoAvaliada;
        private int _roundComDescansoIniciado;
        /// <summary>
        /// Set for a scoreboard copy. Such a copy has no serial attachment, no snapshot, no result
        /// proposal and no replay, and it holds its logs for the edit instead of writing them.
        /// </summary>
        protected bool _isScoreboard;

        // Marca do round cujo vencedor já foi pedido.
        private int _roundComDecisaoSolicitada;

        // Vencedor do round ainda não decidido depois de o tempo zerar.
        private bool _decisaoDeVencedorPendente;

        // Luta pausada enquanto o operador corrige o round.
        private bool _roundEmCorrecao;

        // Logs registrados no placar, aplicados com a edição na luta real.
        private readonly List<MatchLog> _logsDaEdicao = [];
        /// <summary>
        /// Static writer for logs, called from a thread-pool task. Replacing it changes log
        /// persistence for every instance.
        /// </summary>
        public static Func<IReadOnlyList<MatchLog>, Task>? GravarLogs { get; set; } = GravarNoBancoAsync;
        #endregion

        #region Variáveis do retrato durável
        /// <summary>
        /// Null turns snapshots off entirely, and SalvarRetrato checks it on every call.
        /// </summary>
        public static IGuardaDeRetrato? GuardaDeRetrato { get; set; }
        /// <summary>
        /// UTC time of the last snapshot. MinValue makes the first tick's interval check pass at
        /// once.
        /// </summary>
        private DateTime _ultimoRetrato = DateTime.MinValue;
        #endregion

        #region Construtor default
        /// <summary>
        /// Marks the match ready, so Run can start it. It also takes the effective round count from
        /// the configuration; NextRound and ConcluirRetomada can raise that count later.
        /// </summary>
        protected MatchServiceBase(CurrentMatch currentMatch, bool isScoreboard = false)
        {
            _currentMatch = currentMatch;

            // Falls back to the current thread's dispatcher when there is no WPF Application.
            // Without one, the service has to be built on the thread that will own the match.
            _dispatcher =
                Application.Current?.Dispatcher ??
                Dispatcher.CurrentDispatcher;

            _timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(50)
            };

            // DispatcherTimer raises Tick on the dispatcher thread, so Timer_Tick shares that
            // thread with the UI and the marshalled frames.
            _timer.Tick += Timer_Tick;

            // The ready flag is what Run checks before starting the first round.
            _currentMatch.IsReady = true;
            _currentMatch.OnPropertyChanged("currentMatch");

            _effectiveRounds = _currentMatch.MatchConfiguration.Rounds;

            _isScoreboard = isScoreboard;

            // Only the real match listens to hardware. A scoreboard copy receives no frames at
            // all.
            if (!_isScoreboard)
                foreach (var serial in SerialConnection.GetAllInstance())
                    serial.Attach(this);
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Aplica o placar corrigido pelo operador e registra a correção como log vinculado à luta.
        /// Só roda na luta real.
        /// </summary>
        public void AplicarEdicaoDoPlacar(CurrentMatch editada, IEnumerable<MatchLog> logsDaEdicao)
        {
            // A scoreboard copy produces the edit and the live match applies it, never the other
            // way round.
            if (_isScoreboard)
                throw new InvalidOperationException(
                    "A edição do placar só pode ser aplicada na luta real.");

            // Atribuição in-place, para continuar lendo o mesmo objeto que a UI mostra.
            _currentMatch.BluePoints = editada.BluePoints;
            _currentMatch.RedPoints = editada.RedPoints;
            _currentMatch.BlueGamJeom = editada.BlueGamJeom;
            _currentMatch.RedGamJeom = editada.RedGamJeom;
            _currentMatch.BlueLateGamJeomCount = editada.BlueLateGamJeomCount;
            _currentMatch.RedLateGamJeomCount = editada.RedLateGamJeomCount;
            _currentMatch.CurrentTime = editada.CurrentTime;
            _currentMatch.CurrentRound = editada.CurrentRound;
            // The collection expressions build new lists, so later changes to the edited copy's
            // lists do not reach the live match.
            _currentMatch.BlueRoundsWinList = [.. editada.BlueRoundsWinList];
            _currentMatch.RedRoundsWinList = [.. editada.RedRoundsWinList];
            _currentMatch.BlueHits = [.. editada.BlueHits];
            _currentMatch.RedHits = [.. editada.RedHits];
            _currentMatch.SequenciaDeGolpes = [.. editada.SequenciaDeGolpes];
            _currentMatch.AthleteWinner = editada.AthleteWinner;
            _currentMatch.AthleteWinning = editada.AthleteWinning;

            // Materialised once, so the same instances are added to the match, announced, and
            // stamped with the fight id in PersistirLogs.
            var logs = logsDaEdicao.ToList();

            foreach (var log in logs)
            {
                _currentMatch.MatchLogs.Add(log);
                NotificarLog(log);
            }

            // Written as one background batch. Nothing is written when the match has no FightId.
            PersistirLogs(logs);

            _currentMatch.OnPropertyChanged("currentMatch");
            _currentMatch.OnPropertyChanged("BluePoints");
            _currentMatch.OnPropertyChanged("RedPoints");
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
            _currentMatch.OnPropertyChanged(PROPERTY_BLUE_ROUNDS_WIN);
            _currentMatch.OnPropertyChanged(PROPERTY_RED_ROUNDS_WIN);
            _currentMatch.OnPropertyChanged("CurrentTime");
            _currentMatch.OnPropertyChanged(PROPERTY_CURRENT_ROUND_TIME_STRING);
            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);

            // The end of the round is re-checked against the corrected score before the snapshot,
            // so the snapshot is taken after any change VerifyEndRound makes.
            VerifyEndRound();
            SalvarRetrato();
        }

        public void CheckSensor()
        {
            // Only the first serial connection is read. A sensor type that is disabled counts as
            // connected, so a disabled body sensor never blocks IsAlldSensorsConnected.
            var serial = SerialConnection.GetInstance(0);

            _currentMatch.BlueBodySensor = !serial.BodyEnabled || serial.BlueBodyIsConnected;
            _currentMatch.BlueHeadSensor = !serial.HeadEnabled || serial.BlueHeadIsConnected;
            _currentMatch.RedBodySensor = !serial.BodyEnabled || serial.RedBodyIsConnected;
            _currentMatch.RedHeadSensor = !serial.HeadEnabled || serial.RedHeadIsConnected;
        }

        /// <summary>
        /// Reads the flags that CheckSensor stores, so call CheckSensor first to get a fresh
        /// answer.
        /// </summary>
        public bool IsAlldSensorsConnected() 
        {
            return _currentMatch.BlueBodySensor
                && _currentMatch.BlueHeadSensor
                && _currentMatch.RedBodySensor
                && _currentMatch.RedHeadSensor;
        }

        /// <summary>
        /// Clears every vote, so presses counted against the previous match cannot confirm a call
        /// in the new one. The timer, the round markers and _effectiveRounds are kept.
        /// </summary>
        public void SetCurrentMatch(CurrentMatch currentMatch)
        {
            _currentMatch = currentMatch;
            ReiniciarVotacao();
        }

        private void Timer_Tick(object? sender, EventArgs e)
        {
            // Example: with _targetTime at 1:30.000 and the last tick 52 ms ago, 1:29.948 remains.
            var now = DateTime.Now;
            var deltaTime = now - _lastTickTime;
            _lastTickTime = now;

            // The periodic snapshot runs in every state, including paused and rest.
            if (DateTime.UtcNow - _ultimoRetrato >= IntervaloEntreRetratos)
                SalvarRetrato();

            if (_currentMatch.IsRunning)
            {
                _targetTime -= deltaTime;

                // At zero the displayed time is clamped. While the status stays Running this
                // branch runs again on later ticks, so the checks below keep a round from closing
                // twice.
                if (_targetTime.TotalMilliseconds <= 0)
                {
                    _targetTime = TimeSpan.Zero;
                    // Adding the remaining ticks to new DateTime() turns the TimeSpan into the
                    // time-of-day form that CurrentTime uses everywhere.
                    _currentMatch.CurrentTime = new DateTime().AddTicks(_targetTime.Ticks);

                    _currentMatch.OnPropertyChanged(PROPERTY_CURRENT_ROUND_TIME_STRING);

                    // Rounds beyond _effectiveRounds are not closed here.
                    if (_currentMatch.CurrentRound <= _effectiveRounds)
                    {
                        PlayMboong?.Invoke();
                        // ProporResultado increments the counter. A change therefore means
                        // WinnerRound already proposed a result, and the round must not also be
                        // closed and rested.
                        var propostasAntes = _propostasDeResultado;
                        WinnerRound();
                        if (_propostasDeResultado == propostasAntes
                            && !_currentMatch.IsFinished
                            && !AguardandoDecisaoDeVencedor
                            && !RoundJaDecidido)
                        {
                            // EndRound may finish the match, so the status is re-checked before
                            // the rest starts.
                            EndRound();

                            if (_currentMatch.MatchStatus != MatchStatusEnum.Finished)
                                RestTime();
                        }
                    }
                }
                else
                {
                    _currentMatch.CurrentTime = new DateTime().AddTicks(_targetTime.Ticks);
                    _currentMatch.OnPropertyChanged(PROPERTY_CURRENT_ROUND_TIME_STRING);
                }
            }
            else if (_currentMatch.IsRestTime)
            {
                // Rest counts down the same way, from the real gap since the last tick.
                _targetRestTime -= deltaTime;

                if (_targetRestTime.TotalMilliseconds <= 0)
                {
                    _targetRestTime = TimeSpan.Zero;
                    _currentMatch.CurrentTime = new DateTime().AddTicks(_targetRestTime.Ticks);
                    _currentMatch.OnPropertyChanged(PROPERTY_CURRENT_ROUND_TIME_STRING);
                    // When rest runs out the next round is only prepared. Run is still needed to
                    // start it.
                    NextRound();
                }
                else
                {
                    _currentMatch.CurrentTime = new DateTime().AddTicks(_targetRestTime.Ticks);
                    _currentMatch.OnPropertyChanged(PROPERTY_CURRENT_ROUND_TIME_STRING);
                }
            }
            else if (_currentMatch.IsKyeShi)
            {
                // Kye-shi has its own countdown and display field, so the round clock stays frozen
                // meanwhile.
                _targetKyeShiTime -= deltaTime;

                if (_targetKyeShiTime.TotalMilliseconds <= 0)
                {
                    _targetKyeShiTime = TimeSpan.Zero;
                    _currentMatch.CurrentKyeShiTime = new DateTime().AddTicks(_targetKyeShiTime.Ticks);
                    _currentMatch.OnPropertyChanged("CurrentKyeShiTimeString");
                    // Kye-shi expiry pauses the match and stops the timer, and the round clock
                    // stays where it was.
                    _currentMatch.MatchStatus = MatchStatusEnum.Paused;
                    _timer.Stop();
                    _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
                }
                else
                {
                    _currentMatch.CurrentKyeShiTime = new DateTime().AddTicks(_targetKyeShiTime.Ticks);
                    _currentMatch.OnPropertyChanged("CurrentKyeShiTimeString");
                }
            }
        }

        /// <summary>
        /// Keeps only the minutes and seconds of a configured time, as a DateTime on the first day,
        /// so TimeOfDay gives a duration. Example: a value showing 01:30 yields 1:30; hours and
        /// milliseconds are dropped.
        /// </summary>
        private static DateTime GetTime(DateTime dateTime)
        {
            var newDateTime = new DateTime();
            newDateTime = newDateTime.AddMinutes(dateTime.Minute);
            return newDateTime.AddSeconds(dateTime.Second);
        }
        #endregion

        #region Métodos públicos
        /// <summary>
        /// Works only from the ready state set by the constructor, NextRound or a resume. Resuming
        /// a paused round goes through RunOrPause instead.
        /// </summary>
        public void Run()
        {
            if (_currentMatch.IsReady)
            {
                PlayBoong?.Invoke();
                _currentMatch.IsReady = false;
                _currentMatch.MatchStatus = MatchStatusEnum.Running;
                // The countdown starts from whatever CurrentTime shows, so a value set by
                // NextRound or by an edit is respected.
                _targetTime = _currentMatch.CurrentTime.TimeOfDay;
                _lastTickTime = DateTime.Now;
                _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
                _timer.Start();

                AddMatchLog(LogHistoryEnum.RoundStarted);
            }
        }

        public void HardwareTestOn()
        {
            _currentMatch.HardwareTest = true;
            _currentMatch.OnPropertyChanged("HardwareTest");
        }

        public void HardwareTestOff()
        {
            _currentMatch.HardwareTest = false;
            _currentMatch.OnPropertyChanged("HardwareTest");
        }

        /// <summary>
        /// Starts rest at most once per round. It also marks that round's decision as done, so
        /// RoundJaDecidido blocks a repeated close.
        /// </summary>
        public void RestTime()
        {
            if (_roundComDescansoIniciado == _currentMatch.CurrentRound)
                return;

            _roundComDescansoIniciado = _currentMatch.CurrentRound;
            MarcarDecisaoDoRound();

            // The rest length comes from the configuration, taken as minutes and seconds only.
            _currentMatch.CurrentTime = GetTime(_currentMatch.MatchConfiguration.RestTime);
            _targetRestTime = _currentMatch.CurrentTime.TimeOfDay;
            _lastTickTime = DateTime.Now;
            _currentMatch.MatchStatus = MatchStatusEnum.RestTime;
            _currentMatch.OnPropertyChanged(PROPERTY_CURRENT_ROUND_TIME_STRING);
            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
            _timer.Start();

            AddMatchLog(LogHistoryEnum.MatchRestTime);
        }

        /// <summary>
        /// Works only from paused or from a running kye-shi. Calling it during kye-shi restarts the
        /// full configured time.
        /// </summary>
        public void KyeShiTime()
        {
            if (_currentMatch.IsPaused || _currentMatch.IsKyeShi)
            {
                _currentMatch.CurrentKyeShiTime = GetTime(_currentMatch.MatchConfiguration.KyeShiTime);
                _targetKyeShiTime = _currentMatch.CurrentKyeShiTime.TimeOfDay;
                _lastTickTime = DateTime.Now;
                _currentMatch.MatchStatus = MatchStatusEnum.KyeShiTime;
                _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
                _currentMatch.OnPropertyChanged("CurrentKyeShiTimeString");
                _timer.Start();

                AddMatchLog(LogHistoryEnum.RoundKyeShiTime);
            }
        }

        /// <summary>
        /// When paused, this re-runs the round decision, for example after time ran out. During
        /// rest it skips straight to the next round. In any other state it does nothing.
        /// </summary>
        public void Timeout()
        {
            if (_currentMatch.IsPaused)
            {
                WinnerRound();
            }
            else if (_currentMatch.IsRestTime)
            {
                NextRound();
            }
        }

        public void NextRound()
        {
            // Um round de ouro no último round previsto acrescenta mais um round válido à luta.
            if (_currentMatch.CurrentRound == _effectiveRounds && _currentMatch.IsGoldenRound)
                _effectiveRounds++;

            // Golden rounds are kept out of the per-round score history.
            if (!_currentMatch.IsGoldenRound)
                _currentMatch.RegistrarPlacarDoRound();

            // Points are per round and are cleared before the counter advances. Pending votes are
            // dropped as well.
            _currentMatch.ZerarPontos();
            ReiniciarVotacao();

            _currentMatch.IsReady = true;
            // A pending winner decision belongs to the round that just ended.
            _decisaoDeVencedorPendente = false;
            _currentMatch.CurrentRound++;
            // The next round's time is read after CurrentRound has advanced.
            _currentMatch.CurrentTime = GetTime(ObterTempoDoProximoRound());
            _targetTime = _currentMatch.CurrentTime.TimeOfDay;
            _currentMatch.MatchStatus = MatchStatusEnum.ReadyToStart;
            // The round then waits in ReadyToStart until Run.
            _timer.Stop();

            _currentMatch.OnPropertyChanged(PROPERTY_CURRENT_ROUND_TIME_STRING);
            _currentMatch.OnPropertyChanged("CurrentRound");
            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
        }

        /// <summary>Tempo configurado para o próximo round.</summary>
        private DateTime ObterTempoDoProximoRound()
        {
            if (!_currentMatch.IsGoldenRound)
                return _currentMatch.MatchConfiguration.RoundTime;

            var goldenRoundTime = _currentMatch.MatchConfiguration.GoldenRoundTime;

            // A golden round time of 0:00 would end the round on the first tick, so the normal
            // round time is used instead.
            if (GetTime(goldenRoundTime).TimeOfDay != TimeSpan.Zero)
                return goldenRoundTime;

            // Tempo zerado: mantém o tempo normal de round.
            return _currentMatch.MatchConfiguration.RoundTime;
        }

        public void RunOrPause()
        {
            // Pause and resume are locked while the operator corrects a round.
            // ConcluirCorrecaoDoRound decides how the match continues. The rest is not paused
            // either: it is not round time, and Timeout skips it.
            if (_roundEmCorrecao)
                return;

            // When the match is not started, finished, awaiting confirmation or resting, nothing
            // changes, but Status is still announced below.
            if (!_currentMatch.IsNotInitialized
                && !_currentMatch.IsFinished
                && !_currentMatch.IsAguardandoConfirmacao
                && !_currentMatch.IsRestTime)
            {
                if (_currentMatch.IsPaused)
                {
                    _currentMatch.MatchStatus = MatchStatusEnum.Running;
                    // Resume reloads the target from CurrentTime and resets the tick clock, so the
                    // length of the pause is not subtracted.
                    _targetTime = _currentMatch.CurrentTime.TimeOfDay;
                    _lastTickTime = DateTime.Now;
                    _timer.Start();
                    AddMatchLog(LogHistoryEnum.RoundRunning);
                }
                else
                {
                    _currentMatch.MatchStatus = MatchStatusEnum.Paused;
                    _timer.Stop();
                    AddMatchLog(LogHistoryEnum.RoundPaused);
                }
            }

            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
        }

        /// <summary>
        /// Marca do protetor de cabeça azul.<br/>
        /// O limitador de repetição ignora eco curto do mesmo sensor.
        /// </summary>
        public void AddBlueHeadPoint(bool hardware = true)
        {
            // Impacts repeated inside the 250 ms interval stop here. This covers the sensor path
            // and the judge path alike, since DevicePressHead also calls this method.
            if (!_impactoCabecaAzul.Aceitar(Agora))
                return;

            // Recorded before the point, and even when the round is not running, so the technical
            // validator can pair it with judge kick votes. Any technical points it awards are
            // added before this hit's own point.
            RegistrarImpactoTecnico(AthleteWinnerEnum.Blue, HitEnum.Head);

            // Returns false when the round is not running. The log below is still written, but no
            // sound plays and no hit is recorded.
            var acertou = AddBluePoint(GlobalRules.GetInstance().HeadPoints);

            if (acertou)
                PlayHitHead?.Invoke();

            // The flag only chooses the log type; both the sensor path and the judge path pass
            // true.
            var log = hardware ? LogHistoryEnum.Hardware : LogHistoryEnum.AddScoreboard;
            AddMatchLog(log, HitEnum.Head, null, AthleteWinnerEnum.Blue);

            if (acertou)
                _currentMatch.RegistrarGolpe(AthleteWinnerEnum.Blue, HitEnum.Head);

            VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
        }

        /// <summary>Marca técnica azul na cabeça (chute). Concedida pelos juízes ou pela leitura técnica.</summary>
        public void AddBlueHeadTechPoint(bool judge = true)
        {
            // Technical points go through the same running check, and the log is written either
            // way.
            var acertou = AddBluePoint(GlobalRules.GetInstance().HeadTechPoints);

            var log = judge ? LogHistoryEnum.Joystick : LogHistoryEnum.AddScoreboard;
            AddMatchLog(log, HitEnum.HeadTech, null, AthleteWinnerEnum.Blue);

            if (acertou)
                _currentMatch.RegistrarGolpe(AthleteWinnerEnum.Blue, HitEnum.HeadTech);

            VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
        }

        /// <summary>
        /// Marca do tronco azul.<br/>
        /// Ver <see cref="AddBlueHeadPoint"/>: mesma regra de repetição, aplicada
        /// aos sensores de tronco.
        /// </summary>
        public void AddBlueBodyPoint(bool hardware = true)
        {
            if (!_impactoTroncoAzul.Aceitar(Agora))
                return;

            RegistrarImpactoTecnico(AthleteWinnerEnum.Blue, HitEnum.Body);

            var acertou = AddBluePoint(GlobalRules.GetInstance().BodyPoints);

            if (acertou)
                PlayHitBody?.Invoke();

            var log = hardware ? LogHistoryEnum.Hardware : LogHistoryEnum.AddScoreboard;
            AddMatchLog(log, HitEnum.Body, null, AthleteWinnerEnum.Blue);

            if (acertou)
                _currentMatch.RegistrarGolpe(AthleteWinnerEnum.Blue, HitEnum.Body);

            VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
        }

        /// <summary>Golpe de punho azul abaixo do nível do tronco: registra o golpe sem pontuar.</summary>
        public void AddBlueHit()
        {
            // A hit below the scoring level counts only while running and adds no points.
            if (!_currentMatch.IsRunning) return;

            _currentMatch.RegistrarGolpe(AthleteWinnerEnum.Blue, HitEnum.Hit);
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
            // Logged as a joystick entry on the blue body device.
            AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Hit, DeviceEnum.BlueBody, AthleteWinnerEnum.Blue);
            VerifyEndRound();
        }

        /// <summary>Marca técnica azul no tronco (chute). Concedida pelos juízes ou pela leitura técnica.</summary>
        public void AddBlueBodyTechPoint(bool judge = true)
        {
            var acertou = AddBluePoint(GlobalRules.GetInstance().BodyTechPoints);

            var log = judge ? LogHistoryEnum.Joystick : LogHistoryEnum.AddScoreboard;
            AddMatchLog(log, HitEnum.BodyTech, null, AthleteWinnerEnum.Blue);

            if (acertou)
                _currentMatch.RegistrarGolpe(AthleteWinnerEnum.Blue, HitEnum.BodyTech);

            VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
        }

        /// <summary>Soco azul validado por maioria de juízes.</summary>
        public void AddBluePunchPoint(bool judge = true)
        {
            var acertou = AddBluePoint(GlobalRules.GetInstance().PunchPoints);

            if (acertou)
                PlayHitBody?.Invoke();

            var log = judge ? LogHistoryEnum.Joystick : LogHistoryEnum.AddScoreboard;
            AddMatchLog(log, HitEnum.Punch, null, AthleteWinnerEnum.Blue);

            if (acertou)
                _currentMatch.RegistrarGolpe(AthleteWinnerEnum.Blue, HitEnum.Punch);

            VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
        }

        public void RemoveBlueHeadPoint()
        {
            // Removal has no running check and works in any state. The hit record goes first, then
            // the points, which are floored at zero.
            _currentMatch.RemoverGolpe(AthleteWinnerEnum.Blue, HitEnum.Head);
            RemoveBluePoint(GlobalRules.GetInstance().HeadPoints);
            AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.Head, null, AthleteWinnerEnum.Blue);
            VerifyEndRound();
        }

        public void RemoveBlueHeadTechPoint()
        {
            _currentMatch.RemoverGolpe(AthleteWinnerEnum.Blue, HitEnum.HeadTech);
            RemoveBluePoint(GlobalRules.GetInstance().HeadTechPoints);
            AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.HeadTech, null, AthleteWinnerEnum.Blue);
            VerifyEndRound();
        }

        public void RemoveBlueBodyPoint()
        {
            _currentMatch.RemoverGolpe(AthleteWinnerEnum.Blue, HitEnum.Body);
            RemoveBluePoint(GlobalRules.GetInstance().BodyPoints);
            AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.Body, null, AthleteWinnerEnum.Blue);
            VerifyEndRound();
        }

        public void RemoveBlueBodyTechPoint()
        {
            _currentMatch.RemoverGolpe(AthleteWinnerEnum.Blue, HitEnum.BodyTech);
            RemoveBluePoint(GlobalRules.GetInstance().BodyTechPoints);
            AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.BodyTech, null, AthleteWinnerEnum.Blue);
            VerifyEndRound();
        }

        public void RemoveBluePunchPoint()
        {
            _currentMatch.RemoverGolpe(AthleteWinnerEnum.Blue, HitEnum.Punch);
            RemoveBluePoint(GlobalRules.GetInstance().PunchPoints);
            AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.Punch, null, AthleteWinnerEnum.Blue);
            VerifyEndRound();
        }

        /// <summary>
        /// Marca do protetor de cabeça vermelho.<br/>
        /// Ver <see cref="AddBlueHeadPoint"/>: mesma regra de repetição, aplicada
        /// aos sensores de cabeça.
        /// </summary>
        public void AddRedHeadPoint(bool hardware = true)
        {
            if (!_impactoCabecaVermelha.Aceitar(Agora))
                return;

            RegistrarImpactoTecnico(AthleteWinnerEnum.Red, HitEnum.Head);

            var acertou = AddRedPoint(GlobalRules.GetInstance().HeadPoints);

            if (acertou)
                PlayHitHead?.Invoke();

            var log = hardware ? LogHistoryEnum.Hardware : LogHistoryEnum.AddScoreboard;
            AddMatchLog(log, HitEnum.Head, null, AthleteWinnerEnum.Red);

            if (acertou)
                _currentMatch.RegistrarGolpe(AthleteWinnerEnum.Red, HitEnum.Head);

            VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
        }

        /// <summary>Marca técnica vermelha na cabeça (chute). Concedida pelos juízes ou pela leitura técnica.</summary>
        public void AddRedHeadTechPoint(bool judge = true)
        {
            var acertou = AddRedPoint(GlobalRules.GetInstance().HeadTechPoints);

            var log = judge ? LogHistoryEnum.Joystick : LogHistoryEnum.AddScoreboard;
            AddMatchLog(log, HitEnum.HeadTech, null, AthleteWinnerEnum.Red);

            if (acertou)
                _currentMatch.RegistrarGolpe(AthleteWinnerEnum.Red, HitEnum.HeadTech);

            VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
        }

        /// <summary>
        /// Marca do tronco vermelho.<br/>
        /// Ver <see cref="AddBlueHeadPoint"/>: mesma regra de repetição, aplicada
        /// aos sensores de tronco.
        /// </summary>
        public void AddRedBodyPoint(bool hardware = true)
        {
            if (!_impactoTroncoVermelho.Aceitar(Agora))
                return;

            RegistrarImpactoTecnico(AthleteWinnerEnum.Red, HitEnum.Body);

            var acertou = AddRedPoint(GlobalRules.GetInstance().BodyPoints);

            if (acertou)
                PlayHitBody?.Invoke();

            var log = hardware ? LogHistoryEnum.Hardware : LogHistoryEnum.AddScoreboard;
            AddMatchLog(log, HitEnum.Body, null, AthleteWinnerEnum.Red);

            if (acertou)
                _currentMatch.RegistrarGolpe(AthleteWinnerEnum.Red, HitEnum.Body);

            VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
        }

        public void AddRedHit()
        {
            if (!_currentMatch.IsRunning) return;

            _currentMatch.RegistrarGolpe(AthleteWinnerEnum.Red, HitEnum.Hit);
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
            AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Hit, DeviceEnum.RedBody, AthleteWinnerEnum.Red);
            VerifyEndRound();
        }

        /// <summary>Marca técnica vermelha no tronco (chute). Concedida pelos juízes ou pela leitura técnica.</summary>
        public void AddRedBodyTechPoint(bool judge = true)
        {
            var acertou = AddRedPoint(GlobalRules.GetInstance().BodyTechPoints);

            var log = judge ? LogHistoryEnum.Joystick : LogHistoryEnum.AddScoreboard;
            AddMatchLog(log, HitEnum.BodyTech, null, AthleteWinnerEnum.Red);

            if (acertou)
                _currentMatch.RegistrarGolpe(AthleteWinnerEnum.Red, HitEnum.BodyTech);

            VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
        }

        /// <summary>Soco vermelho validado por maioria de juízes</summary>
        public void AddRedPunchPoint(bool judge = true)
        {
            var acertou = AddRedPoint(GlobalRules.GetInstance().PunchPoints);

            if (acertou)
                PlayHitBody?.Invoke();

            var log = judge ? LogHistoryEnum.Joystick : LogHistoryEnum.AddScoreboard;
            AddMatchLog(log, HitEnum.Punch, null, AthleteWinnerEnum.Red);

            if (acertou)
                _currentMatch.RegistrarGolpe(AthleteWinnerEnum.Red, HitEnum.Punch);

            VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
        }

        public void RemoveRedHeadPoint()
        {
            _currentMatch.RemoverGolpe(AthleteWinnerEnum.Red, HitEnum.Head);
            RemoveRedPoint(GlobalRules.GetInstance().HeadPoints);
            AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.Head, null, AthleteWinnerEnum.Red);
            VerifyEndRound();
        }

        public void RemoveRedHeadTechPoint()
        {
            _currentMatch.RemoverGolpe(AthleteWinnerEnum.Red, HitEnum.HeadTech);
            RemoveRedPoint(GlobalRules.GetInstance().HeadTechPoints);
            AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.HeadTech, null, AthleteWinnerEnum.Red);
            VerifyEndRound();
        }

        public void RemoveRedBodyPoint()
        {
            _currentMatch.RemoverGolpe(AthleteWinnerEnum.Red, HitEnum.Body);
            RemoveRedPoint(GlobalRules.GetInstance().BodyPoints);
            AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.Body, null, AthleteWinnerEnum.Red);
            VerifyEndRound();
        }

        public void RemoveRedBodyTechPoint()
        {
            _currentMatch.RemoverGolpe(AthleteWinnerEnum.Red, HitEnum.BodyTech);
            RemoveRedPoint(GlobalRules.GetInstance().BodyTechPoints);
            AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.BodyTech, null, AthleteWinnerEnum.Red);
            VerifyEndRound();
        }

        public void RemoveRedPunchPoint()
        {
            _currentMatch.RemoverGolpe(AthleteWinnerEnum.Red, HitEnum.Punch);
            RemoveRedPoint(GlobalRules.GetInstance().PunchPoints);
            AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.Punch, null, AthleteWinnerEnum.Red);
            VerifyEndRound();
        }

        /// <summary>Soma os pontos à marca azul; devolve <c>false</c> quando a luta não está em andamento.</summary>
        private bool AddBluePoint(int point)
        {
            if (!_currentMatch.IsRunning)
                return false;

            _currentMatch.BluePoints += point;
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
            return true;
        }

        private void RemoveBluePoint(int point)
        {
            // Floored at zero. Example: 2 points minus a 3-point value leaves 0, not -1.
            _currentMatch.BluePoints -= point;

            if (_currentMatch.BluePoints < 0) _currentMatch.BluePoints = 0;

            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
            VerifyEndRound();
        }

        /// <summary>Soma os pontos à marca vermelha; devolve <c>false</c> quando a luta não está em andamento.</summary>
        private bool AddRedPoint(int point)
        {
            if (!_currentMatch.IsRunning)
                return false;

            _currentMatch.RedPoints += point;
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
            return true;
        }

        private void RemoveRedPoint(int point)
        {
            _currentMatch.RedPoints -= point;

            if (_currentMatch.RedPoints < 0) _currentMatch.RedPoints = 0;

            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
            VerifyEndRound();
        }

        /// <summary>Verifica se o round atual está nos segundos finais configurados.</summary>
        private bool IsLateRound()
        {
            var lateSeconds = _currentMatch.MatchConfiguration.GamJeomLateSeconds;
            // A zero or negative setting turns the late window off.
            if (lateSeconds <= 0) return false; // recurso desativado
            // Remaining seconds are read from the displayed clock. Example: with
            // GamJeomLateSeconds at 10, 0:08 gives 8 and counts as late, but 0:11 does not.
            var remaining = _currentMatch.CurrentTime.Minute * 60 + _currentMatch.CurrentTime.Second;
            return remaining <= lateSeconds;
        }

        /// <summary>
        /// Penalidade azul de 1 ou 2 pontos. O excedente, explícito ou pelos segundos finais do
        /// round (se configurado), vai direto aos pontos do vermelho e fica marcado como tardio.
        /// </summary>
        public void AddBlueGamJeom(int? pontos = null)
        {
            // Only null, 1 or 2 are accepted. Null means a normal penalty that may still turn
            // late.
            if (pontos is < 1 or > 2)
                throw new ArgumentOutOfRangeException(nameof(pontos), "Valor de penalidade deve ser 1 ou 2.");

            PlayDeduction?.Invoke();
            // The penalty counter always grows by one, and any extra point goes straight to the
            // opponent.
            _currentMatch.BlueGamJeom++;

            // Example: pontos 2 gives red 1 extra point and marks the penalty as late. Pontos 1
            // gives 0 extra and skips the late check entirely.
            var pontosExtras = pontos.GetValueOrDefault(1) - 1;

            if (pontosExtras > 0)
            {
                _currentMatch.RedPoints += pontosExtras;
                _currentMatch.BlueLateGamJeomCount++;
            }
            else if (!pontos.HasValue && IsLateRound())
            {
                // With GamJeomLatePoints 2 the opponent gets 1 extra point. With a value of 1 or
                // less there is no extra, and the late counter, which counts the penalties that
                // gave one, does not grow.
                var extra = _currentMatch.MatchConfiguration.GamJeomLatePoints - 1;
                if (extra > 0)
                {
                    _currentMatch.RedPoints += extra;
                    _currentMatch.BlueLateGamJeomCount++;
                }
            }

            _currentMatch.OnPropertyChanged("BlueGamJeom");
            // Red's total is announced again because the extras land on red.
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
            AddMatchLog(LogHistoryEnum.AddScoreboard, HitEnum.GamJeom, null, AthleteWinnerEnum.Blue);
            VerifyEndRound();
        }

        /// <summary>
        /// Remove uma penalidade azul e, havendo penalidade tardia registrada, subtrai do vermelho
        /// o excedente que ela havia somado.
        /// </summary>
        public void RemoveBlueGamJeom()
        {
            // With no penalty recorded, the call still logs a removal and re-checks the round.
            if (_currentMatch.BlueGamJeom > 0)
            {
                _currentMatch.BlueGamJeom--;

                // The late extra is subtracted using the current GamJeomLatePoints even when the
                // penalty was an explicit 2, and at least the explicit 2's one point. The
                // opponent's points never go below zero.
                if (_currentMatch.BlueLateGamJeomCount > 0)
                {
                    var extra = Math.Max(1, _currentMatch.MatchConfiguration.GamJeomLatePoints - 1);
                    _currentMatch.RedPoints = Math.Max(0, _currentMatch.RedPoints - extra);
                    _currentMatch.BlueLateGamJeomCount--;
                }
            }

            _currentMatch.OnPropertyChanged("BlueGamJeom");
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
            AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.GamJeom, null, AthleteWinnerEnum.Blue);
            VerifyEndRound();
        }

        /// <summary>
        /// Mirrors AddBlueGamJeom with the sides swapped: the extras go to blue, and the late count
        /// is red's.
        /// </summary>
        public void AddRedGamJeom(int? pontos = null)
        {
            if (pontos is < 1 or > 2)
                throw new ArgumentOutOfRangeException(nameof(pontos), "Valor de penalidade deve ser 1 ou 2.");

            PlayDeduction?.Invoke();
            _currentMatch.RedGamJeom++;

            var pontosExtras = pontos.GetValueOrDefault(1) - 1;

            if (pontosExtras > 0)
            {
                _currentMatch.BluePoints += pontosExtras;
                _currentMatch.RedLateGamJeomCount++;
            }
            else if (!pontos.HasValue && IsLateRound())
            {
                var extra = _currentMatch.MatchConfiguration.GamJeomLatePoints - 1;
                if (extra > 0)
                {
                    _currentMatch.BluePoints += extra;
                    _currentMatch.RedLateGamJeomCount++;
                }
            }

            _currentMatch.OnPropertyChanged("RedGamJeom");
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
            AddMatchLog(LogHistoryEnum.AddScoreboard, HitEnum.GamJeom, null, AthleteWinnerEnum.Red);
            VerifyEndRound();
        }

        /// <summary>
        /// Mirrors RemoveBlueGamJeom: the late extra is taken back from blue and floored at zero.
        /// </summary>
        public void RemoveRedGamJeom()
        {
            if (_currentMatch.RedGamJeom > 0)
            {
                _currentMatch.RedGamJeom--;

                if (_currentMatch.RedLateGamJeomCount > 0)
                {
                    var extra = Math.Max(1, _currentMatch.MatchConfiguration.GamJeomLatePoints - 1);
                    _currentMatch.BluePoints = Math.Max(0, _currentMatch.BluePoints - extra);
                    _currentMatch.RedLateGamJeomCount--;
                }
            }

            _currentMatch.OnPropertyChanged("RedGamJeom");
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
            AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.GamJeom, null, AthleteWinnerEnum.Red);
            VerifyEndRound();
        }

        #region Replay por cota
        /// <summary>Pede os vídeos de um lado; <c>false</c> quando não dá (cota esgotada, ordem errada ou o placar).</summary>
        public bool IniciarReplay(AthleteWinnerEnum lado)
        {
            // Refused on a scoreboard copy, while another replay is open, or when ReplayDeVideo
            // says this side may not ask now.
            if (_isScoreboard
                || ReplayEmAndamento.HasValue
                || !ReplayDeVideo.PodeSolicitar(_currentMatch, lado))
                return false;

            // A running round is paused through RunOrPause, so the pause is logged. During a round
            // correction RunOrPause does nothing.
            if (_currentMatch.IsRunning)
                RunOrPause();

            // Set before the log and the event, so listeners already see the open replay.
            ReplayEmAndamento = lado;
            AddMatchLog(LogHistoryEnum.ReplaySolicitado, athlete: lado);
            _currentMatch.OnPropertyChanged("CotaDeVideo");
            ReplayAlterado?.Invoke(new SituacaoDoReplay(lado, EtapaDoReplayEnum.EmAnalise));
            return true;
        }

        /// <summary>Encerra o replay em andamento com o veredicto (<c>null</c> = deu errado, sem valer pelo round).</summary>
        public void ConcluirReplay(ResultadoDoReplayEnum? resultado)
        {
            if (ReplayEmAndamento is not { } lado)
                return;

            ReplayEmAndamento = null;

            // The new quota comes from the current one and the verdict. A null verdict is logged
            // as cancelled.
            var cota = ReplayDeVideo.CotaApos(ReplayDeVideo.Cota(_currentMatch, lado), resultado);
            if (lado == AthleteWinnerEnum.Blue)
                _currentMatch.CotaDeVideoAzul = cota;
            else
                _currentMatch.CotaDeVideoVermelho = cota;

            var log = resultado switch
            {
                ResultadoDoReplayEnum.Rejeitado => LogHistoryEnum.ReplayRejeitado,
                ResultadoDoReplayEnum.Aceito => LogHistoryEnum.ReplayAceito,
                _ => LogHistoryEnum.ReplayCancelado
            };
            AddMatchLog(log, athlete: lado);
            _currentMatch.OnPropertyChanged("CotaDeVideo");
            ReplayAlterado?.Invoke(new SituacaoDoReplay(lado, ReplayDeVideo.EtapaApos(resultado)));
        }
        #endregion

        /// <summary>
        /// Encerramento manual da luta: propõe um resultado sem vencedor apurado, com o motivo
        /// <see cref="MotivoVitoriaEnum.NaoInformado"/>, para o operador decidir.
        /// </summary>
        public void EncerrarManualmente()
        {
            // No proposal is made before the match starts. ProporResultado applies its own guards
            // on top of this one.
            if (_currentMatch.IsNotInitialized) return;
            ProporResultado(AthleteWinnerEnum.None, MotivoVitoriaEnum.NaoInformado, null);
        }

        /// <summary>
        /// Registra um resultado proposto e pede a decisão do operador, que pode confirmá-lo
        /// ou desfazê-lo.
        /// </summary>
        protected void ProporResultado(
            AthleteWinnerEnum vencedor,
            MotivoVitoriaEnum motivo,
            RoundDecidido? round)
        {
            // Only one proposal is open at a time, never on a scoreboard and never after the match
            // has finished.
            if (_isScoreboard || ResultadoProposto is not null || _currentMatch.IsFinished)
                return;

            // The clock stops while the operator decides.
            _timer.Stop();
            _propostasDeResultado++;
            ResultadoProposto = new PropostaDeResultado(vencedor, motivo, round);
            _currentMatch.MatchStatus = MatchStatusEnum.AguardandoConfirmacao;
            AddMatchLog(LogHistoryEnum.ResultadoProposto, athlete: AtletaOuNulo(vencedor), motivo: motivo);
            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
            // The operator is asked right away. If there is no delegate, or it returns null, the
            // proposal stays open in AguardandoConfirmacao until ReabrirDecisaoFinal runs again.
            ReabrirDecisaoFinal();
        }

        /// <summary>
        /// Reabre a confirmação de uma proposta já existente quando o operador fechou a janela da
        /// decisão final sem decidir.
        /// </summary>
        public void ReabrirDecisaoFinal()
        {
            if (ResultadoProposto is not { } proposta || SolicitarDecisaoFinal is not { } solicitar)
                return;

            var decisao = solicitar(proposta);

            if (decisao is null)
                return;

            if (decisao.Confirmada)
                ConfirmarResultado(decisao.Vencedor, decisao.Motivo);
            else
                DesfazerResultadoProposto();
        }

        /// <summary>
        /// Confirma o resultado proposto. O motivo pode excepcionalmente contrariar o pontuador, mas o
        /// vencedor da decisão deve ser azul ou vermelho.
        /// </summary>
        public void ConfirmarResultado(AthleteWinnerEnum vencedor, MotivoVitoriaEnum motivo)
        {
            var proposta = ResultadoProposto
                ?? throw new InvalidOperationException("Não há resultado proposto para confirmar.");

            // A manual close proposes None, so the operator has to pick a side here.
            if (vencedor is not (AthleteWinnerEnum.Blue or AthleteWinnerEnum.Red))
                throw new ArgumentException("O vencedor da luta deve ser azul ou vermelho.", nameof(vencedor));

            // CodigoDeDecisao checks this reason against the chosen and the proposed winners. The
            // exception leaves the proposal open.
            if (!CodigoDeDecisao.Permitida(motivo, vencedor, proposta.Vencedor))
                throw new ArgumentException(
                    "O motivo depende do placar e não corresponde ao vencedor apurado.",
                    nameof(motivo));

            // Cleared before the logs, so the snapshot taken by AddMatchLog no longer treats the
            // round mark as pending.
            ResultadoProposto = null;

            // The round winner is logged before the match winner.
            if (proposta.Round is { } round)
                AddMatchLog(
                    LogHistoryEnum.RoundWinner,
                    motivo: round.Motivo,
                    athlete: round.Vencedor);

            AddMatchLog(LogHistoryEnum.MatchWinner, motivo: motivo, athlete: vencedor);

            // Finishing first means RegistrarResultado reads the final status and totals.
            FinalizarLuta(vencedor);
            RegistrarResultado(vencedor, motivo);
        }

        /// <summary>Descarta a última proposta ainda aberta, removendo também o round que ela marcou.</summary>
        public void DesfazerResultadoProposto()
        {
            if (ResultadoProposto is not { } proposta)
                return;

            ResultadoProposto = null;

            if (proposta.Round is { } round)
            {
                // Only the first occurrence of the round number is removed from the winner's list.
                var marcasDoLado = round.Vencedor == AthleteWinnerEnum.Blue
                    ? _currentMatch.BlueRoundsWinList
                    : _currentMatch.RedRoundsWinList;
                marcasDoLado.Remove(round.Numero);
            }

            // Zeroing the markers lets WinnerRound ask for and evaluate this round again.
            _roundComDecisaoAvaliada = 0;
            _roundComDecisaoSolicitada = 0;
            _decisaoDeVencedorPendente = false;
            // The match returns to Paused, from which RunOrPause or Timeout can continue it.
            _currentMatch.MatchStatus = MatchStatusEnum.Paused;
            AddMatchLog(LogHistoryEnum.ResultadoDesfeito, motivo: proposta.Motivo, athlete: AtletaOuNulo(proposta.Vencedor));
            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
            _currentMatch.OnPropertyChanged(PROPERTY_BLUE_ROUNDS_WIN);
            _currentMatch.OnPropertyChanged(PROPERTY_RED_ROUNDS_WIN);
        }

        private static AthleteWinnerEnum? AtletaOuNulo(AthleteWinnerEnum atleta) =>
            EhAtleta(atleta) ? atleta : null;

        /// <summary>
        /// Stops the clock and sets the winner and Finished. The EndMatch log's snapshot call then
        /// deletes the saved snapshot, because the match is finished.
        /// </summary>
        private void FinalizarLuta(AthleteWinnerEnum vencedor)
        {
            _timer.Stop();

            _currentMatch.AthleteWinner = vencedor;
            _currentMatch.MatchStatus = MatchStatusEnum.Finished;

            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
            _currentMatch.OnPropertyChanged("IsFinished");
            _currentMatch.OnPropertyChanged("AthleteWinner");
            _currentMatch.OnPropertyChanged(PROPERTY_BLUE_ROUNDS_WIN);
            _currentMatch.OnPropertyChanged(PROPERTY_RED_ROUNDS_WIN);

            AddMatchLog(LogHistoryEnum.EndMatch);

            // Raised last, after the status and the logs are in place.
            OnMatchFinished?.Invoke(_currentMatch);
        }

        /// <summary>
        /// Static, so one handler serves every instance.
        /// </summary>
        public static Action<CurrentMatch>? OnMatchFinished { get; set; }

        /// <summary>Grava o resultado confirmado da luta.</summary>
        public static Func<ResultadoDaLuta, Task>? GravarResultado { get; set; } = GravarResultadoNoBancoAsync;

        /// <summary>Avisa, fora do dispatcher, que a gravação dos logs ou do resultado falhou.</summary>
        public static event Action<Exception>? FalhaAoGravar;

        /// <summary>
        /// Built only for a match with a FightId. Totals and round counts are read now, on the
        /// dispatcher thread, before the background write.
        /// </summary>
        private void RegistrarResultado(AthleteWinnerEnum vencedor, MotivoVitoriaEnum motivo)
        {
            if (!_currentMatch.FightId.HasValue) return;

            var resultado = new ResultadoDaLuta
            {
                FightId = _currentMatch.FightId.Value,
                Vencedor = vencedor,
                Motivo = motivo,
                CodigoDecisao = CodigoDeDecisao.De(motivo),
                RoundFinal = _currentMatch.CurrentRound,
                PontosAzul = _currentMatch.TotalBluePoints,
                PontosVermelho = _currentMatch.TotalRedPoints,
                GamJeomAzul = _currentMatch.BlueGamJeom,
                GamJeomVermelho = _currentMatch.RedGamJeom,
                RoundsAzul = _currentMatch.BlueRoundsWin,
                RoundsVermelho = _currentMatch.RedRoundsWin,
                ConfirmadoEm = DateTime.UtcNow
            };

            // Assíncrono para não travar a UI.
            var gravar = GravarResultado;

            // This is fire-and-forget on the thread pool. A write error, or no writer, is reported
            // through FalhaAoGravar.
            _ = Task.Run(async () =>
            {
                try
                {
                    // The writer captured above is used, so a later reassignment of
                    // GravarResultado does not affect this write.
                    await gravar!(resultado);
                }
                catch (Exception erro)
                {
                    FalhaAoGravar?.Invoke(erro);
                }
            });
        }

        /// <summary>
        /// Uses a new context for each write and disposes it after SaveChangesAsync, so background
        /// writes share no context.
        /// </summary>
        private static async Task GravarResultadoNoBancoAsync(ResultadoDaLuta resultado)
        {
            using var db = new BaseContext();
            db.ResultadosDasLutas.Add(resultado);
            await db.SaveChangesAsync();
        }

        /// <summary><paramref name="notify"/>: notificação de propriedade (padrão true).<br/>Use quando atualizar vários placares em lote.</summary>
        public void AddBlueRound1(bool notify = true)
        {
            // List.Add does not check for duplicates, so two calls leave round 1 twice in blue's
            // list, while Remove drops only one entry from red's.
            _currentMatch.BlueRoundsWinList.Add(1);
            _currentMatch.RedRoundsWinList.Remove(1);
            if (notify)
            {
                _currentMatch.OnPropertyChanged(PROPERTY_BLUE_ROUNDS_WIN);
                _currentMatch.OnPropertyChanged(PROPERTY_RED_ROUNDS_WIN);
            }
        }

        public void AddBlueRound2(bool notify = true)
        {
            _currentMatch.BlueRoundsWinList.Add(2);
            _currentMatch.RedRoundsWinList.Remove(2);
            if (notify)
            {
                _currentMatch.OnPropertyChanged(PROPERTY_BLUE_ROUNDS_WIN);
                _currentMatch.OnPropertyChanged(PROPERTY_RED_ROUNDS_WIN);
            }
        }

        public void AddRedRound1(bool notify = true)
        {
            _currentMatch.RedRoundsWinList.Add(1);
            _currentMatch.BlueRoundsWinList.Remove(1);
            if (notify)
            {
                _currentMatch.OnPropertyChanged(PROPERTY_BLUE_ROUNDS_WIN);
                _currentMatch.OnPropertyChanged(PROPERTY_RED_ROUNDS_WIN);
            }
        }

        public void AddRedRound2(bool notify = true)
        {
            _currentMatch.RedRoundsWinList.Add(2);
            _currentMatch.BlueRoundsWinList.Remove(2);
            if (notify)
            {
                _currentMatch.OnPropertyChanged(PROPERTY_BLUE_ROUNDS_WIN);
                _currentMatch.OnPropertyChanged(PROPERTY_RED_ROUNDS_WIN);
            }
        }

        /// <summary><para><paramref name="notify"/>: notificação de propriedade (padrão true).<br/>Use quando atualizar vários valores de uma só vez.</para></summary>
        public void SetCurrentRound(int round, bool notify = true)
        {
            // Marks for this round and every later one are dropped. Example: round 2 removes marks
            // 2 and 3 and keeps 1.
            _currentMatch.CurrentRound = round;
            _currentMatch.RedRoundsWinList.RemoveAll(x => x >= round);
            _currentMatch.BlueRoundsWinList.RemoveAll(x => x >= round);
            if (notify)
            {
                _currentMatch.OnPropertyChanged("CurrentRound");
                _currentMatch.OnPropertyChanged(PROPERTY_BLUE_ROUNDS_WIN);
                _currentMatch.OnPropertyChanged(PROPERTY_RED_ROUNDS_WIN);
            }
        }

        /// <summary>
        /// Pede a decisão do round e devolve quem venceu, <c>null</c> enquanto ela não chega. A chamada
        /// roda na thread da UI, que acabou de parar o timer.
        /// </summary>
        protected AthleteWinnerEnum? SolicitarVencedorRound(DecisaoDeDesempate decisao)
        {
            // O round é pedido uma vez; sem resposta, a decisão segue manual.
            if (_roundComDecisaoSolicitada == _currentMatch.CurrentRound)
                return null;

            // Marked before asking, so a null answer is not asked again this round.
            // ConcluirCorrecaoDoRound and DesfazerResultadoProposto reset the marker.
            _roundComDecisaoSolicitada = _currentMatch.CurrentRound;
            MarcarDecisaoDoRound();

            // With no decision delegate the round waits for a manual decision.
            if (RequestRoundWinner is null)
            {
                _decisaoDeVencedorPendente = true;
                return null;
            }

            // Paused and stopped before the synchronous call, so the clock does not run while the
            // delegate waits for an answer.
            _timer.Stop();
            _currentMatch.MatchStatus = MatchStatusEnum.Paused;
            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);

            var resposta = RequestRoundWinner(decisao);

            // O árbitro pediu correção do round: o delegado abre o ajuste do placar.
            if (resposta is { SolicitouCorrecao: true } && SolicitarCorrecaoDoRound is { } solicitarCorrecao)
            {
                IniciarCorrecaoDoRound(solicitarCorrecao);
                return null;
            }

            // A null answer means no decision yet.
            var vencedor = resposta?.Vencedor;

            // Sem vencedor: o fechamento é retomado assim que a decisão chegar.
            if (vencedor is null or AthleteWinnerEnum.None)
                _decisaoDeVencedorPendente = true;

            return vencedor;
        }

        /// <summary>
        /// O operador mandou corrigir o vencedor de round que acabou de fechar: o delegado abre a tela de
        /// ajuste e a luta pausada espera o resultado (<see cref="ConcluirCorrecaoDoRound"/>).
        /// </summary>
        private void IniciarCorrecaoDoRound(Action solicitarCorrecao)
        {
            // Marking the decision as pending keeps the tick from closing the round during the
            // correction, and RunOrPause is locked as well.
            _roundEmCorrecao = true;
            _decisaoDeVencedorPendente = true;
            AddMatchLog(LogHistoryEnum.RoundEmCorrecao);
            // Called last, after the flags and the log are in place.
            solicitarCorrecao();
        }

        /// <summary>
        /// O ajuste do round terminou: a luta pausada continua de onde parou, ou a decisão do round
        /// é retomada se o tempo já zerou.
        /// </summary>
        public void ConcluirCorrecaoDoRound()
        {
            if (!_roundEmCorrecao)
                return;

            _roundEmCorrecao = false;
            _decisaoDeVencedorPendente = false;

            // With a proposal open, the match finished or rest running, finishing the correction
            // only unlocks the controls.
            if (LutaEmDecisaoFinal || _currentMatch.IsRestTime)
                return;

            // Reentra no fluxo normal; se o tempo zerou, o fechamento é retomado na hora.
            _roundComDecisaoAvaliada = 0;
            _roundComDecisaoSolicitada = 0;

            // When round time is already at zero, the decision is asked again straight away.
            if (TempoDoRoundZerado)
            {
                WinnerRound();
                return;
            }

            // Otherwise the round stays paused for the operator to resume it.
            _currentMatch.MatchStatus = MatchStatusEnum.Paused;
            AddMatchLog(LogHistoryEnum.RoundReaberto);
            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
        }

        /// <summary>Luta pausada para o operador corrigir o round que acabou de fechar (<see cref="SolicitarCorrecaoDoRound"/>).</summary>
        public bool RoundEmCorrecao => _roundEmCorrecao;

        /// <summary>
        /// Only minutes and seconds are compared, so any time under one second, such as 0:00.400,
        /// already counts as zero.
        /// </summary>
        private bool TempoDoRoundZerado =>
            _currentMatch.CurrentTime.Minute == 0 && _currentMatch.CurrentTime.Second == 0;

        /// <summary>
        /// Pede o vencedor do round e declara a vitória; quando o vencedor difere do apurado,
        /// o motivo passa a ser a decisão do árbitro.
        /// </summary>
        protected bool ConfirmarVencedorComArbitro(DecisaoDeDesempate decisao)
        {
            ArgumentNullException.ThrowIfNull(decisao);

            // Once a proposal is open or the match is over there is nothing left to ask. True
            // tells the caller the round is handled.
            if (LutaEmDecisaoFinal)
                return true;

            var vencedor = SolicitarVencedorRound(decisao);

            if (vencedor is null or AthleteWinnerEnum.None)
                return false;

            // Example: the scorer had blue ahead on points and the referee picks red, so red wins
            // with DecisaoDeSuperioridade instead of the scorer's reason.
            var motivo = vencedor == decisao.Vencedor ? decisao.Motivo : MotivoVitoriaEnum.DecisaoDeSuperioridade;

            if (vencedor == AthleteWinnerEnum.Blue)
                DeclareBlueWin(motivo);
            else
                DeclareRedWin(motivo);

            return true;
        }

        /// <summary>Verdadeiro depois que a decisão do round atual foi avaliada.</summary>
        protected bool RoundJaDecidido => _roundComDecisaoAvaliada == _currentMatch.CurrentRound;

        /// <summary>Verdadeiro quando o tempo zerou antes de o vencedor do round ser informado.</summary>
        protected bool AguardandoDecisaoDeVencedor => _decisaoDeVencedorPendente;

        /// <summary>Idempotente por round: marca pelo índice atual.</summary>
        private void MarcarDecisaoDoRound() =>
            _roundComDecisaoAvaliada = _currentMatch.CurrentRound;

        /// <summary>O operador está confirmando o vencedor ou a vitória já foi consolidada.</summary>
        protected bool LutaEmDecisaoFinal =>
            _currentMatch.IsAguardandoConfirmacao || _currentMatch.IsFinished;

        /// <summary>
        /// Declara o vencedor quando só um lado vence; devolve <c>false</c> quando não há vencedor único.
        /// </summary>
        protected bool DeclararVencedorSePossivel(
            bool azulVence,
            bool vermelhoVence,
            MotivoVitoriaEnum motivo)
        {
            if (LutaEmDecisaoFinal)
                return true;

            // Both winning or neither winning is a tie, left for the caller to break, for example
            // through ConfirmarVencedorComArbitro.
            if (azulVence == vermelhoVence)
                return false;

            if (azulVence)
                DeclareBlueWin(motivo);
            else
                DeclareRedWin(motivo);

            return true;
        }

        /// <summary>Juiz pediu marca técnica (chute) para um lado.</summary>
        public void DevicePressBodyTech(DeviceEnum deviceEnum, AthleteWinnerEnum athleteWinnerEnum)
        {
            if (!EhAtleta(athleteWinnerEnum)) return;

            var azul = athleteWinnerEnum == AthleteWinnerEnum.Blue;
            var validador = azul ? _tecnicoAzul : _tecnicoVermelho;
            // One instant serves both the vote and the evaluation, so both see the same window.
            var instante = Agora;

            // A vote the validator refuses is neither logged nor evaluated.
            if (!validador.RegistrarVoto(deviceEnum, instante)) return;

            AddMatchLog(LogHistoryEnum.Joystick, HitEnum.BodyTech, deviceEnum, athleteWinnerEnum);
            SincronizarVotos();
            // Each accepted vote schedules its own expiry check.
            AgendarExpiracaoDosVotos();
            ConcederTecnicos(azul, validador.Avaliar(instante, LimiarDeJuizes));
        }

        /// <summary>Juiz pediu soco para um lado — precisa da maioria dos juízes para pontuar.</summary>
        public void DevicePressPunch(DeviceEnum deviceEnum, AthleteWinnerEnum athleteWinnerEnum)
        {
            if (!EhAtleta(athleteWinnerEnum)) return;

            var azul = athleteWinnerEnum == AthleteWinnerEnum.Blue;
            if (!VotarPorJuiz(azul ? _socoAzul : _socoVermelho, deviceEnum, athleteWinnerEnum, HitEnum.Punch))
                return;

            // A confirmed majority becomes a judge punch point; the running check happens inside.
            if (azul)
                AddBluePunchPoint(true);
            else
                AddRedPunchPoint(true);
        }
        public void DevicePressBody(DeviceEnum deviceEnum, AthleteWinnerEnum athleteWinnerEnum)
        {
            if (!EhAtleta(athleteWinnerEnum)) return;

            var azul = athleteWinnerEnum == AthleteWinnerEnum.Blue;
            if (!VotarPorJuiz(azul ? _troncoAzul : _troncoVermelho, deviceEnum, athleteWinnerEnum, HitEnum.Body))
                return;

            // A confirmed body vote goes through the sensor method, so the 250 ms limiter and the
            // technical impact apply to it too.
            if (azul)
                AddBlueBodyPoint(true);
            else
                AddRedBodyPoint(true);
        }

        public void DevicePressHead(DeviceEnum deviceEnum, AthleteWinnerEnum athleteWinnerEnum)
        {
            if (!EhAtleta(athleteWinnerEnum)) return;

            var azul = athleteWinnerEnum == AthleteWinnerEnum.Blue;
            if (!VotarPorJuiz(azul ? _cabecaAzul : _cabecaVermelho, deviceEnum, athleteWinnerEnum, HitEnum.Head))
                return;

            if (azul)
                AddBlueHeadPoint(true);
            else
                AddRedHeadPoint(true);
        }
        #endregion

        #region Métodos privados
        #region Janela coletiva de aceitação dos juízes
        /// <summary>
        /// All vote, limiter and expiry times use UTC, so local clock shifts cannot split a window.
        /// </summary>
        private static DateTime Agora => DateTime.UtcNow;

        /// <summary>Limiar de juízes lido no momento da confirmação, a partir do GlobalRules.</summary>
        private static int LimiarDeJuizes =>
            PontuacaoPadrao.NormalizarConfirmacaoDeJuizes(
                GlobalRules.GetInstance().JudgesCountToConfirm);

        private static bool EhAtleta(AthleteWinnerEnum atleta) =>
            atleta is AthleteWinnerEnum.Blue or AthleteWinnerEnum.Red;

        /// <summary>Registra o voto, audita e confirma a maioria.</summary>
        private bool VotarPorJuiz(
            ValidadorDeVotoDeJuizes validador,
            DeviceEnum juiz,
            AthleteWinnerEnum atleta,
            HitEnum golpe)
        {
            // Refused votes stop here without a log.
            if (!validador.Registrar(juiz, Agora)) return false;

            AddMatchLog(LogHistoryEnum.Joystick, golpe, juiz, atleta);
            SincronizarVotos();
            AgendarExpiracaoDosVotos();
            // The caller awards the point only when TentarConfirmar returns true.
            return validador.TentarConfirmar(LimiarDeJuizes);
        }

        /// <summary>Registra o impacto do sensor na validação do golpe técnico do mesmo lado.</summary>
        private void RegistrarImpactoTecnico(AthleteWinnerEnum atleta, HitEnum regiao)
        {
            var azul = atleta == AthleteWinnerEnum.Blue;
            var validador = azul ? _tecnicoAzul : _tecnicoVermelho;
            var instante = Agora;

            validador.RegistrarImpacto(regiao, instante);
            AgendarExpiracaoDosVotos();
            // Evaluating right after the impact lets votes already inside the window combine with
            // it.
            ConcederTecnicos(azul, validador.Avaliar(instante, LimiarDeJuizes));
        }

        private void ConcederTecnicos(bool azul, IReadOnlyList<HitEnum> tecnicos)
        {
            // Only BodyTech and HeadTech entries award points, and any other hit in the list is
            // ignored.
            foreach (var tecnico in tecnicos)
            {
                if (tecnico == HitEnum.BodyTech)
                {
                    if (azul) AddBlueBodyTechPoint(true); else AddRedBodyTechPoint(true);
                }
                else if (tecnico == HitEnum.HeadTech)
                {
                    if (azul) AddBlueHeadTechPoint(true); else AddRedHeadTechPoint(true);
                }
            }
        }

        /// <summary>
        /// Expira a votação depois da janela, sem depender de tick de UI: a janela fecha e o
        /// próximo voto começa do zero.
        /// </summary>
        private void AgendarExpiracaoDosVotos()
        {
            // The delay runs off the dispatcher and the expiry is marshalled back, because the
            // validators and the CurrentMatch lists are used there. Example: a vote at t = 0 is
            // checked at about 810 ms.
            _ = Task.Delay(JanelaDeVotacao + FolgaDeExpiracao, _cts.Token).ContinueWith(task =>
            {
                // A delay cancelled by Dispose schedules nothing.
                if (task.IsCanceled) return;
                _dispatcher.BeginInvoke(() =>
                {
                    // Checked again on the dispatcher, because Dispose may run between the delay
                    // and this call.
                    if (_cts.Token.IsCancellationRequested) return;
                    ExpirarVotos(Agora);
                });
            });
        }

        /// <summary>A janela expira por tempo decorrido.</summary>
        private void ExpirarVotos(DateTime instante)
        {
            // Every validator is checked against the same instant, and the screen lists are
            // refreshed afterwards.
            _socoAzul.Expirar(instante);
            _socoVermelho.Expirar(instante);
            _troncoAzul.Expirar(instante);
            _troncoVermelho.Expirar(instante);
            _cabecaAzul.Expirar(instante);
            _cabecaVermelho.Expirar(instante);
            _tecnicoAzul.Expirar(instante);
            _tecnicoVermelho.Expirar(instante);

            SincronizarVotos();
        }

        /// <summary>
        /// Clears every validator and then the screen lists. It runs when the round or the match
        /// changes.
        /// </summary>
        private void ReiniciarVotacao()
        {
            _socoAzul.Reiniciar();
            _socoVermelho.Reiniciar();
            _troncoAzul.Reiniciar();
            _troncoVermelho.Reiniciar();
            _cabecaAzul.Reiniciar();
            _cabecaVermelho.Reiniciar();
            _tecnicoAzul.Reiniciar();
            _tecnicoVermelho.Reiniciar();

            SincronizarVotos();
        }

        /// <summary>Copia os votos para as listas que a tela desenha. Notifica só quando a lista muda.</summary>
        private void SincronizarVotos()
        {
            SincronizarLista(_socoAzul.Votos, _currentMatch.JudgeBluePunch, PROPERTY_JUDGE_BLUE_PUNCH);
            SincronizarLista(_socoVermelho.Votos, _currentMatch.JudgeRedPunch, PROPERTY_JUDGE_RED_PUNCH);
            SincronizarLista(_troncoAzul.Votos, _currentMatch.JudgeBlueBody, PROPERTY_JUDGE_BLUE_BODY);
            SincronizarLista(_troncoVermelho.Votos, _currentMatch.JudgeRedBody, PROPERTY_JUDGE_RED_BODY);
            SincronizarLista(_cabecaAzul.Votos, _currentMatch.JudgeBlueHead, PROPERTY_JUDGE_BLUE_HEAD);
            SincronizarLista(_cabecaVermelho.Votos, _currentMatch.JudgeRedHead, PROPERTY_JUDGE_RED_HEAD);
            SincronizarLista(_tecnicoAzul.Votos, _currentMatch.JudgeBlueKick, PROPERTY_JUDGE_BLUE_TECH);
            SincronizarLista(_tecnicoVermelho.Votos, _currentMatch.JudgeRedKick, PROPERTY_JUDGE_RED_TECH);
        }

        private void SincronizarLista(IReadOnlyList<DeviceEnum> votos, List<DeviceEnum> lista, string propriedade)
        {
            // The list object is kept and refilled in place, so bindings to it stay valid.
            if (lista.SequenceEqual(votos)) return;

            lista.Clear();
            lista.AddRange(votos);
            _currentMatch.OnPropertyChanged(propriedade);
        }
        #endregion
        /// <summary>
        /// Called by the serial connections, possibly off the dispatcher thread. Frames are dropped
        /// early while the round is not running.
        /// </summary>
        public void Update(FrameRecept frameRecept)
        {
            if (frameRecept is null) return;
            if (!_currentMatch.IsRunning) return;

            // Judge devices are checked first, because their zero value must not be filtered out
            // below.
            var isJudgeDevice = JudgeDevices.Contains(frameRecept.Device);

            // Nos devices de juiz o zero é voto válido e precisa passar.
            if (!isJudgeDevice && frameRecept.Value <= 0) return;

            // Send priority runs the frame ahead of other queued dispatcher work. The running
            // check is repeated because the status may change before the callback runs.
            _dispatcher.BeginInvoke(DispatcherPriority.Send, () =>
            {
                if (!_currentMatch.IsRunning) return;

                if (isJudgeDevice)
                {
                    // The value routes the press: 0 and 3 go to blue and red punch votes, 1 and 2
                    // to blue and red body votes, and 4 and 5 to blue and red head votes.
                    switch (frameRecept.Value)
                    {
                        case 0:
                            {
                                DevicePressPunch(
                                    frameRecept.Device,
                                    AthleteWinnerEnum.Blue);

                                return;
                            }
                        case 1:
                            {
                                // When every connection has body sensors off, the judges score the
                                // body point themselves. Otherwise the press is a technical kick
                                // vote.
                                if (SerialConnection.GetAllInstance().All(x => !x.BodyEnabled))
                                {
                                    DevicePressBody(
                                        frameRecept.Device,
                                        AthleteWinnerEnum.Blue);
                                    return;
                                }

                                DevicePressBodyTech(
                                    frameRecept.Device,
                                    AthleteWinnerEnum.Blue);
                                return;
                            }
                        case 2:
                            {
                                if (SerialConnection.GetAllInstance().All(x => !x.BodyEnabled))
                                {
                                    DevicePressBody(
                                        frameRecept.Device,
                                        AthleteWinnerEnum.Red);
                                    return;
                                }

                                DevicePressBodyTech(
                                    frameRecept.Device,
                                    AthleteWinnerEnum.Red);
                                return;
                            }
                        case 3:
                            {
                                DevicePressPunch(
                                    frameRecept.Device,
                                    AthleteWinnerEnum.Red);

                                return;
                            }
                        case 4:
                            {
                                // Head presses count only when every connection has head sensors
                                // off. Otherwise the value is ignored.
                                if (SerialConnection.GetAllInstance().All(x => !x.HeadEnabled))
                                    DevicePressHead(
                                        frameRecept.Device,
                                        AthleteWinnerEnum.Blue);
                            }
                            break;
                        case 5:
                            {
                                if (SerialConnection.GetAllInstance().All(x => !x.HeadEnabled))
                                    DevicePressHead(
                                        frameRecept.Device,
                                        AthleteWinnerEnum.Red);
                            }
                            break;
                    }
                }

                // Judge devices have no case in the switch below, so only sensor frames act here.
                if (frameRecept.Value > 0)
                {
                    switch (frameRecept.Device)
                    {
                        case DeviceEnum.BlueBody:
                            // The raw strength is shown whether or not it scores.
                            _currentMatch.BlueHit = frameRecept.Value;
                            _currentMatch.OnPropertyChanged("BlueHit");

                            // Only values strictly above BodyLevel score. Example: with BodyLevel
                            // at 20, a value of 25 gives a body point, while 20 gives only a hit
                            // record.
                            if (frameRecept.Value > _currentMatch.MatchConfiguration.BodyLevel)
                                AddBlueBodyPoint();
                            else
                                AddBlueHit();
                            break;


                        case DeviceEnum.RedBody:
                            _currentMatch.RedHit = frameRecept.Value;
                            _currentMatch.OnPropertyChanged("RedHit");

                            if (frameRecept.Value > _currentMatch.MatchConfiguration.BodyLevel)
                                AddRedBodyPoint();
                            else
                                AddRedHit();
                            break;


                        case DeviceEnum.BlueHead:
                            _currentMatch.BlueHit = frameRecept.Value;
                            _currentMatch.OnPropertyChanged("BlueHit");

                            // Head impacts at or below HeadLevel are shown but not recorded.
                            if (frameRecept.Value > _currentMatch.MatchConfiguration.HeadLevel)
                                AddBlueHeadPoint();
                            break;

                        case DeviceEnum.RedHead:
                            _currentMatch.RedHit = frameRecept.Value;
                            _currentMatch.OnPropertyChanged("RedHit");

                            if (frameRecept.Value > _currentMatch.MatchConfiguration.HeadLevel)
                                AddRedHeadPoint();
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Each log captures the round, the round time and both totals at the moment of the call.
        /// Callers therefore log after changing the score when the totals should include the
        /// change.
        /// </summary>
        protected void AddMatchLog(
            LogHistoryEnum logHistory,
            HitEnum? hit = null,
            DeviceEnum? device = null,
            AthleteWinnerEnum? athlete = null,
            MotivoVitoriaEnum? motivo = null)
        {
            var matchLog = new MatchLog
            {
                Device = device,
                Hit = hit,
                MotivoVitoria = motivo,
                Time = DateTime.Now,
                Round = _currentMatch.CurrentRound,
                RoundTime = _currentMatch.CurrentTime,
                History = logHistory,
                Athlete = athlete,
                TotalBluePoints = _currentMatch.TotalBluePoints,
                TotalRedPoints = _currentMatch.TotalRedPoints,
                PointsAdded = 0
            };

            // Added to the match's own list in both modes.
            _currentMatch.MatchLogs.Add(matchLog);

            // No placar o log fica guardado para a edição e só é gravado quando ela é aplicada
            // na luta real.
            if (_isScoreboard)
            {
                _logsDaEdicao.Add(matchLog);
                return;
            }

            // On the real match every log is announced, written in the background and followed by
            // a snapshot.
            NotificarLog(matchLog);
            PersistirLogs([matchLog]);

            SalvarRetrato();
        }

        /// <summary>Grava o retrato da luta em andamento; apaga-o quando a luta termina.</summary>
        private void SalvarRetrato()
        {
            // Read into a local once for both the null check and the calls.
            var guarda = GuardaDeRetrato;

            if (_isScoreboard || guarda is null || _currentMatch.IsNotInitialized)
                return;

            // Updated before the finished check, so a deletion also restarts the tick's snapshot
            // interval.
            _ultimoRetrato = DateTime.UtcNow;

            // A finished match needs no resume, so its snapshot is removed.
            if (_currentMatch.IsFinished)
            {
                guarda.Apagar();
                return;
            }

            var retrato = RetratoDaLuta.Capturar(_currentMatch, _ultimoRetrato);

            // A marca do round ainda não confirmado pelo operador fica fora do retrato.
            if (ResultadoProposto?.Round is { } roundEmSuspenso)
            {
                var marcas = roundEmSuspenso.Vencedor == AthleteWinnerEnum.Blue
                    ? retrato.BlueRoundsWinList
                    : retrato.RedRoundsWinList;
                marcas.Remove(roundEmSuspenso.Numero);
            }

            guarda.Salvar(retrato);
        }

        /// <summary>Conclui a retomada de uma luta a partir do retrato salvo.</summary>
        public void ConcluirRetomada(RetratoDaLuta retrato)
        {
            ArgumentNullException.ThrowIfNull(retrato);

            // At least the current round, so a match resumed past the configured rounds, such as
            // in a golden round, can still close.
            _effectiveRounds = Math.Max(_currentMatch.MatchConfiguration.Rounds, _currentMatch.CurrentRound);
            // Ready exactly when the snapshot left the match in ReadyToStart, so only then does
            // Run work.
            _currentMatch.IsReady = _currentMatch.IsReadyToStart;

            // For the statuses RetomadaDeLuta sends forward, the next round is prepared before the
            // resume is logged.
            if (RetomadaDeLuta.AvancaParaProximoRound(retrato.MatchStatus))
                NextRound();

            AddMatchLog(LogHistoryEnum.LutaRetomada);

            _currentMatch.OnPropertyChanged("currentMatch");
            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
            _currentMatch.OnPropertyChanged(PROPERTY_CURRENT_ROUND_TIME_STRING);
            _currentMatch.OnPropertyChanged(PROPERTY_BLUE_ROUNDS_WIN);
            _currentMatch.OnPropertyChanged(PROPERTY_RED_ROUNDS_WIN);
        }

        private static void NotificarLog(MatchLog matchLog)
        {
            LogAdicionado?.Invoke(matchLog);
        }

        /// <summary>
        /// With no FightId or an empty list, nothing is written and the logs stay only in memory.
        /// </summary>
        private void PersistirLogs(IReadOnlyList<MatchLog> logs)
        {
            if (!_currentMatch.FightId.HasValue || logs.Count == 0)
                return;

            // Each log gets the fight id before the write.
            foreach (var log in logs)
                log.FightId = _currentMatch.FightId.Value;

            // Assíncrono para não travar a UI.
            var gravar = GravarLogs;

            // Fire-and-forget on the thread pool with the writer captured above. Errors go to
            // FalhaAoGravar.
            _ = Task.Run(async () =>
            {
                try
                {
                    await gravar!(logs);
                }
                catch (Exception erro)
                {
                    FalhaAoGravar?.Invoke(erro);
                }
            });
        }

        /// <summary>
        /// Uses a new context per batch, disposed after the save.
        /// </summary>
        private static async Task GravarNoBancoAsync(IReadOnlyList<MatchLog> logs)
        {
            using var db = new BaseContext();
            db.MatchLogs.AddRange(logs);
            await db.SaveChangesAsync();
        }
        #endregion

        #region Descarte
        /// <summary>
        /// Unsubscribing from Tick and cancelling the token keep both the timer and the delayed
        /// expiries from touching the match afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Stop();
                _timer.Tick -= Timer_Tick;
                _cts.Cancel();

                // Mirrors the constructor: only the real match attached itself to the connections.
                if (!_isScoreboard)
                    foreach (var serial in SerialConnection.GetAllInstance())
                        serial.Detach(this);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
