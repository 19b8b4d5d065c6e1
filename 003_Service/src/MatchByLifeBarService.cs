/*
 * Runs a match in which each fighter's life bar starts at MaxLife and is drained by the opponent's
 * points, and ends the bout when a bar empties or the clock runs out. The constructor fills both
 * bars and then subscribes to CurrentMatch's PropertyChanged. From then on, a points announcement
 * makes the handler recompute the other fighter's bar, and the private setters clamp it at zero
 * and write it back onto CurrentMatch. VerifyEndRound is reached from both WinnerRound and
 * EndRound, and it proposes results through the base-class helpers.
 */
using System.ComponentModel;
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;

namespace Service
{
    /// <summary>
    /// Life-bar mode: each fighter starts at CurrentMatch's MaxLife, and the opponent's
    /// points drain that bar. With MaxLife 100 and red on 30 points, blue's bar reads 70.
    /// </summary>
    public class MatchByLifeBarService : MatchServiceBase
    {
        /// <summary>
        /// The starting value of 100 is replaced in the constructor by MaxLife.
        /// </summary>
        private int _blueLifePoints = 100;
        private int _redLifePoints = 100;

        public int BlueLifePoints
        {
            get
            {
                return _blueLifePoints;
            }
            private set
            {
                _blueLifePoints = value;

                // Clamping keeps the bar at zero rather than negative. For example, with MaxLife
                // 100 and the opponent on 130 points, the result of -30 becomes 0, so
                // VerifyEndRound's "<= 0" test still fires.
                if (_blueLifePoints < 0)
                {
                    _blueLifePoints = 0;
                }
                // The setters mirror the value onto CurrentMatch and raise the change there, so
                // the screen bindings watch CurrentMatch rather than this service.
                _currentMatch.BlueLifePoints = _blueLifePoints;
                _currentMatch.OnPropertyChanged(nameof(BlueLifePoints));
            }
        }

        public int RedLifePoints
        {
            get
            {
                return _redLifePoints;
            }
            private set
            {
                _redLifePoints = value;

                if (_redLifePoints < 0)
                {
                    _redLifePoints = 0;
                }
                _currentMatch.RedLifePoints = _redLifePoints;
                _currentMatch.OnPropertyChanged(nameof(RedLifePoints));
            }
        }

        public MatchByLifeBarService(CurrentMatch currentMatch, bool isScoreboard)
            : base(currentMatch, isScoreboard)
        {
            // Going through the setters seeds CurrentMatch as well. They can already use
            // _currentMatch because the base constructor has run first.
            BlueLifePoints = currentMatch.MaxLife;
            RedLifePoints = currentMatch.MaxLife;
            SubscribeToPointEvents();
        }

        private void SubscribeToPointEvents()
        {
            _currentMatch.PropertyChanged += OnMatchPropertyChanged;
        }

        /// <summary>
        /// Only the two total-points names are handled. The life-point notifications that the
        /// setters raise match neither case, so updating a bar does not re-enter this handler.
        /// </summary>
        private void OnMatchPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(CurrentMatch.TotalBluePoints):
                    {
                        // Blue's points drain red's bar, and the value is taken from BluePoints
                        // even though the trigger is the TotalBluePoints announcement.
                        RedLifePoints = _currentMatch.MaxLife - _currentMatch.BluePoints;
                        _currentMatch.OnPropertyChanged(nameof(RedLifePoints));
                        break;
                    }
                case nameof(CurrentMatch.TotalRedPoints):
                    {
                        BlueLifePoints = _currentMatch.MaxLife - _currentMatch.RedPoints;
                        _currentMatch.OnPropertyChanged(nameof(BlueLifePoints));
                        break;
                    }
            }
        }

        protected override void WinnerRound()
        {
            // Zeroing the clock makes the 0:00 comparison in VerifyEndRound apply, so a round
            // closed early is judged on the bars.
            _currentMatch.CurrentTime = default;
            VerifyEndRound();
        }

        protected override void EndRound()
        {
            VerifyEndRound();
        }

        public override void VerifyEndRound()
        {
            // A scoreboard instance only displays the bars and never declares a result.
            if (_isScoreboard)
            {
                return;
            }

            var vermelhoFora = RedLifePoints <= 0;
            var azulFora = BlueLifePoints <= 0;
            // The flags are passed crosswise: the first flag stands for blue, so red at zero means
            // blue wins. If both are at zero the helper declines, and the draw below handles it.
            if (DeclararVencedorSePossivel(vermelhoFora, azulFora, MotivoVitoriaEnum.BarraDeVida))
            {
                return;
            }
            if (vermelhoFora && azulFora)
            {
                DeclararEmpate();
                return;
            }

            // When time is up, the higher bar wins. For example, blue on 40 and red on 25 gives
            // blue the win, while equal bars lead to a draw.
            if (_currentMatch.CurrentTime.Minute == 0)
            {
                if (_currentMatch.CurrentTime.Second == 0)
                {
                    var azulMaior = BlueLifePoints > RedLifePoints;
                    var vermelhoMaior = RedLifePoints > BlueLifePoints;
                    if (DeclararVencedorSePossivel(azulMaior, vermelhoMaior, MotivoVitoriaEnum.BarraDeVida))
                    {
                        return;
                    }
                    DeclararEmpate();
                }
            }
        }

        /// <summary>
        /// Refreshes AthleteWinning first, then asks the referee to confirm a decision that has no
        /// tiebreak criteria.
        /// </summary>
        private void DeclararEmpate()
        {
            _currentMatch.OnPropertyChanged(nameof(_currentMatch.AthleteWinning));
            ConfirmarVencedorComArbitro(DecisaoDeDesempate.SemCriterios());
        }

        public override void DeclareBlueWin(MotivoVitoriaEnum motivo = default)
        {
            // A life-bar win carries no round record, so the third argument is null.
            ProporResultado(AthleteWinnerEnum.Blue, motivo, null);
        }

        public override void DeclareRedWin(MotivoVitoriaEnum motivo = default)
        {
            ProporResultado(AthleteWinnerEnum.Red, motivo, null);
        }
    }
}
