/*
 * Exercises the rule helpers that decide scoring and outcomes: label language, decision codes and
 * operator options, tie-breaks, judge vote windows, technical kicks, repeat limiting, replay quota
 * and resuming from a snapshot. Each test builds a fresh CurrentMatch or helper and passes
 * explicit timestamps, so no result depends on the clock. The language test changes the static
 * GlobalRules and restores it in finally, so that later tests see the rules they expect.
 */
using CrossCutting.Settings;
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;
using Xunit;

namespace Tests.CrossCutting;

public class RegrasTests
{
    /// <summary>
    /// Three rounds and a gam-jeom cap of 5. Everything else keeps the CurrentMatch defaults.
    /// </summary>
    private static CurrentMatch NovaLuta() => new(new MatchConfiguration { Rounds = 3, MaxGamJeom = 5 });

    [Fact]
    public void Match_log_texts_follow_the_language_in_GlobalRules()
    {
        var log = new MatchLog { History = LogHistoryEnum.RoundRunning, Hit = HitEnum.BodyTech, MotivoVitoria = MotivoVitoriaEnum.MaisPontos };
        var antes = GlobalRules.GetInstance();
        try
        {
            var textos = new[] { LanguageEnum.Portuguese, LanguageEnum.English, LanguageEnum.Spanish }.Select(idioma =>
            {
                // A rules model with only Language set is enough, because the log texts read the
                // language from GlobalRules each time a property is read.
                GlobalRules.SetInstance(new GlobalRulesModel { Language = idioma });
                return (log.EventoTexto, log.GolpeTexto, log.MotivoVitoriaTexto);
            }).ToList();

            Assert.Equal(("Round retomado", "Tronco com giro", "Mais pontos"), textos[0]);
            Assert.Equal(("Round resumed", "Turning body", "More points"), textos[1]);
            Assert.Equal(("Round reanudado", "Tronco con giro", "Más puntos"), textos[2]);
        }
        finally
        {
            GlobalRules.SetInstance(antes);
        }
    }

    [Fact]
    public void Decision_codes_collapse_tie_breaks_and_fall_back_to_review()
    {
        // Both the tie-break by first hit and the win by rounds map to PTF. A reason with no code
        // of its own, and null, fall back to REV.
        Assert.Equal("PTF", CodigoDeDecisao.De(MotivoVitoriaEnum.DesempatePorPrimeiroHit));
        Assert.Equal("PTF", CodigoDeDecisao.De(MotivoVitoriaEnum.RoundsVencidos));
        Assert.Equal("PUN", CodigoDeDecisao.De(MotivoVitoriaEnum.GamJeomMaximo));
        Assert.Equal("REV", CodigoDeDecisao.De(MotivoVitoriaEnum.BarraDeVida));
        Assert.Equal("REV", CodigoDeDecisao.De(null));
    }

    [Fact]
    public void Operator_options_depend_on_criterion_proposal_and_winner()
    {
        // For a withdrawal under the rounds criterion, exactly these four reasons are offered, in
        // this order.
        Assert.Equal(
            [MotivoVitoriaEnum.Desistencia, MotivoVitoriaEnum.InterrupcaoPeloArbitro, MotivoVitoriaEnum.Desclassificacao, MotivoVitoriaEnum.DesclassificacaoPorConduta],
            CodigoDeDecisao.Opcoes(MotivoVitoriaEnum.Desistencia, VictoryCriteriaEnum.Rounds));
        Assert.Equal(MotivoVitoriaEnum.RoundsVencidos, CodigoDeDecisao.Opcoes(MotivoVitoriaEnum.RoundsVencidos, VictoryCriteriaEnum.Rounds)[0]);
        // MaisPontos is not offered under the rounds criterion, even when it is the proposal.
        Assert.DoesNotContain(MotivoVitoriaEnum.MaisPontos, CodigoDeDecisao.Opcoes(MotivoVitoriaEnum.MaisPontos, VictoryCriteriaEnum.Rounds));

        var pontos = CodigoDeDecisao.Opcoes(MotivoVitoriaEnum.DesempatePorTecnica, VictoryCriteriaEnum.Points);
        // The proposed reason comes first, among ten options under the points criterion.
        Assert.Equal(MotivoVitoriaEnum.DesempatePorTecnica, pontos[0]);
        Assert.Equal(10, pontos.Count);

        // The score-bound reasons are locked to the suggested winner.
        var contraOPlacar = CodigoDeDecisao.Opcoes(MotivoVitoriaEnum.MaisPontos, VictoryCriteriaEnum.Points, AthleteWinnerEnum.Red, AthleteWinnerEnum.Blue);
        Assert.DoesNotContain(MotivoVitoriaEnum.MaisPontos, contraOPlacar);
        Assert.Contains(MotivoVitoriaEnum.DecisaoDeSuperioridade, contraOPlacar);
        // With None as the last winner argument, MaisPontos is not allowed for blue.
        Assert.False(CodigoDeDecisao.Permitida(MotivoVitoriaEnum.MaisPontos, AthleteWinnerEnum.Blue, AthleteWinnerEnum.None));
    }

