/*
 * Drives MatchByPointsService end to end through the LutaDeTeste helpers: frames are injected into
 * serial instance 0, operator answers come from the static hooks, and state is read on the
 * dispatcher. The tests cover scoring from sensors and judge majorities, gam-jeoms inside and
 * outside the late window, the golden round, and the stored result and log history. They also
 * cover result proposals the operator undoes, round corrections, copy-based scoreboard edits and
 * video replay quotas. Tests that swap a static hook either rely on the base class to reset it or
 * restore it themselves in finally.
 */
using Data;
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;
using Service;
using Xunit;

namespace Tests.Service;

public class PontosTests : LutaDeTeste
{
    [Fact]
    public void Points_match_from_sensor_and_judge_frames_to_the_stored_result()
    {
        var fightId = NovaLutaNoBanco();
        // FightId links the match to the database row, so logs and the result are written for it.
        var luta = new CurrentMatch(Config()) { FightId = fightId };
        var servico = Servico(new MatchByPointsService(luta, false));

        Executar(servico.Run);
        // A body hit of 50 is expected to give blue the 2 body points.
        Sensor(DeviceEnum.BlueBody, 50);
        Esperar(() => luta.TotalBluePoints == 2);

        // One judge is not a majority.
        Sensor(DeviceEnum.Judge1, 3);
        Esperar(() => luta.JudgeRedPunch.Count == 1);
        Assert.Equal(0, Ler(() => luta.TotalRedPoints));
        // A second judge on the same punch makes a majority, and the point is given.
        Sensor(DeviceEnum.Judge2, 3);
        Esperar(() => luta.TotalRedPoints == 1);

        // Turning body kick: the sensor's body point, then the judges' technical votes.
        Sensor(DeviceEnum.RedBody, 50);
        Esperar(() => luta.TotalRedPoints == 3);
        Sensor(DeviceEnum.Judge1, 2);
        Sensor(DeviceEnum.Judge3, 2);
        // The two judges' technical votes add BodyTech's 2 points on top of the body point, taking
        // red from 3 to 5.
        Esperar(() => luta.TotalRedPoints == 5);
        Assert.Equal([HitEnum.Punch, HitEnum.Body, HitEnum.BodyTech], Ler(() => luta.RedHits.ToList()));

        // A gam-jeom in the last seconds gives the opponent the late extra point.
        Executar(() =>
        {
            // Paused so the clock does not move while CurrentTime is set to one second, inside the
            // 10-second late window from Config.
            servico.RunOrPause();
            luta.CurrentTime = new DateTime().AddSeconds(1);
            servico.AddBlueGamJeom();
            servico.RunOrPause();
        });
        // The late gam-jeom is worth GamJeomLatePoints, 2, to red: 5 becomes 7.
        Assert.Equal(7, Ler(() => luta.TotalRedPoints));

        // Time runs out: the referee is asked for the round, then the operator confirms.
        Esperar(() => luta.IsFinished);
        Assert.Equal(AthleteWinnerEnum.Red, luta.AthleteWinner);

        ResultadoDaLuta? resultado = null;
        // Writes are asynchronous, so the test waits until the result row exists and every
        // in-memory log is stored.
        Esperar(() =>
        {
            using var banco = new BaseContext();
            resultado = banco.ResultadosDasLutas.SingleOrDefault(x => x.FightId == fightId);
            return resultado != null && new MatchLogService().ObterLogsDaLuta(fightId).Count == luta.MatchLogs.Count;
        });
        Assert.Equal((AthleteWinnerEnum.Red, MotivoVitoriaEnum.MaisPontos, "PTF", 2, 7), (resultado!.Vencedor, resultado.Motivo, resultado.CodigoDecisao, resultado.PontosAzul, resultado.PontosVermelho));

        var historico = new MatchLogService().ObterLogsDaLuta(fightId).Select(x => x.History).ToList();
        Assert.Equal(LogHistoryEnum.RoundStarted, historico[0]);
        Assert.Contains(LogHistoryEnum.Hardware, historico);
        Assert.Contains(LogHistoryEnum.Joystick, historico);
        // The proposal, round winner, match winner and end logs are the last four, in that order.
        Assert.Equal([LogHistoryEnum.ResultadoProposto, LogHistoryEnum.RoundWinner, LogHistoryEnum.MatchWinner, LogHistoryEnum.EndMatch], historico.TakeLast(4));
        // Fight -1 has no logs and is expected to be filtered out.
        Assert.Contains(fightId, new MatchLogService().ObterLutasComLog([fightId, -1]));
    }

