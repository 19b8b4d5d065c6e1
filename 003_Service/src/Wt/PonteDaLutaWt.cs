using System.ComponentModel;
using Domain.Entities;
using Domain.Enums;

namespace Service.Wt;

/// <summary>
/// Liga o placar desta própria máquina aos ouvidos do WT.
/// </summary>
/// <remarks>
/// Não é uma segunda fonte da verdade: só repassa o que o placar já registrou,
/// então este serviço nunca conta ponto, nem dá vitória.
/// </remarks>
public sealed class PonteDaLutaWt : IDisposable
{
    /// <summary>
    /// A batida enquanto a luta está correndo.
    /// </summary>
    public static readonly TimeSpan IntervaloDaBatida = TimeSpan.FromSeconds(1);

    private readonly IProcessadorWt _processador;
    private readonly Func<bool> _ativa;
    private CurrentMatch? _luta;
    private Timer? _timerDaBatida;
    private readonly object _trava = new();

    public PonteDaLutaWt(IProcessadorWt processador, Func<bool> ativa)
    {
        _processador = processador;
        _ativa = ativa;
        // The subscription is to a static event, so Dispose must remove it or the instance stays
        // reachable and keeps forwarding logs.
        MatchServiceBase.LogAdicionado += AoLogAdicionado;
    }

    /// <summary>
    /// Aponta a ponte à luta que está na quadra — <c>null</c> quando ninguém
    /// subiu ainda.
    /// </summary>
    public void DefinirLuta(CurrentMatch? luta)
    {
        lock (_trava)
        {
            // The old fight's handler is detached first, so switching fights never leaves two
            // fights driving the heartbeat.
            if (_luta is not null)
            {
                _luta.PropertyChanged -= AoMudarPropriedade;
            }

            _luta = luta;

            if (luta is not null)
            {
                luta.PropertyChanged += AoMudarPropriedade;
            }
        }

        // The heartbeat always stops on a fight change and starts again below only if the new
        // fight is running, so no tick is sent for the previous fight.
        PararBatida();

        // Com a ponte desligada o processador esquece o que tinha.
        if (!_ativa())
        {
            _processador.Esquecer();
            return;
        }

        // The fight counts as finished only when a winner is Blue or Red; any other winner
        // value sends false.
        _processador.DefinirLuta(
            luta?.FightId,
            luta is null ? null : EstadoDe(luta),
            luta?.AthleteWinner is AthleteWinnerEnum.Blue
                                or AthleteWinnerEnum.Red);

        if (luta?.IsRunning == true)
        {
            IniciarBatida();
        }
    }

    /// <summary>
    /// Refaz o estado a partir da luta que está na tela.
    /// </summary>
    public void Reaplicar()
    {
        CurrentMatch? luta;
        lock (_trava)
        {
            luta = _luta;
        }

        // Reading under the lock and then calling DefinirLuta outside it avoids taking the lock
        // again inside its own scope.
        DefinirLuta(luta);
    }

    /// <summary>
    /// O placar da quadra, lido da própria luta.
    /// </summary>
    public static PlacarWt PlacarDe(CurrentMatch luta) =>
        new(luta.TotalBluePoints,
            luta.TotalRedPoints,
            luta.BlueGamJeom,
            luta.RedGamJeom);

    /// <summary>
    /// O que o WT exibe no cabeçalho e o que vai na batida: round, tempo,
    /// placar e se a luta está parada ou com o round em curso.
    /// </summary>
    public static EstadoPlacarWt EstadoDe(CurrentMatch luta) =>
        new(luta.CurrentRound,
            luta.CurrentTime.TimeOfDay,
            PlacarDe(luta),
            Iniciada(luta),
            luta.IsPaused || luta.IsKyeShi || luta.IsAguardandoConfirmacao,
            luta.IsRunning || luta.IsPaused || luta.IsKyeShi || luta.IsAguardandoConfirmacao);

