/*
 * Tests the World Taekwondo link. A stored WT fight drives a live match into a local ServidorHttp
 * in feed order. The outbox deliverer retries, refuses, resends and changes state over a SQLite
 * file, and the client reads the court list, reports error states and handles pairing. Outbox
 * tests build a RepositorioCaixaSaidaWt over a per-instance temp database and drive an
 * EntregadorWt through RespostasHttp. SituacaoWt compares state, pending count and refused count.
 */
using System.Net;
using System.Text.Json;
using Data;
using Domain.Entities;
using Domain.Enums;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Service;
using Service.Wt;
using Xunit;

namespace Tests.Service;

public class WtTests : LutaDeTeste
{
    private readonly string _arquivo = Path.Combine(Path.GetTempPath(), $"caixa-{Guid.NewGuid():N}.db");

    public override void Dispose()
    {
        base.Dispose();
        // Pooled SQLite connections can keep the file open, so the pools are cleared before the
        // delete.
        SqliteConnection.ClearAllPools();
        File.Delete(_arquivo);
    }

    private BaseContext Contexto() =>
        new(new DbContextOptionsBuilder<BaseContext>().UseSqlite($"Data Source={_arquivo}").Options);

    private RepositorioCaixaSaidaWt Caixa()
    {
        using (var contexto = Contexto())
            contexto.Database.EnsureCreated();
        // The schema is created once on a throwaway context. The repository then gets the Contexto
        // method as a factory, so every context it makes points at the same file.
        return new RepositorioCaixaSaidaWt(Contexto);
    }

    /// <summary>
    /// Every item targets match m-1's actions route in the same fight and session; only Position
    /// and body vary.
    /// </summary>
    private static ItemCaixaSaidaWt Item(int position, string corpo) => new()
    {
        FightId = 1, Sessao = "s", Position = position, Rota = "actions", Acao = "MATCH_START", IdLutaWt = "m-1", Corpo = corpo, CriadoEm = DateTime.Now
    };

    private static string AcaoDoCorpo(string corpo)
    {
        var atributos = JsonDocument.Parse(corpo).RootElement.GetProperty("data").GetProperty("attributes");
        // Action documents carry attributes.action and results documents attributes.status, so
        // action is tried first.
        return (atributos.TryGetProperty("action", out var acao) ? acao : atributos.GetProperty("status")).GetString()!;
    }

    [Fact]
    public void A_stored_fight_set_on_the_running_match_is_delivered_in_the_feed_order()
    {
        using var servidor = new ServidorHttp((contexto, _) => ServidorHttp.Responder(contexto, 200, "{}"));
        var wt = ServicoWt.Instancia;
        // The service is a shared instance, so the previous configuration is kept here. In finally
        // it is put back and the match is cleared.
        var anterior = ConfiguracaoWt.Carregar();
        try
        {
            wt.AplicarConfiguracao(new ConfiguracaoWt { Ativa = true, Url = servidor.Url + "/", Quadra = 1 });
            wt.Iniciar();
            var idLuta = Guid.NewGuid().ToString("N");
            Fight fight;
            using (var banco = new BaseContext())
                fight = CargaDeLutaWt.Gravar(banco, new LutaWt { IdLuta = idLuta, Numero = "7", IdAzul = "c-1", IdVermelho = "c-2", NomeAzul = "Ana", NomeVermelho = "Bia" }, DateTime.Now);
            var luta = new CurrentMatch(Config(segundosDoRound: 2)) { FightId = fight.Id };
            var servico = Servico(new MatchByPointsService(luta, false));

            // The match is handed to the WT service before Run, and the expected feed below starts
            // with MATCH_LOADED before MATCH_START.
            wt.DefinirLuta(luta);
            Executar(servico.Run);
            Sensor(DeviceEnum.BlueBody, 50);
            Esperar(() => luta.TotalBluePoints == 2);
            Executar(() => servico.AddRedGamJeom());
            Esperar(() => luta.IsFinished);

            // Only this match's requests count, and MATCH_TIME updates are dropped because how
            // many arrive depends on timing.
            List<(string Caminho, string Acao)> Entregues() => servidor.Pedidos
                .Where(x => x.Caminho.StartsWith($"/matches/{idLuta}/"))
                .Select(x => (x.Caminho, AcaoDoCorpo(x.Corpo)))
                .Where(x => x.Item2 != "MATCH_TIME").ToList();
            // Delivery runs apart from the match, so the test waits for MATCH_END instead of
            // asserting as soon as the match finishes.
            Esperar(() => Entregues().Any(x => x.Acao == "MATCH_END"));

            // Blue maps to home and red to away: the blue body hit is SCORE_HOME_KICK and the red
            // gam-jeom PENALTY_AWAY.
            Assert.Equal(
                ["MATCH_LOADED", "MATCH_START", "ROUND_START", "SCORE_HOME_KICK", "PENALTY_AWAY", "ROUND_END", "INTERMEDIATE", "UNCONFIRMED", "MATCH_END"],
                Entregues().Select(x => x.Acao));
            // Entry 7, UNCONFIRMED, goes to the results route.
            Assert.Equal($"/matches/{idLuta}/results", Entregues()[7].Caminho);
            var resultado = JsonDocument.Parse(servidor.Pedidos.First(x => x.Corpo.Contains("UNCONFIRMED")).Corpo).RootElement.GetProperty("data");
            Assert.Equal("WIN", resultado.GetProperty("attributes").GetProperty("result").GetProperty("homeType").GetString());
            // Blue's win is sent as homeType WIN with homeCompetitor c-1, the IdAzul stored for
            // the fight.
            Assert.Equal("c-1", resultado.GetProperty("relationships").GetProperty("homeCompetitor").GetProperty("data").GetProperty("id").GetString());
        }
        finally
        {
            wt.DefinirLuta(null!);
            wt.AplicarConfiguracao(anterior);
        }
    }

