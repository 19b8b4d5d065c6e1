/*
 * Base for the service tests. It installs default operator answers as the services' static
 * callbacks, turns on both sensor groups of serial instance 0, and undoes all of it on Dispose.
 * Services are registered through Servico so that Dispose can release them. Executar, Ler and
 * Esperar move every action and read onto the dispatcher and wait for it, and the tests use them
 * to step the match and then poll its state.
 */
using System.Runtime.ExceptionServices;
using System.Windows.Threading;
using CrossCutting.Settings;
using Data;
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;
using Service;

namespace Tests.Service;

/// <summary>
/// Runs on the services' dispatcher, as the program's screens do, and sets the operator's answers.
/// </summary>
public abstract class LutaDeTeste : IDisposable
{
    private readonly List<MatchServiceBase> _servicos = [];

    protected LutaDeTeste()
    {
        // Default round answer: the proposed winner, or Blue when the decision has none.
        MatchServiceBase.RequestRoundWinner = decisao => decisao.Vencedor ?? AthleteWinnerEnum.Blue;
        // Default final answer: confirm the proposal as it stands.
        MatchServiceBase.SolicitarDecisaoFinal = proposta => DecisaoDoOperador.Confirmar(proposta.Vencedor, proposta.Motivo);
        SerialConnection.GetInstance(0).SetBodyEnabled(true);
        SerialConnection.GetInstance(0).SetHeadEnabled(true);
    }

    public virtual void Dispose()
    {
        // Services are disposed on the dispatcher before the shared hooks are reset, since these
        // statics stay set for every later test in the process.
        Executar(() => _servicos.ForEach(servico => servico.Dispose()));
        MatchServiceBase.RequestRoundWinner = null;
        MatchServiceBase.SolicitarDecisaoFinal = null;
        MatchServiceBase.SolicitarCorrecaoDoRound = null;
        MatchServiceBase.GuardaDeRetrato = null;
        SerialConnection.GetInstance(0).SetBodyEnabled(false);
        SerialConnection.GetInstance(0).SetHeadEnabled(false);
    }

    protected T Servico<T>(T servico) where T : MatchServiceBase
    {
        _servicos.Add(servico);
        return servico;
    }

    /// <summary>
    /// Durations are DateTime values counted from DateTime.MinValue, so a 60-second round is new
    /// DateTime().AddSeconds(60).
    /// </summary>
    protected static MatchConfiguration Config(int rounds = 1, int segundosDoRound = 60, VictoryCriteriaEnum criterio = VictoryCriteriaEnum.Points) => new()
    {
        Rounds = rounds, RoundTime = new DateTime().AddSeconds(segundosDoRound), RestTime = new DateTime().AddSeconds(1),
        KyeShiTime = new DateTime().AddSeconds(10), GoldenRoundTime = new DateTime().AddSeconds(30), BodyLevel = 20, HeadLevel = 20,
        MaxGamJeom = 10, DifferentialScore = 20, GamJeomLateSeconds = 10, GamJeomLatePoints = 2, VictoryCriteria = criterio
    };

    /// <summary>A fight row in the program's database, so logs and results can be stored.</summary>
    protected static int NovaLutaNoBanco()
    {
        using var banco = new BaseContext();
        var luta = new Fight { MatchNumber = "T1", BlueAthleteName = "Azul", RedAthleteName = "Vermelho", CreatedAt = DateTime.Now, IsActive = true };
        banco.Fights.Add(luta);
        banco.SaveChanges();
        return luta.Id;
    }

    protected static void Sensor(DeviceEnum dispositivo, int valor) =>
        SerialConnection.GetInstance(0).Notify(new FrameRecept { Device = dispositivo, Value = valor });

    public static void Executar(Action acao)
    {
        using var feito = new ManualResetEventSlim();
        Exception? erro = null;
        // An exception from the action is caught on the dispatcher and rethrown here by
        // ExceptionDispatchInfo, which keeps its stack trace for the test.
        Dispatcher.CurrentDispatcher.BeginInvoke(() =>
        {
            try { acao(); }
            catch (Exception e) { erro = e; }
            finally { feito.Set(); }
        });
        // Gives up after ten seconds so that a blocked dispatcher fails the test instead of
        // hanging it.
        if (!feito.Wait(TimeSpan.FromSeconds(10)))
            throw new TimeoutException("dispatcher");
        if (erro != null)
            ExceptionDispatchInfo.Throw(erro);
    }

    public static T Ler<T>(Func<T> leitura)
    {
        T valor = default!;
        Executar(() => valor = leitura());
        return valor;
    }

    public static void Esperar(Func<bool> condicao, int segundos = 10)
    {
        var limite = DateTime.UtcNow.AddSeconds(segundos);
        // Each check runs on the dispatcher through Ler and is polled every 20 ms until the
        // deadline.
        while (!Ler(condicao))
        {
            if (DateTime.UtcNow > limite)
                throw new TimeoutException("condition not reached");
            Thread.Sleep(20);
        }
    }
}