    [Fact]
    public void A_tied_last_round_goes_to_the_golden_round_and_its_points_limit_ends_it()
    {
        // One round of one second with no points ends tied.
        var luta = new CurrentMatch(Config(segundosDoRound: 1));
        var servico = Servico(new MatchByPointsService(luta, false));
        var perguntas = 0;
        MatchServiceBase.RequestRoundWinner = _ => { perguntas++; return AthleteWinnerEnum.Blue; };

        Executar(servico.Run);
        // A tie in the last round moves to a second, golden round that waits to start, with the
        // 30-second clock from Config.
        Esperar(() => luta.CurrentRound == 2 && luta.IsReadyToStart);
        Assert.True(luta.IsGoldenRound);
        Assert.Equal(30, luta.CurrentTime.Second);

        Executar(servico.Run);
        Sensor(DeviceEnum.RedBody, 50);
        // The first point in the golden round ends it at once.
        Esperar(() => luta.IsFinished);

        // No one is asked for the round winner when the golden round's points limit decides it.
        Assert.Equal(0, perguntas);
        Assert.Equal(AthleteWinnerEnum.Red, luta.AthleteWinner);
        Assert.Equal(LogHistoryEnum.RoundWinner, luta.MatchLogs.Single(x => x.MotivoVitoria == MotivoVitoriaEnum.LimiteGoldenRound && x.History != LogHistoryEnum.ResultadoProposto && x.History != LogHistoryEnum.MatchWinner).History);
    }

    [Fact]
    public void Gam_jeom_outside_the_late_window_gives_one_point_and_an_explicit_two_gives_two()
    {
        var luta = new CurrentMatch(Config());
        var servico = Servico(new MatchByPointsService(luta, false));

        Executar(() =>
        {
            servico.Run();
            // With the full minute on the clock, this gam-jeom is outside the late window and
            // gives blue 1 point.
            servico.AddRedGamJeom();
            // An explicit 2 adds 2 more and counts as a late gam-jeom: blue 3, two gam-jeoms, one
            // of them late.
            servico.AddRedGamJeom(2);
        });
        Assert.Equal((3, 2, 1), Ler(() => (luta.TotalBluePoints, luta.RedGamJeom, luta.RedLateGamJeomCount)));
        // Values above 2 are rejected.
        Assert.Throws<ArgumentOutOfRangeException>(() => Executar(() => servico.AddRedGamJeom(3)));
        // Removing undoes the last gam-jeom, the explicit 2: blue 1, one gam-jeom, no late ones.
        Executar(servico.RemoveRedGamJeom);
        Assert.Equal((1, 1, 0), Ler(() => (luta.TotalBluePoints, luta.RedGamJeom, luta.RedLateGamJeomCount)));

        // With no late extra configured, removing an explicit two still takes back its extra point.
        var config = Config();
        config.GamJeomLatePoints = 1;
        var semExtra = new CurrentMatch(config);
        var outro = Servico(new MatchByPointsService(semExtra, false));
        Executar(() =>
        {
            outro.Run();
            outro.AddBlueGamJeom(2);
            outro.RemoveBlueGamJeom();
        });
        Assert.Equal((0, 0, 0), Ler(() => (semExtra.TotalRedPoints, semExtra.BlueGamJeom, semExtra.BlueLateGamJeomCount)));
    }