    /// <summary>
    /// O primeiro round passou pelo contador — depois disso o cabeçalho do
    /// painel é a luta.
    /// </summary>
    public static bool Iniciada(CurrentMatch luta) =>
        luta.MatchStatus
            is MatchStatusEnum.Running
            or MatchStatusEnum.Paused
            or MatchStatusEnum.KyeShiTime
            or MatchStatusEnum.Finished
            or MatchStatusEnum.RestTime
            || (luta.MatchStatus == MatchStatusEnum.AguardandoConfirmacao && luta.CurrentRound > 1);

    /// <summary>
    /// O registro de <paramref name="log"/> com o placar que ele gravou; os
    /// pontos do vencedor só vão no registro de resultado.
    /// </summary>
    public static RegistroLutaWt RegistroDe(MatchLog log, CurrentMatch luta)
    {
        // Points go only on the winner record: Red takes red hits, and any other value,
        // including a missing athlete, takes blue.
        var pontos = log.History == LogHistoryEnum.MatchWinner
            ? log.Athlete.GetValueOrDefault() == AthleteWinnerEnum.Red
                ? luta.RedHit
                : luta.BlueHit
            : 0;

        return new RegistroLutaWt(
            log.History, 
            log.Hit, 
            log.Athlete, 
            log.MotivoVitoria,
            log.Round,
            log.RoundTime.TimeOfDay, 
            new PlacarWt(log.TotalBluePoints, log.TotalRedPoints, luta.BlueGamJeom, luta.RedGamJeom), 
            pontos, 
            log.Device, 
            luta.AthleteWinner,
            PlacarDaLutaDe(luta));
    }

    /// <summary>
    /// O placar de rounds ganhos que a luta mostra na melhor de três —
    /// <c>null</c> fora dela.
    /// </summary>
    public static PlacarWt? PlacarDaLutaDe(CurrentMatch luta)
    {
        if (luta.MatchConfiguration?.VictoryCriteria != VictoryCriteriaEnum.Rounds)
        {
            return null;
        }

        return new PlacarWt(
            luta.BlueRoundsWin,
            luta.RedRoundsWin,
            luta.BlueGamJeom,
            luta.RedGamJeom);
    }

    private void AoLogAdicionado(MatchLog log)
    {
        try
        {
            CurrentMatch? luta;
            lock (_trava)
            {
                luta = _luta;
            }

            if (luta is null || !_ativa())
            {
                return;
            }

            _processador.Processar(RegistroDe(log, luta));
        }
        catch (Exception)
        {
            // O ouvinte de um evento não pode derrubar quem o disparou.
        }
    }

    private void AoMudarPropriedade(object? remetente, PropertyChangedEventArgs argumentos)
    {
        // Only the "Status" property can start or stop the heartbeat; score and clock changes
        // reach the server through the logs and ticks.
        if (argumentos.PropertyName != "Status")
        {
            return;
        }

        CurrentMatch? luta;
        lock (_trava)
        {
            luta = _luta;
        }

        if (luta?.IsRunning == true && _ativa())
        {
            IniciarBatida();
        }
        else
        {
            PararBatida();
        }
    }

    private void IniciarBatida()
    {
        lock (_trava)
        {
            // The ??= keeps one timer even if start is called again while it is running; the first
            // tick comes one interval after start.
            _timerDaBatida ??= new Timer(
                AoBater,
                null,
                IntervaloDaBatida,
                IntervaloDaBatida);
        }
    }

    private void PararBatida()
    {
        lock (_trava)
        {
            _timerDaBatida?.Dispose();
            _timerDaBatida = null;
        }
    }

    private void AoBater(object? estado)
    {
        try
        {
            CurrentMatch? luta;
            lock (_trava)
            {
                luta = _luta;
            }

            // O round parou: a batida para junto.
            if (luta is null || !luta.IsRunning || !_ativa())
            {
                // The timer stops itself once the fight stops running or the bridge is turned off,
                // so ticks do not continue while idle.
                PararBatida();
                return;
            }

            _processador.Bater(EstadoDe(luta));
        }
        catch (Exception)
        {
            // O tique não pode derrubar a quadra.
        }
    }

    public void Dispose()
    {
        MatchServiceBase.LogAdicionado -= AoLogAdicionado;
        lock (_trava)
        {
            if (_luta is not null)
            {
                _luta.PropertyChanged -= AoMudarPropriedade;
            }

            _luta = null;
        }
        PararBatida();
    }
}