    [Fact]
    public void Deliverer_retries_a_lost_connection_and_drops_old_sent_items()
    {
        var caixa = Caixa();
        var antigo = Item(1, "{}");
        caixa.Adicionar(antigo);
        // This item is marked sent eight days ago and is expected to be gone by the end, while
        // item 2 is still to send.
        caixa.MarcarEnviado(antigo.Id, DateTime.Now.AddDays(-8));
        caixa.Adicionar(Item(2, "{}"));
        var primeira = true;
        // The first send throws as a dropped connection would; every later one answers 200.
        var respostas = new RespostasHttp(_ =>
        {
            if (!primeira) return RespostasHttp.Com(HttpStatusCode.OK);
            primeira = false;
            throw new HttpRequestException("sem rede");
        });
        var configuracao = new ConfiguracaoWt { Ativa = true, Url = "http://wt.teste", Quadra = 1 };
        var entregador = new EntregadorWt(caixa, new ClienteWt(new HttpClient(respostas)), () => configuracao);

        entregador.Iniciar();
        Assert.True(SpinWait.SpinUntil(() => entregador.Situacao.Estado == EstadoIntegracaoWt.SemConexao, 5000));
        Assert.Equal(1, entregador.Situacao.Pendentes);
        // The failure leaves one item pending in SemConexao, and Acordar is called so the
        // deliverer tries again.
        entregador.Acordar();

        Assert.True(SpinWait.SpinUntil(() => entregador.Situacao == new SituacaoWt(EstadoIntegracaoWt.Conectado, 0, 0), 5000));
        // The request URL is the configured Url plus /matches/{IdLutaWt}/{Rota}.
        Assert.Equal("http://wt.teste/matches/m-1/actions", respostas.Pedidos[^1].RequestUri!.ToString());
        Assert.Null(caixa.ProximoPendente());
        using var contexto = Contexto();
        // Only item 2 remains, with 2 attempts: the failed send and the successful one.
        Assert.Equal([(2, 2)], contexto.ItensCaixaSaidaWt.Select(x => new { x.Position, x.Tentativas }).AsEnumerable().Select(x => (x.Position, x.Tentativas)));
    }

    [Fact]
    public void Deliverer_refuses_an_item_after_three_HTTP_errors_moves_on_and_resends_refused_items()
    {
        var caixa = Caixa();
        caixa.Adicionar(Item(1, "{\"recusar\":1}"));
        caixa.Adicionar(Item(2, "{}"));
        // Declared first so the responder lambda can read the handler's own Corpos, whose last
        // entry is the current request's body.
        RespostasHttp respostas = null!;
        respostas = new RespostasHttp(_ => respostas.Corpos[^1].Contains("recusar")
            ? RespostasHttp.Com(HttpStatusCode.InternalServerError)
            : RespostasHttp.Com(HttpStatusCode.OK));
        var configuracao = new ConfiguracaoWt { Ativa = true, Url = "http://wt.teste", Quadra = 1 };
        var entregador = new EntregadorWt(caixa, new ClienteWt(new HttpClient(respostas)), () => configuracao);
        var situacoes = new List<SituacaoWt>();
        entregador.SituacaoAlterada += situacoes.Add;

        entregador.Iniciar();

        Assert.True(SpinWait.SpinUntil(() => entregador.Situacao == new SituacaoWt(EstadoIntegracaoWt.Conectado, 0, 1), 5000));
        // Four requests are expected: three 500s for the marked item before it is refused, then
        // one for item 2.
        Assert.Equal(4, respostas.Pedidos.Count);
        respostas.Responder = _ => RespostasHttp.Com(HttpStatusCode.OK);
        entregador.ReenviarRecusados();
        Assert.True(SpinWait.SpinUntil(() => entregador.Situacao == new SituacaoWt(EstadoIntegracaoWt.Conectado, 0, 0), 5000));
        // Resending the refused item takes a single request once the server answers 200.
        Assert.Equal(5, respostas.Pedidos.Count);

        configuracao.Url = "nao e url";
        // An unusable URL gives NaoConfigurado, and switching the link off gives Desabilitado,
        // which SituacaoAlterada also reports.
        entregador.Reavaliar();
        Assert.Equal(EstadoIntegracaoWt.NaoConfigurado, entregador.Situacao.Estado);
        configuracao.Ativa = false;
        entregador.Reavaliar();
        Assert.Equal(EstadoIntegracaoWt.Desabilitado, situacoes[^1].Estado);
    }

