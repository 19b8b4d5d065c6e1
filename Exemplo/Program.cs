// The back end joined as the desktop program joins it, with a console in place of its screens:
// rules from the database, snapshot guard, operator's answers, the WT feed, one points match driven
// by sensor and judge frames, and what it left behind.
// Usage: dotnet run --project Exemplo -- <WT server URL> [court]
using System.Windows.Threading;
using CrossCutting.Settings;
using Data;
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;
using Microsoft.EntityFrameworkCore;
using Service;
using Service.Retomada;
using Service.Wt;

// The exit code is 2 when the server URL is missing and 1 when the court lists no fight or the
// outbox was not fully delivered. It is 0 otherwise.
if (args.Length < 1)
{
    Console.Error.WriteLine("usage: Exemplo <WT server URL> [court]");
    return 2;
}

// Both the log listing and the outbox query keep only rows from this moment on, so entries from
// earlier runs for the same fight are left out.
var inicio = DateTime.Now;
using var banco = new BaseContext();
// When no stored rules row exists, the default rules stay in force and the fallback configuration
// below is used.
var regras = banco.GlobalRules.Include(x => x.MatchConfiguration).FirstOrDefault();
if (regras != null)
    GlobalRules.SetInstance(regras);

MatchServiceBase.GuardaDeRetrato = new GuardaDeRetratoEmSegundoPlano(new GuardaDeRetratoEmArquivo(GuardaDeRetratoEmArquivo.PastaPadrao));
MatchServiceBase.RequestRoundWinner = decisao =>
{
    Console.WriteLine($"Operator: round to {decisao.Vencedor} ({decisao.Motivo})");
    // When the proposal carries no winner, blue gets the round so that it can close.
    return decisao.Vencedor ?? AthleteWinnerEnum.Blue;
};
MatchServiceBase.SolicitarDecisaoFinal = proposta =>
{
    Console.WriteLine($"Operator: confirms {proposta.Vencedor} ({proposta.Motivo})");
    return DecisaoDoOperador.Confirmar(proposta.Vencedor, proposta.Motivo);
};

var wt = ServicoWt.Instancia;
// The court defaults to 1. A second argument that is not a number makes int.Parse throw.
wt.AplicarConfiguracao(new ConfiguracaoWt { Ativa = true, Url = args[0], Quadra = args.Length > 1 ? int.Parse(args[1]) : 1 });
wt.Iniciar();

var lutas = await wt.BuscarLutasAsync();
Console.WriteLine($"Court {wt.Configuracao.Quadra}: {lutas.Resposta.Estado}, {lutas.Lutas.Count} fights");
foreach (var item in lutas.Lutas)
    Console.WriteLine($"  {item.Numero} {item.NomeAzul} ({item.PaisAzul}) x {item.NomeVermelho} ({item.PaisVermelho}) {item.Categoria}");
if (lutas.Lutas.Count == 0)
    return 1;

var primeira = lutas.Lutas[0];
// Only the first fight listed for the court is stored and played.
var fight = CargaDeLutaWt.Gravar(banco, primeira, DateTime.Now);
// The fight's own configuration is applied over a base. The base is the stored configuration or,
// without stored rules, this fallback of three two-minute rounds with sensor levels of 20.
var configuracao = CargaDeLutaWt.AplicarConfiguracao(primeira.Configuracao, regras?.MatchConfiguration ?? new MatchConfiguration
{
    Rounds = 3, RoundTime = new DateTime().AddMinutes(2), RestTime = new DateTime().AddMinutes(1), KyeShiTime = new DateTime().AddMinutes(1),
    GoldenRoundTime = new DateTime().AddMinutes(1), DifferentialScore = 20, MaxGamJeom = 5, BodyLevel = 20, HeadLevel = 20,
    VictoryCriteria = VictoryCriteriaEnum.Points
});
var luta = new CurrentMatch(configuracao)
{
    FightId = fight.Id, MatchNumber = fight.MatchNumber, IsConfigured = true,
    BlueName = fight.BlueAthleteName, RedName = fight.RedAthleteName, BlueSigla = fight.BlueSigla, RedSigla = fight.RedSigla
};

