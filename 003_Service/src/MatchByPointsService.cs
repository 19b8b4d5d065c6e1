/*
 * Decides points-mode bouts by checking, in order, the golden-round target, the maximum gam-jeom,
 * the point differential near the end, and finally a tiebreak at 0:00 of the deciding round.
 * WinnerRound zeroes the clock and runs these checks. If no result was proposed and no final
 * decision or round correction is pending, it advances: to a golden round after the last regular
 * round, and to rest time otherwise. IniciarGoldenRound saves the round score and then resets
 * points, hits and penalties, so golden-round totals start from zero. Manual wins go through
 * ProporVitoria, which records the round before proposing the result.
 */
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;

namespace Service
{
    public class MatchByPointsService : MatchServiceBase
    {
        /// <summary>
        /// Used when the configured golden-round target is zero or negative.
        /// </summary>
        private const int PontosGoldenRoundPadrao = 2;

        public MatchByPointsService(CurrentMatch currentMatch, bool isScoreboard)
            : base(currentMatch, isScoreboard) { }

        /// <summary>
        /// The deciding round is the golden round or any round at or past the configured count. For
        /// example, with Rounds set to 3, rounds 3 and above qualify.
        /// </summary>
        private bool EstaNoRoundDecisivo => _currentMatch.IsGoldenRound || _currentMatch.CurrentRound >= _currentMatch.MatchConfiguration.Rounds;

        private bool TempoZerado =>
            _currentMatch.CurrentTime.Minute == 0 && _currentMatch.CurrentTime.Second == 0;

        private int PontosParaEncerrarGoldenRound =>
            _currentMatch.MatchConfiguration.PontosGoldenRound > 0
                ? _currentMatch.MatchConfiguration.PontosGoldenRound
                : PontosGoldenRoundPadrao;

        protected override void WinnerRound()
        {
            _currentMatch.CurrentTime = default;
            // If PropostasDeResultado differs after the check, VerifyEndRound proposed a result
            // and the bout must not advance.
            var propostasAntes = PropostasDeResultado;
            VerifyEndRound();
            if (PropostasDeResultado == propostasAntes && !LutaEmDecisaoFinal && !RoundEmCorrecao)
            {
                // A golden round that ends without a proposal gets no rest time and no further
                // round.
                if (_currentMatch.IsGoldenRound)
                {
                    return;
                }
                // After the last regular round the golden round is set up, and rest time still
                // follows because there is no return here.
                if (_currentMatch.CurrentRound >= _currentMatch.MatchConfiguration.Rounds)
                {
                    IniciarGoldenRound();
                }

                RestTime();
            }
        }

        private void ConfirmarDecisaoDoRoundDecisivo(DecisaoDeDesempate decisao)
        {
            // On a total tie, AthleteWinning is refreshed so the display updates before the
            // referee is asked to confirm.
            if (decisao.EhEmpateTotal)
            {
                _currentMatch.OnPropertyChanged(nameof(_currentMatch.AthleteWinning));
            }

            ConfirmarVencedorComArbitro(decisao);
        }

        private void IniciarGoldenRound()
        {
            // The regular round's score is stored before the counters below are cleared, otherwise
            // it would be lost.
            _currentMatch.RegistrarPlacarDoRound();
            _currentMatch.IsGoldenRound = true;
            _currentMatch.BlueHits.Clear();
            _currentMatch.RedHits.Clear();
            _currentMatch.SequenciaDeGolpes.Clear();
            _currentMatch.BluePoints = 0;
            _currentMatch.RedPoints = 0;
            _currentMatch.BlueGamJeom = 0;
            _currentMatch.RedGamJeom = 0;
            // These notifications let listeners pick up the zeroed totals and the golden-round
            // flag.
            _currentMatch.OnPropertyChanged(nameof(_currentMatch.TotalBluePoints));
            _currentMatch.OnPropertyChanged(nameof(_currentMatch.TotalRedPoints));
            _currentMatch.OnPropertyChanged(nameof(_currentMatch.IsGoldenRound));
        }

