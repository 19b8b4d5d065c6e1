/*
 * Runs a bout decided by rounds won. VerifyEndRound publishes the current leader from
 * AvaliadorDeDesempate.Avaliar on every call, including on scoreboards, and then ends the bout
 * early on maximum gam-jeom or on point differential. At the end of a round, WinnerRound asks the
 * referee to confirm the tiebreak decision and moves to rest time only if nothing was decided and
 * no correction is pending. Each round win adds the round to the winner's list, and the bout is
 * proposed once that list reaches a majority.
 */
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;

namespace Service
{
    public class MatchByRoundsService : MatchServiceBase
    {
        public MatchByRoundsService(CurrentMatch currentMatch, bool isScoreboard)
            : base(currentMatch, isScoreboard)
        {
        }

        private (AthleteWinnerEnum? Vencedor, MotivoVitoriaEnum Motivo) GetWinning()
        {
            return AvaliadorDeDesempate.Avaliar(_currentMatch);
        }

        protected override void WinnerRound()
        {
            var decidiu = ConfirmarVencedorComArbitro(AvaliadorDeDesempate.Decidir(_currentMatch));
            if (!decidiu && !RoundEmCorrecao)
            {
                RestTime();
            }
        }

        /// <summary>
        /// Nothing happens here in this mode, because rounds close through WinnerRound.
        /// </summary>
        protected override void EndRound() { }

        public override void VerifyEndRound()
        {
            // A null leader, meaning nobody is ahead, is shown as the enum's default value.
            _currentMatch.AthleteWinning = GetWinning().Vencedor ?? default;
            _currentMatch.OnPropertyChanged(nameof(_currentMatch.AthleteWinning));

            if (_isScoreboard)
            {
                return;
            }

            var vermelhoGamJeom =
                _currentMatch.RedGamJeom >= _currentMatch.MatchConfiguration.MaxGamJeom;
            var azulGamJeom =
                _currentMatch.BlueGamJeom >= _currentMatch.MatchConfiguration.MaxGamJeom;
            if (DeclararVencedorSePossivel(vermelhoGamJeom, azulGamJeom,
                    MotivoVitoriaEnum.GamJeomMaximo))
            {
                return;
            }

            // Unlike points mode, the differential ends the bout in any round, with no check on
            // time.
            var azulPontuou = _currentMatch.TotalBluePoints - _currentMatch.TotalRedPoints >= _currentMatch.MatchConfiguration.DifferentialScore;
            var vermelhoPontuou = _currentMatch.TotalRedPoints - _currentMatch.TotalBluePoints >= _currentMatch.MatchConfiguration.DifferentialScore;
            DeclararVencedorSePossivel(azulPontuou, vermelhoPontuou, MotivoVitoriaEnum.DiferencaDePontos);
        }

        public override void DeclareBlueWin(MotivoVitoriaEnum motivo = default)
        {
            DeclararVencedorDoRound(AthleteWinnerEnum.Blue, motivo);
        }

        public override void DeclareRedWin(MotivoVitoriaEnum motivo = default)
        {
            DeclararVencedorDoRound(AthleteWinnerEnum.Red, motivo);
        }

        private void DeclararVencedorDoRound(AthleteWinnerEnum vencedor, MotivoVitoriaEnum motivo)
        {
            if (LutaEmDecisaoFinal)
            {
                return;
            }

            var roundsVitoria = vencedor == AthleteWinnerEnum.Blue
                ? _currentMatch.BlueRoundsWinList
                : _currentMatch.RedRoundsWinList;
            roundsVitoria.Add(_currentMatch.CurrentRound);

            // The majority is half the configured rounds plus one, using integer division. Rounds
            // 3 needs 2 wins, and Rounds 4 needs 3.
            var maioria = (_currentMatch.MatchConfiguration.Rounds / 2) + 1;
            if (roundsVitoria.Count >= maioria)
            {
                ProporResultado(vencedor, MotivoVitoriaEnum.RoundsVencidos,
                    new RoundDecidido(_currentMatch.CurrentRound, vencedor, motivo));
            }
            else
            {
                // Without a majority, the round win is only logged and the bout goes to rest time.
                AddMatchLog(LogHistoryEnum.RoundWinner, null, null, vencedor, motivo);
                RestTime();
            }

            // These notifications are raised on both branches, so displays refresh whether or not
            // the bout was proposed.
            _currentMatch.OnPropertyChanged("Status");
            _currentMatch.OnPropertyChanged(nameof(_currentMatch.BlueRoundsWin));
            _currentMatch.OnPropertyChanged(nameof(_currentMatch.RedRoundsWin));
        }
    }
}