    /// <summary>
    /// Two matches are on the court: m-1 is loaded and links its competitors, event and
    /// configuration, while m-2 is finished. Competitor c-2 has no organization. Configuration k-1
    /// pads its rules text and sets maxPenalties and injury time to zero.
    /// </summary>
    private const string Lutas = """
        {"data":[
          {"type":"matches","id":"m-1","attributes":{"number":"101","phase":"Final","status":"loaded"},
           "relationships":{"homeCompetitor":{"data":{"type":"competitors","id":"c-1"}},"awayCompetitor":{"data":{"type":"competitors","id":"c-2"}},
             "event":{"data":{"type":"events","id":"e-1"}},"matchConfiguration":{"data":{"type":"match-configurations","id":"k-1"}}}},
          {"type":"matches","id":"m-2","attributes":{"number":"102","status":"finished"},
           "relationships":{"homeCompetitor":{"data":{"type":"competitors","id":"c-1"}},"awayCompetitor":{"data":{"type":"competitors","id":"c-2"}}}}],
         "included":[
          {"type":"competitors","id":"c-1","attributes":{"scoreboardName":"SILVA A.","country":"BRA"},"relationships":{"organization":{"data":{"type":"organizations","id":"o-1"}}}},
          {"type":"competitors","id":"c-2","attributes":{"scoreboardName":"LOPEZ B.","country":"ESP"}},
          {"type":"organizations","id":"o-1","attributes":{"name":"Equipe Sul"}},
          {"type":"events","id":"e-1","attributes":{"name":"-58 kg"}},
          {"type":"match-configurations","id":"k-1","attributes":{"rules":" BESTOF3 ","rounds":3,"timing":{"round":"1:30","rest":"0:45","injury":"0:00"},
             "goldenPoint":{"time":"1:00"},"maxDifference":12,"maxPenalties":0,"videoReplayQuota":{"home":2,"away":1}}}]}
        """;

    [Fact]
    public void The_court_fight_list_is_read_from_the_server_answer_and_its_rules_applied()
    {
        var respostas = new RespostasHttp(_ => RespostasHttp.Com(HttpStatusCode.OK, Lutas));

        var resposta = new ClienteWt(new HttpClient(respostas)).BuscarLutasAsync("http://wt.teste/", 2).Result;

        Assert.StartsWith("http://wt.teste/matches?filter[mat]=2&", respostas.Pedidos[0].RequestUri!.OriginalString);
        // Only m-1 is expected back; the finished m-2 is left out.
        var luta = Assert.Single(resposta.Lutas);
        // EquipeVermelho is empty because c-2 has no organization relationship.
        Assert.Equal(("101", "SILVA A.", "ESP", "Equipe Sul", "", "-58 kg"), (luta.Numero, luta.NomeAzul, luta.PaisVermelho, luta.EquipeAzul, luta.EquipeVermelho, luta.Categoria));
        Assert.Equal(SituacaoLutaWt.Carregada, luta.Situacao);
        // From k-1, 1:30 becomes 90 seconds, a zero injury time gives no TempoMedico and
        // maxPenalties 0 gives no MaximoGamJeom. A replay quota of home 2 and away 1 is read as 1.
        Assert.Equal((3, TimeSpan.FromSeconds(90), (TimeSpan?)null, 12, (int?)null, 1), (luta.Configuracao!.Rounds, luta.Configuracao.TempoDoRound, luta.Configuracao.TempoMedico, luta.Configuracao.DiferencaMaxima!.Value, luta.Configuracao.MaximoGamJeom, luta.Configuracao.CotaDeReplay!.Value));

        var atual = new MatchConfiguration { Rounds = 1, MaxGamJeom = 5, KyeShiTime = new DateTime().AddMinutes(1), VictoryCriteria = VictoryCriteriaEnum.Points };
        var aplicada = CargaDeLutaWt.AplicarConfiguracao(luta.Configuracao, atual);
        // Applied over the current configuration, BESTOF3 gives the Rounds criterion with 3 rounds
        // of 1:30 and a 45-second rest. The missing gam-jeom limit keeps the current 5.
        Assert.Equal((VictoryCriteriaEnum.Rounds, 3, 1, 30, 45, 12, 5, 1), (aplicada.VictoryCriteria, aplicada.Rounds, aplicada.RoundTime.Minute, aplicada.RoundTime.Second, aplicada.RestTime.Second, aplicada.DifferentialScore, aplicada.MaxGamJeom, aplicada.CotaDeVideo));
        Assert.Equal(1, aplicada.KyeShiTime.Minute);
        // The check reports a difference until the WT settings have been applied.
        Assert.True(CargaDeLutaWt.ConfiguracaoDiverge(luta.Configuracao, atual));
        Assert.False(CargaDeLutaWt.ConfiguracaoDiverge(luta.Configuracao, aplicada));
    }