    [Fact]
    public void Tie_break_takes_the_first_criterion_that_separates_the_sides()
    {
        // Points are tied 4-4. Red has a head kick and a punch, while blue has one turning body
        // kick. The first criterion does not separate the sides and the second, technique, does,
        // so blue wins despite having fewer hits.
        var luta = NovaLuta();
        luta.BluePoints = 4;
        luta.RedPoints = 4;
        luta.RegistrarGolpe(AthleteWinnerEnum.Red, HitEnum.Head);
        luta.RegistrarGolpe(AthleteWinnerEnum.Red, HitEnum.Punch);
        luta.RegistrarGolpe(AthleteWinnerEnum.Blue, HitEnum.BodyTech);

        var decisao = AvaliadorDeDesempate.Decidir(luta);

        Assert.Equal((AthleteWinnerEnum.Blue, MotivoVitoriaEnum.DesempatePorTecnica), (decisao.Vencedor, decisao.Motivo));
        Assert.Equal(AvaliadorDeDesempate.OrdemDosCriterios, decisao.Linhas.Select(x => x.Motivo));
        Assert.Equal([false, true, false, false, false, false], decisao.Linhas.Select(x => x.Decisiva));
        // A fresh match has nothing to compare, so every criterion ties.
        Assert.True(AvaliadorDeDesempate.Decidir(NovaLuta()).EhEmpateTotal);
    }

    [Fact]
    public void Golden_round_tie_break_counts_punch_hits_rounds_then_fewer_gam_jeom()
    {
        var punhos = NovaLuta();
        punhos.RegistrarGolpe(AthleteWinnerEnum.Blue, HitEnum.Punch);
        punhos.RegistrarGolpe(AthleteWinnerEnum.Blue, HitEnum.Punch);
        punhos.RegistrarGolpe(AthleteWinnerEnum.Red, HitEnum.Punch);
        punhos.RegistrarGolpe(AthleteWinnerEnum.Red, HitEnum.Hit);
        Assert.Equal((AthleteWinnerEnum.Red, MotivoVitoriaEnum.DesempatePorGolpes), AvaliadorDeDesempate.DecidirGoldenRound(punhos) is var a ? (a.Vencedor, a.Motivo) : default);

        var punicoes = NovaLuta();
        // Rounds split one each, 3-1 for blue and 1-3 for red. The fourth line shows 3 for blue
        // and 2 for red, which matches the last two round fields summed (0+1 and 2+0) plus blue's
        // 2 match gam-jeom. Fewer gam-jeom then decides for red.
        punicoes.PlacaresDosRounds.Add(new PlacarDoRound(1, 3, 1, 0, 2));
        punicoes.PlacaresDosRounds.Add(new PlacarDoRound(2, 1, 3, 1, 0));
        punicoes.BlueGamJeom = 2;
        var b = AvaliadorDeDesempate.DecidirGoldenRound(punicoes);
        Assert.Equal((AthleteWinnerEnum.Red, MotivoVitoriaEnum.DesempatePorGamJeom), (b.Vencedor, b.Motivo));
        Assert.Equal((3, 2), (b.Linhas[3].Azul, b.Linhas[3].Vermelho));
    }