    [Fact]
    public void A_failed_write_of_the_result_is_reported()
    {
        var config = Config();
        // With a limit of one gam-jeom, the first one ends the match and triggers the result
        // write.
        config.MaxGamJeom = 1;
        var luta = new CurrentMatch(config) { FightId = -1 };
        var servico = Servico(new MatchByPointsService(luta, false));
        var falhas = new System.Collections.Concurrent.ConcurrentBag<string>();
        Action<Exception> avisar = erro => falhas.Add(erro.Message);
        // The original hooks are kept so finally can restore them for later tests; below, log
        // writes are dropped and the result write throws.
        var (gravarLogs, gravarResultado) = (MatchServiceBase.GravarLogs, MatchServiceBase.GravarResultado);
        MatchServiceBase.FalhaAoGravar += avisar;
        MatchServiceBase.GravarLogs = _ => Task.CompletedTask;
        MatchServiceBase.GravarResultado = _ => throw new IOException("resultado");
        try
        {
            Executar(() =>
            {
                servico.Run();
                servico.AddRedGamJeom();
            });
            // The failure is expected to reach FalhaAoGravar subscribers with the exception's
            // message.
            Esperar(() => falhas.Contains("resultado"));
        }
        finally
        {
            MatchServiceBase.FalhaAoGravar -= avisar;
            (MatchServiceBase.GravarLogs, MatchServiceBase.GravarResultado) = (gravarLogs, gravarResultado);
        }
    }

    [Fact]
    public void Reaching_the_gam_jeom_limit_proposes_and_the_operator_can_undo()
    {
        var config = Config();
        config.MaxGamJeom = 1;
        var luta = new CurrentMatch(config);
        var servico = Servico(new MatchByPointsService(luta, false));
        PropostaDeResultado? proposta = null;
        // The operator answers VoltarALuta, rejecting the proposed result.
        MatchServiceBase.SolicitarDecisaoFinal = p => { proposta = p; return DecisaoDoOperador.VoltarALuta; };

        Executar(() =>
        {
            servico.Run();
            servico.AddRedGamJeom();
        });

        Assert.Equal((AthleteWinnerEnum.Blue, MotivoVitoriaEnum.GamJeomMaximo), (proposta!.Vencedor, proposta.Motivo));
        // Undoing leaves the match paused, no round won and no proposal pending.
        Assert.Equal((MatchStatusEnum.Paused, 0, (PropostaDeResultado?)null), Ler(() => (luta.MatchStatus, luta.BlueRoundsWin, servico.ResultadoProposto)));
        Assert.Equal(LogHistoryEnum.ResultadoDesfeito, luta.MatchLogs[^1].History);
        // With nothing proposed, confirming a result throws.
        Assert.Throws<InvalidOperationException>(() => Executar(() => servico.ConfirmarResultado(AthleteWinnerEnum.Blue, MotivoVitoriaEnum.GamJeomMaximo)));
    }

    [Fact]
    public void A_round_correction_pauses_the_match_until_it_is_done_and_the_round_is_asked_again()
    {
        var luta = new CurrentMatch(Config(segundosDoRound: 1));
        var servico = Servico(new MatchByPointsService(luta, false));
        // The first answer asks for a correction and the second gives blue the round; the Blue
        // value converts to a RespostaDoRound.
        var respostas = new Queue<RespostaDoRound>([RespostaDoRound.Correcao(), AthleteWinnerEnum.Blue]);
        MatchServiceBase.RequestRoundWinner = _ => respostas.Dequeue();
        MatchServiceBase.SolicitarCorrecaoDoRound = () => { };

        Executar(servico.Run);
        Sensor(DeviceEnum.BlueBody, 50);
        Esperar(() => servico.RoundEmCorrecao);
        // Starting is refused while the round is under correction, so the match stays paused.
        Executar(servico.RunOrPause);
        Assert.Equal(MatchStatusEnum.Paused, Ler(() => luta.MatchStatus));
        Assert.Contains(luta.MatchLogs, x => x.History == LogHistoryEnum.RoundEmCorrecao);

        // Finishing the correction asks for the round again, which takes the second answer and
        // ends the match.
        Executar(servico.ConcluirCorrecaoDoRound);

        Assert.True(Ler(() => luta.IsFinished));
        Assert.Equal(AthleteWinnerEnum.Blue, luta.AthleteWinner);
        // The empty queue shows the round was asked exactly twice.
        Assert.Empty(respostas);
    }

