/*
 * Tests the update client against a local HTTP server, along with two pure helpers of the
 * scoreboard display. The update tests script the server per request. One serves a version record
 * whose URL points back at the same server, then the installer bytes. The other cuts a download
 * short, so success, progress reporting, cleanup after failure and an unreachable server are all
 * checked. The scoreboard tests feed the points matrix and the round summary with hand-built
 * votes, points and logs.
 */
using System.Net;
using Domain.Entities;
using Domain.Enums;
using Service;
using Service.Placar;
using Xunit;

namespace Tests.Service;

public class AtualizacaoEPlacarTests
{
    /// <summary>
    /// Appends every report to the list at the moment Report is called, unlike Progress&lt;T&gt;,
    /// which posts through a captured synchronization context.
    /// </summary>
    private sealed class Progresso(List<ProgressoDownload> lista) : IProgress<ProgressoDownload>
    {
        public void Report(ProgressoDownload valor) => lista.Add(valor);
    }

    [Fact]
    public async Task Update_check_compares_versions_and_downloads_with_progress()
    {
        // Bytes 0 to 255 repeating, so a misplaced or lost chunk changes the comparison.
        var instalador = Enumerable.Range(0, 200_000).Select(i => (byte)i).ToArray();
        // Declared first because the handler puts the server's own Url into the JSON it returns.
        ServidorHttp servidor = null!;
        servidor = new ServidorHttp(async (contexto, _) =>
        {
            if (contexto.Request.Url!.AbsolutePath == "/setup.exe")
            {
                contexto.Response.ContentLength64 = instalador.Length;
                await contexto.Response.OutputStream.WriteAsync(instalador);
                contexto.Response.Close();
                return;
            }
            // Three-dollar raw string: {{{ }}} interpolate, while single braces stay literal JSON.
            await ServidorHttp.Responder(contexto, 200,
                $$$"""{"data":{"id":3,"nome":"Placar","versao":"2.10.0","url":"{{{servidor.Url}}}/setup.exe","dataVersao":"2026-12-01T00:00:00","tamanhoBytes":{{{instalador.Length}}}}}""");
        });
        using var _ = servidor;
        using var atualizacao = new UpdateService(servidor.Url + "/programa?nome=Placar");
        var relatos = new List<ProgressoDownload>();

        var resposta = await atualizacao.CheckForUpdatesAsync();
        var arquivo = await atualizacao.DownloadUpdateAsync(resposta!.Data!.Url!, resposta.Data.TamanhoBytes, new Progresso(relatos), CancellationToken.None, $"atualizacao-{Guid.NewGuid():N}.exe");

        Assert.Equal("/programa?nome=Placar", servidor.Pedidos.First().Caminho);
        // Versions compare by number: 2.10.0 is newer than 2.9.0, though a text comparison would
        // say otherwise; equal versions and a non-numeric one give false.
        Assert.True(atualizacao.IsUpdateAvailable(resposta.Data.Versao!, "2.9.0"));
        Assert.False(atualizacao.IsUpdateAvailable("2.10.0", "2.10.0"));
        Assert.False(atualizacao.IsUpdateAvailable("nova", "1.0"));
        Assert.Equal(instalador, File.ReadAllBytes(arquivo));
        // The first report is at zero bytes and the last at 100 percent.
        Assert.Equal((0, 100d), (relatos[0].BytesBaixados, relatos[^1].Percentual!.Value));
        File.Delete(arquivo);
    }