    [Fact]
    public void Judges_window_takes_one_vote_per_judge_confirms_once_and_expires()
    {
        var inicio = new DateTime(2026, 1, 1, 10, 0, 0);
        // A one-second window. Judge 1's repeat vote inside it is rejected, so the quorum of 2 is
        // reached only when judge 2 votes. The confirmation then succeeds once, and a second try
        // fails.
        var janela = new ValidadorDeVotoDeJuizes(TimeSpan.FromSeconds(1));

        Assert.True(janela.Registrar(DeviceEnum.Judge1, inicio));
        Assert.False(janela.Registrar(DeviceEnum.Judge1, inicio.AddMilliseconds(100)));
        Assert.False(janela.TentarConfirmar(2));
        Assert.True(janela.Registrar(DeviceEnum.Judge2, inicio.AddMilliseconds(200)));
        Assert.True(janela.TentarConfirmar(2));
        Assert.False(janela.TentarConfirmar(2));

        // A confirmed window restarts when a judge votes again.
        Assert.True(janela.Registrar(DeviceEnum.Judge1, inicio.AddMilliseconds(300)));
        Assert.Equal([DeviceEnum.Judge1], janela.Votos);
        // 1300 ms is one second after the vote at 300 ms, so the window expires and the votes
        // clear. With no votes, even a quorum of 0 counts as not reached.
        Assert.True(janela.Expirar(inicio.AddMilliseconds(1300)));
        Assert.Empty(janela.Votos);
        Assert.False(janela.AtingiuQuorum(0));
    }

    [Fact]
    public void Technical_kick_needs_the_votes_and_a_recent_impact()
    {
        var inicio = new DateTime(2026, 1, 1, 10, 0, 0);
        var tecnico = new ValidadorDeGolpeTecnico(TimeSpan.FromSeconds(1));

        // Votes without an impact yield nothing. A head impact and then a body impact within one
        // second of the votes become HeadTech and BodyTech, in impact order.
        tecnico.RegistrarVoto(DeviceEnum.Judge1, inicio);
        tecnico.RegistrarVoto(DeviceEnum.Judge2, inicio);
        Assert.Empty(tecnico.Avaliar(inicio, 2));

        tecnico.RegistrarImpacto(HitEnum.Head, inicio.AddMilliseconds(100));
        tecnico.RegistrarImpacto(HitEnum.Body, inicio.AddMilliseconds(200));
        Assert.Equal([HitEnum.HeadTech, HitEnum.BodyTech], tecnico.Avaliar(inicio.AddMilliseconds(300), 2));

        // This impact lands 2 s before the new votes, outside the one-second window, so it is
        // ignored.
        tecnico.RegistrarImpacto(HitEnum.Body, inicio.AddSeconds(5));
        tecnico.RegistrarVoto(DeviceEnum.Judge1, inicio.AddSeconds(7));
        tecnico.RegistrarVoto(DeviceEnum.Judge3, inicio.AddSeconds(7));
        Assert.Empty(tecnico.Avaliar(inicio.AddSeconds(7), 2));
    }

    [Fact]
    public void Repeat_limiter_accepts_again_one_interval_after_the_last_accepted()
    {
        var inicio = new DateTime(2026, 1, 1);
        var limitador = new LimitadorDeRepeticao(TimeSpan.FromMilliseconds(500));

        // An acceptance at 0 ms blocks further acceptances until 500 ms, and 500 ms itself is
        // accepted. After Reiniciar, 501 ms is accepted although it is only 1 ms after the last
        // acceptance.
        Assert.True(limitador.Aceitar(inicio));
        Assert.False(limitador.Aceitar(inicio.AddMilliseconds(499)));
        Assert.True(limitador.Aceitar(inicio.AddMilliseconds(500)));
        limitador.Reiniciar();
        Assert.True(limitador.Aceitar(inicio.AddMilliseconds(501)));
    }