    [Fact]
    public void Scoreboard_copy_edit_is_applied_to_the_real_match_only()
    {
        var luta = new CurrentMatch(Config());
        var servico = Servico(new MatchByPointsService(luta, false));
        Executar(servico.Run);
        // The clone is taken on the dispatcher, and a second service in copy mode edits it.
        var copia = (CurrentMatch)Ler(luta.Clone);
        var placar = Servico(new MatchByPointsService(copia, true));

        // A head point on the copy gives it 3 while the real match stays at 0.
        Executar(() => placar.AddBlueHeadPoint(false));
        Assert.Equal((3, 0), Ler(() => (copia.TotalBluePoints, luta.TotalBluePoints)));
        // The copy's own service cannot apply an edit.
        Assert.Throws<InvalidOperationException>(() => Executar(() => placar.AplicarEdicaoDoPlacar(copia, placar.LogsDaEdicao)));

        // The real match's service takes the copy's state and logs the edit.
        Executar(() => servico.AplicarEdicaoDoPlacar(copia, placar.LogsDaEdicao));

        Assert.Equal(3, Ler(() => luta.TotalBluePoints));
        Assert.Equal([HitEnum.Head], luta.BlueHits);
        Assert.Equal(LogHistoryEnum.AddScoreboard, luta.MatchLogs[^1].History);
    }

    [Fact]
    public void Video_replay_runs_one_at_a_time_and_only_a_rejection_spends_the_quota()
    {
        var luta = new CurrentMatch(Config());
        var servico = Servico(new MatchByPointsService(luta, false));
        var situacoes = new List<SituacaoDoReplay>();
        servico.ReplayAlterado += situacoes.Add;
        Executar(servico.Run);

        // A request pauses the match and blocks a second request until it is concluded.
        Assert.True(Ler(() => servico.IniciarReplay(AthleteWinnerEnum.Blue)));
        Assert.True(luta.IsPaused);
        Assert.False(Ler(() => servico.IniciarReplay(AthleteWinnerEnum.Red)));
        Executar(() => servico.ConcluirReplay(ResultadoDoReplayEnum.Rejeitado));
        // A rejection spends blue's quota, so blue cannot ask again.
        Assert.False(Ler(() => servico.IniciarReplay(AthleteWinnerEnum.Blue)));

        Assert.True(Ler(() => servico.IniciarReplay(AthleteWinnerEnum.Red)));
        // An accepted review leaves red's quota as it was.
        Executar(() => servico.ConcluirReplay(ResultadoDoReplayEnum.Aceito));

        Assert.Equal((0, 1), (luta.CotaDeVideoAzul, luta.CotaDeVideoVermelho));
        // ReplayAlterado reports each stage, under review and then the outcome, for both requests.
        Assert.Equal([EtapaDoReplayEnum.EmAnalise, EtapaDoReplayEnum.Rejeitado, EtapaDoReplayEnum.EmAnalise, EtapaDoReplayEnum.Aceito], situacoes.Select(x => x.Etapa));
        Assert.Contains(luta.MatchLogs, x => x.History == LogHistoryEnum.ReplayRejeitado && x.Athlete == AthleteWinnerEnum.Blue);
    }
}