    [Fact]
    public async Task A_failed_download_leaves_no_partial_file_and_an_unreachable_server_gives_no_answer()
    {
        using var servidor = new ServidorHttp(async (contexto, _) =>
        {
            // Promises a million bytes, sends a thousand and aborts, so the download fails midway.
            contexto.Response.ContentLength64 = 1_000_000;
            await contexto.Response.OutputStream.WriteAsync(new byte[1000]);
            contexto.Response.Abort();
        });
        // Update checks go to a free port where nothing listens; downloads use the server's URL
        // directly.
        using var atualizacao = new UpdateService($"http://127.0.0.1:{ServidorHttp.PortaLivre()}/programa");
        var nome = $"atualizacao-{Guid.NewGuid():N}.exe";
        var caminho = Path.Combine(Path.GetTempPath(), nome);

        await Assert.ThrowsAsync<FalhaAtualizacaoException>(() => atualizacao.DownloadUpdateAsync(servidor.Url + "/setup.exe", null, null, CancellationToken.None, nome));

        // Neither the target file nor its .part temporary file may remain after the failure.
        Assert.False(File.Exists(caminho));
        Assert.False(File.Exists(caminho + ".part"));
        // A URL that cannot be used gives the UrlIndisponivel failure.
        Assert.Equal(FalhaAtualizacaoEnum.UrlIndisponivel, (await Assert.ThrowsAsync<FalhaAtualizacaoException>(() => atualizacao.DownloadUpdateAsync("-", null, null, CancellationToken.None))).Falha);
        Assert.Null(await atualizacao.CheckForUpdatesAsync());
    }

    [Fact]
    public void Points_matrix_shows_each_judges_vote_until_it_becomes_a_point()
    {
        var matriz = new MatrizDePontos(2);

        // Judge1 votes, then Judge1 and Judge2 together, on the same punch row; Judge3 votes a
        // body.
        matriz.SincronizarVotos(HitEnum.Punch, [DeviceEnum.Judge1]);
        matriz.SincronizarVotos(HitEnum.Punch, [DeviceEnum.Judge1, DeviceEnum.Judge2]);
        matriz.SincronizarVotos(HitEnum.Body, [DeviceEnum.Judge3]);
        matriz.SincronizarPontos([HitEnum.Punch]);

        // After the points sync only the punch row remains, marked as a point, with both judges
        // who voted for it.
        var linha = Assert.Single(matriz.Linhas);
        Assert.True(linha.TemPonto);
        Assert.Equal([DeviceEnum.Judge1, DeviceEnum.Judge2], linha.Juizes.Order());

        // A vote that expires without a point leaves the row without judges; old rows are dropped.
        matriz.SincronizarVotos(HitEnum.BodyTech, [DeviceEnum.Judge2]);
        matriz.SincronizarVotos(HitEnum.BodyTech, []);
        Assert.Empty(matriz.Linhas[^1].Juizes);
        // The surviving rows are BodyTech and HeadTech, two of them, the number given to the
        // constructor; Punch, the oldest, is gone.
        matriz.SincronizarPontos([HitEnum.Punch, HitEnum.HeadTech]);
        Assert.Equal([HitEnum.BodyTech, HitEnum.HeadTech], matriz.Linhas.Select(x => x.Golpe));
    }

    [Fact]
    public void Scoreboard_swaps_sides_on_the_second_screen_and_keeps_the_last_score_of_each_round()
    {
        // With true, red is on the left and blue on the right.
        Assert.Equal((AthleteWinnerEnum.Red, AthleteWinnerEnum.Blue), (ApresentacaoDoPlacar.AtletaDaEsquerda(true), ApresentacaoDoPlacar.AtletaDaDireita(true)));

        var rounds = ApresentacaoDoPlacar.RoundsDisputados(
        [
            new MatchLog { History = LogHistoryEnum.EndRound, Round = 2, TotalBluePoints = 1, TotalRedPoints = 1 },
            new MatchLog { History = LogHistoryEnum.EndRound, Round = 1, TotalBluePoints = 5, TotalRedPoints = 2 },
            new MatchLog { History = LogHistoryEnum.Hardware, Round = 2, TotalBluePoints = 9 },
            new MatchLog { History = LogHistoryEnum.EndRound, Round = 2, TotalBluePoints = 4, TotalRedPoints = 6 },
        ]);

        // Only EndRound logs count, the later log of round 2 wins over the earlier one, and the
        // result is in round order.
        Assert.Equal([new ResultadoDoRound(1, 5, 2), new ResultadoDoRound(2, 4, 6)], rounds);
        Assert.Empty(ApresentacaoDoPlacar.RoundsDisputados(null));
    }
}