// Receiver instance 0 with both sensor kinds enabled. Frames are injected through Notify instead
// of arriving from a port.
var serial = SerialConnection.GetInstance(0);
serial.SetBodyEnabled(true);
serial.SetHeadEnabled(true);
using var servico = new MatchByPointsService(luta, false);
// Hands the match to the WT feed, which is detached again with null before exiting.
wt.DefinirLuta(luta);

// The screens call the service on the dispatcher's thread; the receivers' frames arrive through
// the serial connection.
void NaTela(Action acao)
{
    // BeginInvoke only queues the action on the current thread's dispatcher. The event makes the
    // call blocking, so the caller continues after the action has run.
    using var feito = new ManualResetEventSlim();
    Dispatcher.CurrentDispatcher.BeginInvoke(() => { acao(); feito.Set(); });
    feito.Wait();
}
void Quadro(DeviceEnum dispositivo, int valor)
{
    serial.Notify(new FrameRecept { Device = dispositivo, Value = valor });
    Thread.Sleep(300);
}

Console.WriteLine($"Fight {luta.MatchNumber}: {configuracao.Rounds} round(s) of {configuracao.RoundTime:m:ss}");
NaTela(servico.Run);
// With the fallback levels of 20, both the blue body force of 45 and the red head force of 38
// exceed the level. Two judge votes fall between them.
Quadro(DeviceEnum.BlueBody, 45);
Quadro(DeviceEnum.Judge1, 0);
Quadro(DeviceEnum.Judge2, 0);
Quadro(DeviceEnum.RedHead, 38);
NaTela(() => servico.AddRedGamJeom());

// Checks every 100 ms until the service marks the match finished.
while (!luta.IsFinished)
    Thread.Sleep(100);

Console.WriteLine($"Result: {luta.AthleteWinner} {luta.TotalBluePoints} x {luta.TotalRedPoints} (blue x red)");
Thread.Sleep(500);
foreach (var log in new MatchLogService().ObterLogsDaLuta(fight.Id).Where(x => x.Time >= inicio))
    Console.WriteLine($"  {log.Round} {log.RoundTime:m:ss} {log.EventoTexto,-20} {log.GolpeTexto,-16} {log.AtletaTexto,-9} {log.OrigemTexto,-12} {log.MotivoVitoriaTexto} {log.TotalBluePoints}x{log.TotalRedPoints}");

// What the outbox delivered to the WT server for this fight.
List<ItemCaixaSaidaWt> itens = [];
// Reads the outbox up to 100 times, 200 ms apart, which is about 20 s. Each pass opens a fresh
// context without tracking so that newly delivered rows are seen. The loop stops once every item
// is delivered and the last one is the fight-ended action.
for (var espera = 0; espera < 100; espera++)
{
    using var leitura = new BaseContext();
    itens = leitura.ItensCaixaSaidaWt.AsNoTracking().Where(x => x.FightId == fight.Id && x.CriadoEm >= inicio).OrderBy(x => x.Id).ToList();
    if (itens.Count > 0 && itens.All(x => x.EnviadoEm != null) && itens[^1].Acao == VocabularioWt.LutaEncerrada)
        break;
    Thread.Sleep(200);
}
foreach (var item in itens)
    Console.WriteLine($"  outbox {item.Position,2} {item.Rota,-7} {item.Acao,-16} {(item.EnviadoEm != null ? "delivered" : "pending")}");
Console.WriteLine($"WT: {wt.Situacao}");

wt.DefinirLuta(null!);
// The exit code is 0 only when at least one outbox item exists and every item was delivered.
return itens.Count > 0 && itens.All(x => x.EnviadoEm != null) ? 0 : 1;
