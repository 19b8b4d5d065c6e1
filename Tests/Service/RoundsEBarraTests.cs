/*
 * Exercises the rounds and life-bar services through the shared test base. One test wins a rounds
 * match by taking 2 of 3 rounds, one wins a round early on point gap, and one ends a life-bar
 * match when a bar reaches zero. The life-bar test swaps the GlobalRules singleton and restores it
 * in finally, so later tests see the original rules.
 */
using CrossCutting.Settings;
using Domain.Entities;
using Domain.Enums;
using Service;
using Xunit;

namespace Tests.Service;

public class RoundsEBarraTests : LutaDeTeste
{
    [Fact]
    public void Rounds_match_proposes_the_result_when_a_side_has_the_majority_of_rounds()
    {
        var luta = new CurrentMatch(Config(rounds: 3, segundosDoRound: 1, criterio: VictoryCriteriaEnum.Rounds));
        var servico = Servico(new MatchByRoundsService(luta, false));

        Executar(servico.Run);
        // With 1-second rounds and no scoring, round 1 runs out and is expected to go to blue.
        // That leaves blue with 1 of 3 rounds, not yet a majority, so the match goes on.
        Esperar(() => luta.CurrentRound == 2 && luta.IsReadyToStart);
        Assert.Equal(1, luta.BlueRoundsWin);
        Assert.False(luta.IsFinished);

        Executar(servico.Run);
        Esperar(() => luta.IsFinished);

        Assert.Equal((AthleteWinnerEnum.Blue, 2), (luta.AthleteWinner, luta.BlueRoundsWin));
        Assert.Equal(MotivoVitoriaEnum.RoundsVencidos, luta.MatchLogs.Single(x => x.History == LogHistoryEnum.MatchWinner).MotivoVitoria);
    }

    [Fact]
    public void Rounds_match_point_gap_wins_the_round_and_starts_the_rest()
    {
        var config = Config(rounds: 3, criterio: VictoryCriteriaEnum.Rounds);
        // One red body hit gives red 2 points, which reaches this gap of 2 and ends round 1 for
        // red.
        config.DifferentialScore = 2;
        var luta = new CurrentMatch(config);
        var servico = Servico(new MatchByRoundsService(luta, false));

        Executar(servico.Run);
        Sensor(DeviceEnum.RedBody, 50);
        Esperar(() => luta.IsRestTime);
        // Pause and resume leave the rest alone, so it never runs as round time.
        Assert.True(Ler(() => { servico.RunOrPause(); servico.RunOrPause(); return luta.IsRestTime; }));

        Assert.Equal((1, false), (luta.RedRoundsWin, luta.IsFinished));
        Assert.Equal(MotivoVitoriaEnum.DiferencaDePontos, luta.MatchLogs.Single(x => x.History == LogHistoryEnum.RoundWinner).MotivoVitoria);
    }

    [Fact]
    public void Life_bar_match_proposes_the_result_when_a_bar_is_emptied()
    {
        var regras = GlobalRules.GetInstance();
        GlobalRules.SetInstance(new GlobalRulesModel { BodyPoints = 60, JudgesCountToConfirm = 2 });
        try
        {
            var luta = new CurrentMatch(Config());
            var servico = Servico(new MatchByLifeBarService(luta, false));

            Executar(servico.Run);
            Sensor(DeviceEnum.BlueBody, 50);
            // With BodyPoints at 60, one blue body hit takes red from 100 to 40. The second hit
            // would give -20, and the assertion below expects the bar held at 0.
            Esperar(() => luta.RedLifePoints == 40);
            Assert.False(luta.IsFinished);
            Thread.Sleep(300);
            Sensor(DeviceEnum.BlueBody, 50);
            Esperar(() => luta.IsFinished);

            Assert.Equal((0, 100, AthleteWinnerEnum.Blue), (servico.RedLifePoints, servico.BlueLifePoints, luta.AthleteWinner));
            Assert.Equal(MotivoVitoriaEnum.BarraDeVida, luta.MatchLogs.Single(x => x.History == LogHistoryEnum.MatchWinner).MotivoVitoria);
        }
        finally
        {
            GlobalRules.SetInstance(regras);
        }
    }
}