        protected override void EndRound()
        {
            VerifyEndRound();
        }
        public override void VerifyEndRound()
        {
            if (_isScoreboard)
            {
                return;
            }

            // In the golden round, reaching the target ends the bout. For example, with the
            // default target of 2, blue on a total of 2 wins.
            if (_currentMatch.IsGoldenRound)
            {
                var azulAtingiuGolden =
                    _currentMatch.TotalBluePoints >= PontosParaEncerrarGoldenRound;
                var vermelhoAtingiuGolden =
                    _currentMatch.TotalRedPoints >= PontosParaEncerrarGoldenRound;
                if (DeclararVencedorSePossivel(azulAtingiuGolden, vermelhoAtingiuGolden,
                        MotivoVitoriaEnum.LimiteGoldenRound))
                {
                    return;
                }
            }

            // The flags are passed crosswise, so red reaching MaxGamJeom gives blue the win.
            var vermelhoGamJeom =
                _currentMatch.RedGamJeom >= _currentMatch.MatchConfiguration.MaxGamJeom;
            var azulGamJeom =
                _currentMatch.BlueGamJeom >= _currentMatch.MatchConfiguration.MaxGamJeom;
            if (DeclararVencedorSePossivel(vermelhoGamJeom, azulGamJeom,
                    MotivoVitoriaEnum.GamJeomMaximo))
            {
                return;
            }

            // Because && binds tighter than ||, this reads as "last round, or second-to-last round
            // at 0:00". With Rounds 3, round 3 is checked at any time and round 2 only when the
            // clock is out. With DifferentialScore 8, blue on 12 against red on 4 wins.
            if (_currentMatch.CurrentRound == _currentMatch.MatchConfiguration.Rounds ||
                _currentMatch.CurrentRound == _currentMatch.MatchConfiguration.Rounds - 1 && TempoZerado)
            {
                var azulPontuou = _currentMatch.TotalBluePoints - _currentMatch.TotalRedPoints >= _currentMatch.MatchConfiguration.DifferentialScore;
                var vermelhoPontuou = _currentMatch.TotalRedPoints - _currentMatch.TotalBluePoints >= _currentMatch.MatchConfiguration.DifferentialScore;
                if (DeclararVencedorSePossivel(azulPontuou, vermelhoPontuou, MotivoVitoriaEnum.DiferencaDePontos))
                {
                    return;
                }
            }

            // A total tie in the regular deciding round is left unconfirmed here, which lets
            // WinnerRound start the golden round. In the golden round, even a total tie goes to
            // the referee.
            if (EstaNoRoundDecisivo && TempoZerado)
            {
                var decisao = _currentMatch.IsGoldenRound
                    ? AvaliadorDeDesempate.DecidirGoldenRound(_currentMatch)
                    : AvaliadorDeDesempate.Decidir(_currentMatch);
                if (!decisao.EhEmpateTotal ||
                    _currentMatch.IsGoldenRound)
                {
                    ConfirmarDecisaoDoRoundDecisivo(decisao);
                }
            }
        }

        public override void DeclareBlueWin(MotivoVitoriaEnum motivo = default)
        {
            ProporVitoria(AthleteWinnerEnum.Blue, motivo);
        }

        public override void DeclareRedWin(MotivoVitoriaEnum motivo = default)
        {
            ProporVitoria(AthleteWinnerEnum.Red, motivo);
        }

        private void ProporVitoria(AthleteWinnerEnum vencedor, MotivoVitoriaEnum motivo)
        {
            // Once a final decision is pending, further manual wins are ignored.
            if (LutaEmDecisaoFinal)
            {
                return;
            }

            var roundsVitoria = vencedor == AthleteWinnerEnum.Blue
                ? _currentMatch.BlueRoundsWinList
                : _currentMatch.RedRoundsWinList;

            // The round is added to the winner's list before the result is proposed, so the round
            // counts already include it.
            roundsVitoria.Add(_currentMatch.CurrentRound);

            _currentMatch.OnPropertyChanged(nameof(_currentMatch.BlueRoundsWin));
            _currentMatch.OnPropertyChanged(nameof(_currentMatch.RedRoundsWin));
            ProporResultado(vencedor, motivo,
                new RoundDecidido(_currentMatch.CurrentRound, vencedor, motivo));
        }
    }
}
