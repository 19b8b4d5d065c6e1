/*
 * Checks that a running match's snapshot survives a restart and resumes, that one taken in the
 * rest resumes at the next round, that an unreadable snapshot file is renamed aside, and that a
 * finished match removes its snapshot. Saving goes through a background guard wrapping a file
 * guard, set in the static MatchServiceBase.GuardaDeRetrato. Each test calls Esvaziar before
 * loading, and the assertions rely on the file holding what was queued. Every instance gets its
 * own temp folder, which Dispose deletes.
 */
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;
using Service;
using Service.Retomada;
using Xunit;

namespace Tests.Service;

public class RetomadaTests : LutaDeTeste
{
    /// <summary>
    /// A fresh GUID per test instance keeps the snapshot files of tests run side by side apart.
    /// </summary>
    private readonly string _pasta = Path.Combine(Path.GetTempPath(), $"retrato-{Guid.NewGuid():N}");

    public override void Dispose()
    {
        base.Dispose();
        // Only some tests create the folder, so it is checked before the recursive delete.
        if (Directory.Exists(_pasta))
            Directory.Delete(_pasta, true);
    }

    [Fact]
    public void A_snapshot_saved_while_running_is_loaded_after_a_restart_and_resumed()
    {
        using var guarda = new GuardaDeRetratoEmSegundoPlano(new GuardaDeRetratoEmArquivo(_pasta));
        MatchServiceBase.GuardaDeRetrato = guarda;
        var luta = new CurrentMatch(Config(rounds: 3)) { IsConfigured = true, BlueName = "Ana" };
        var servico = Servico(new MatchByPointsService(luta, false));

        Executar(servico.Run);
        Sensor(DeviceEnum.BlueHead, 50);
        Esperar(() => luta.TotalBluePoints == 3);
        // Disposing the service and then emptying the guard stands in for a shutdown that has
        // written its last snapshot.
        Executar(servico.Dispose);
        guarda.Esvaziar();

        // After a restart: a new file guard over the same folder.
        var retrato = new GuardaDeRetratoEmArquivo(_pasta).Carregar();
        Assert.True(RetomadaDeLuta.PodeRetomar(retrato));
        var retomada = retrato!.ParaLuta();
        var novo = Servico(new MatchByPointsService(retomada, false));
        Executar(() => novo.ConcluirRetomada(retrato));

        Assert.Equal((MatchStatusEnum.Paused, 3, "Ana"), Ler(() => (retomada.MatchStatus, retomada.TotalBluePoints, retomada.BlueName)));
        Assert.Equal(LogHistoryEnum.LutaRetomada, retomada.MatchLogs[^1].History);
        Executar(novo.RunOrPause);
        Assert.True(Ler(() => retomada.IsRunning));
    }

    [Fact]
    public void A_snapshot_taken_in_the_rest_resumes_at_the_next_round()
    {
        // The snapshot holds four blue points in round 1 of 3, taken in RestTime. Resuming is
        // expected to give round 2, ready to start, with the running total back at 0 and the 4
        // kept as round 1's only score.
        var luta = new CurrentMatch(Config(rounds: 3)) { IsConfigured = true, BluePoints = 4, MatchStatus = MatchStatusEnum.RestTime };
        var retrato = RetratoDaLuta.Capturar(luta, DateTime.UtcNow);
        var retomada = retrato.ParaLuta();
        var servico = Servico(new MatchByPointsService(retomada, false));

        Executar(() => servico.ConcluirRetomada(retrato));

        Assert.Equal((2, MatchStatusEnum.ReadyToStart, 0), Ler(() => (retomada.CurrentRound, retomada.MatchStatus, retomada.TotalBluePoints)));
        Assert.Equal(4, retomada.PlacaresDosRounds.Single().PontosAzul);
    }

    [Fact]
    public void A_corrupt_snapshot_is_set_aside()
    {
        var guarda = new GuardaDeRetratoEmArquivo(_pasta);
        Directory.CreateDirectory(_pasta);
        File.WriteAllText(guarda.Arquivo, "{ nao e um retrato");

        Assert.Null(guarda.Carregar());
        Assert.False(File.Exists(guarda.Arquivo));
        Assert.True(File.Exists(guarda.Arquivo + ".corrompido"));
    }

    [Fact]
    public void A_finished_match_deletes_its_snapshot()
    {
        var guarda = new GuardaDeRetratoEmSegundoPlano(new GuardaDeRetratoEmArquivo(_pasta));
        MatchServiceBase.GuardaDeRetrato = guarda;
        var config = Config();
        config.MaxGamJeom = 1;
        var luta = new CurrentMatch(config) { IsConfigured = true };
        var servico = Servico(new MatchByPointsService(luta, false));

        Executar(servico.Run);
        guarda.Esvaziar();
        Assert.NotNull(guarda.Carregar());
        Executar(() => servico.AddBlueGamJeom());
        Assert.True(Ler(() => luta.IsFinished));

        Assert.Null(guarda.Carregar());
    }
}