    [Fact]
    public void Client_answers_report_invalid_token_and_lost_connection()
    {
        var respostas = new RespostasHttp(_ => RespostasHttp.Com(HttpStatusCode.Unauthorized));
        var cliente = new ClienteWt(new HttpClient(respostas));

        // A 401 reads as TokenInvalido. A thrown HttpRequestException reads as SemConexao with an
        // empty fight list, not as an exception.
        Assert.Equal(EstadoRespostaWt.TokenInvalido, cliente.TestarAsync("http://wt.teste").Result.Estado);
        respostas.Responder = _ => throw new HttpRequestException("recusada");
        var semRede = cliente.BuscarLutasAsync("http://wt.teste", 1).Result;
        Assert.Equal(EstadoRespostaWt.SemConexao, semRede.Resposta.Estado);
        Assert.Empty(semRede.Lutas);
    }

    [Fact]
    public void Pairing_reads_the_server_answer_and_rejects_a_bad_code_locally()
    {
        var respostas = new RespostasHttp(_ => RespostasHttp.Com(HttpStatusCode.OK,
            """{"data":{"url":" http://wt.teste/api/ ","numeroQuadra":3,"area":"Quadra C","evento":"Aberto"}}"""));
        var pareador = new PareadorWt(new HttpClient(respostas));

        var pareado = pareador.ParearAsync("http://wt.teste/", "123-456").Result;
        // The returned URL is trimmed and loses its trailing slash, and the court and area come
        // from numeroQuadra and area.
        Assert.Equal((EstadoPareamentoWt.Sucesso, "http://wt.teste/api", 3, "Quadra C"), (pareado.Estado, pareado.Url, pareado.Quadra, pareado.Area));
        // Pairing posts to the server's root, and the hyphen is removed from the code in the body.
        Assert.Equal("http://wt.teste/public_pareamento_placar", respostas.Pedidos[0].RequestUri!.ToString());
        Assert.Equal("""{"codigo":"123456"}""", respostas.Corpos[0]);

        respostas.Responder = _ => RespostasHttp.Com(HttpStatusCode.BadRequest, """{"message":"Código inexistente"}""");
        // A 400 passes the server's message through as CodigoInvalido. A 429 gives
        // MuitasTentativas, and a URL that is not HTTP gives Falha.
        Assert.Equal((EstadoPareamentoWt.CodigoInvalido, "Código inexistente"), pareador.ParearAsync("http://wt.teste", "654321").Result is var r ? (r.Estado, r.Mensagem) : default);
        respostas.Responder = _ => RespostasHttp.Com(HttpStatusCode.TooManyRequests);
        Assert.Equal(EstadoPareamentoWt.MuitasTentativas, pareador.ParearAsync("http://wt.teste", "654321").Result.Estado);
        respostas.Responder = _ => RespostasHttp.Com(HttpStatusCode.OK, """{"data":{"url":"ftp://x","numeroQuadra":3}}""");
        Assert.Equal(EstadoPareamentoWt.Falha, pareador.ParearAsync("http://wt.teste", "654321").Result.Estado);

        Assert.Equal(EstadoPareamentoWt.CodigoInvalido, pareador.ParearAsync("http://wt.teste", "12a456").Result.Estado);
        // The code with a letter is rejected before any request, so the count stays at the four
        // sent above.
        Assert.Equal(4, respostas.Pedidos.Count);
        Assert.Equal("http://wt.teste:8080", ConfiguracaoWt.ServidorDe("http://wt.teste:8080/api/v1"));
        // ServidorDe keeps scheme, host and port and drops the path; text with no scheme gives an
        // empty string.
        Assert.Equal("", ConfiguracaoWt.ServidorDe("wt.teste"));
    }
}