    [Fact]
    public void Replay_quota_is_spent_only_by_a_rejection()
    {
        var luta = NovaLuta();
        // A new match with the default status allows no request. Once the match is paused, blue
        // may request a replay, but None may not.
        Assert.False(ReplayDeVideo.PodeSolicitar(luta, AthleteWinnerEnum.Blue));
        luta.MatchStatus = MatchStatusEnum.Paused;
        Assert.True(ReplayDeVideo.PodeSolicitar(luta, AthleteWinnerEnum.Blue));
        Assert.False(ReplayDeVideo.PodeSolicitar(luta, AthleteWinnerEnum.None));
        Assert.False(ReplayDeVideo.BotaoHabilitado(luta, AthleteWinnerEnum.Red, AthleteWinnerEnum.Blue));

        // Only a rejection spends quota, and the quota stops at 0. An accepted or absent result
        // keeps it. A quota of 12 is capped at 9.
        Assert.Equal(0, ReplayDeVideo.CotaApos(1, ResultadoDoReplayEnum.Rejeitado));
        Assert.Equal(0, ReplayDeVideo.CotaApos(0, ResultadoDoReplayEnum.Rejeitado));
        Assert.Equal(1, ReplayDeVideo.CotaApos(1, ResultadoDoReplayEnum.Aceito));
        Assert.Equal(1, ReplayDeVideo.CotaApos(1, null));
        Assert.Equal(EtapaDoReplayEnum.Cancelado, ReplayDeVideo.EtapaApos(null));
        Assert.Equal(9, ReplayDeVideo.NormalizarCota(12));
    }

    [Fact]
    public void Snapshot_captures_a_copy_and_rebuilds_the_match_paused()
    {
        var luta = new CurrentMatch(new MatchConfiguration { Rounds = 3, RoundTime = new DateTime().AddMinutes(2), CotaDeVideo = 2, VictoryCriteria = VictoryCriteriaEnum.Points })
        {
            IsConfigured = true, FightId = 7, BlueName = "Ana", BluePoints = 5, RedGamJeom = 1,
            CurrentRound = 2, MatchStatus = MatchStatusEnum.Running
        };
        luta.RegistrarGolpe(AthleteWinnerEnum.Blue, HitEnum.Body);
        luta.BlueRoundsWinList.Add(1);

        // The snapshot is taken before BlueHits is cleared, and the rebuilt match still has the
        // body hit, so Capturar keeps its own copy of the list.
        var retrato = RetratoDaLuta.Capturar(luta, DateTime.UtcNow);
        luta.BlueHits.Clear();
        var retomada = retrato.ParaLuta();

        Assert.True(RetomadaDeLuta.PodeRetomar(retrato));
        Assert.Equal([HitEnum.Body], retomada.BlueHits);
        // TotalBluePoints of 6 is the 5 points plus 1 from red's gam-jeom. The registered body hit
        // adds nothing to the total here.
        Assert.Equal((5, 1, 6, 2, 7, "Ana"), (retomada.BluePoints, retomada.RedGamJeom, retomada.TotalBluePoints, retomada.CurrentRound, retomada.FightId!.Value, retomada.BlueName));
        Assert.Equal(MatchStatusEnum.Paused, retomada.MatchStatus);
        Assert.Equal(new DateTime().AddMinutes(2), retomada.MatchConfiguration.RoundTime);
        Assert.Equal(1, retomada.BlueRoundsWin);
        // The resumed match comes back paused and therefore not ready. A ReadyToStart snapshot
        // resumes ready instead.
        Assert.False(retomada.IsReady);
    }

    [Fact]
    public void Only_a_current_configured_unfinished_snapshot_resumes()
    {
        // A finished snapshot, one with Versao 2 and null are all refused.
        Assert.False(RetomadaDeLuta.PodeRetomar(new RetratoDaLuta { IsConfigured = true, MatchStatus = MatchStatusEnum.Finished }));
        Assert.False(RetomadaDeLuta.PodeRetomar(new RetratoDaLuta { IsConfigured = true, MatchStatus = MatchStatusEnum.Paused, Versao = 2 }));
        Assert.False(RetomadaDeLuta.PodeRetomar(null));
        // ReadyToStart is kept on resume. Of the statuses checked, only rest time advances to the
        // next round.
        Assert.Equal(MatchStatusEnum.ReadyToStart, RetomadaDeLuta.StatusAoRetomar(MatchStatusEnum.ReadyToStart));
        Assert.True(new RetratoDaLuta { IsConfigured = true, MatchStatus = MatchStatusEnum.ReadyToStart }.ParaLuta().IsReady);
        Assert.True(RetomadaDeLuta.AvancaParaProximoRound(MatchStatusEnum.RestTime));
        Assert.False(RetomadaDeLuta.AvancaParaProximoRound(MatchStatusEnum.Paused));
    }
}
