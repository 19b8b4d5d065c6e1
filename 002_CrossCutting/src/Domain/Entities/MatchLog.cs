/*
 * Stores one logged fight event: optional device, hit, athlete and victory reason, both running
 * totals, and the signed point change. Its text properties translate those enums for the UI. Each
 * read fetches the label set for the language currently held by GlobalRules, so nothing is cached
 * and a language switch shows on the next read. The point helpers format the change: PointsAdded 3
 * gives "+3" and absolute 3, -2 gives "-2" and absolute 2, and 0 gives an empty string with
 * HasPointsChanged false.
 */
using CrossCutting.Settings;
using CrossCutting.Settings.Labels.Interfaces;
using Domain.Enums;
using Domain.Rules;
using System.Text.Json.Serialization;

namespace Domain.Entities;

public class MatchLog
{
    public int Id { get; set; }

    public int FightId { get; set; }
    /// <summary>
    /// Keeps the Fight navigation out of System.Text.Json output, so the link survives only through
    /// FightId.
    /// </summary>
    [JsonIgnore]
    public Fight Fight { get; set; }
    public DateTime Time { get; set; }
    public int Round { get; set; }
    public DateTime RoundTime { get; set; }
    public DeviceEnum? Device { get; set; }
    public HitEnum? Hit { get; set; }
    public LogHistoryEnum History { get; set; }
    public AthleteWinnerEnum? Athlete { get; set; }
    public MotivoVitoriaEnum? MotivoVitoria { get; set; }
    public int TotalBluePoints { get; set; }
    public int TotalRedPoints { get; set; }
    /// <summary>
    /// Signed change for this entry. The sign and magnitude helpers below read it, and zero means
    /// no point change.
    /// </summary>
    public int PointsAdded { get; set; }

    /// <summary>
    /// Tradução do tipo de golpe no idioma atual do GlobalRules (usado pela UI).
    /// Se Hit == null, retorna string.Empty.
    /// </summary>
    public virtual string GolpeTexto
    {
        get
        {
            // Returns before any label lookup when there is no hit; a null Hit would otherwise
            // reach the default arm anyway.
            if (!Hit.HasValue)
                return string.Empty;

            var L = LabelsDoLog;

            // Any HitEnum value without its own arm yields an empty string rather than an
            // exception.
            return Hit switch
            {
                HitEnum.Hit => L.GolpeSemPonto,
                HitEnum.Punch => L.GolpeSoco,
                HitEnum.Body => L.GolpeTronco,
                HitEnum.BodyTech => L.GolpeTroncoComGiro,
                HitEnum.Head => L.GolpeCabeca,
                HitEnum.HeadTech => L.GolpeCabecaComGiro,
                HitEnum.GamJeom => L.GolpeGamJeom,
                _ => string.Empty
            };
        }
    }

    /// <summary>
    /// Tradução de Athlete (AthleteWinnerEnum?) no idioma atual (UI).
    /// </summary>
    public virtual string AtletaTexto
    {
        get
        {
            var L = LabelsDoLog;
            // No HasValue guard is needed here: a null Athlete matches neither arm and falls to
            // the empty default, as does any other value.
            return Athlete switch
            {
                AthleteWinnerEnum.Blue => L.AtletaAzul,
                AthleteWinnerEnum.Red => L.AtletaVermelho,
                _ => string.Empty
            };
        }
    }

    /// <summary>
    /// Tradução do dispositivo de origem (Device) no idioma atual (UI).
    /// </summary>
    public virtual string OrigemTexto
    {
        get
        {
            if (!Device.HasValue)
                return string.Empty;

            var L = LabelsDoLog;

            // Only the seven listed devices get text; any other value yields an empty string.
            return Device switch
            {
                DeviceEnum.BlueBody => L.OrigemTroncoAzul,
                DeviceEnum.RedBody => L.OrigemTroncoVermelho,
                DeviceEnum.BlueHead => L.OrigemCabecaAzul,
                DeviceEnum.RedHead => L.OrigemCabecaVermelha,
                DeviceEnum.Judge1 => L.OrigemJuiz1,
                DeviceEnum.Judge2 => L.OrigemJuiz2,
                DeviceEnum.Judge3 => L.OrigemJuiz3,
                _ => string.Empty
            };
        }
    }

    /// <summary>
    /// Tradução do evento do log (History) no idioma atual (UI).
    /// </summary>
    public virtual string EventoTexto
    {
        get
        {
            var L = LabelsDoLog;

            // History is not nullable, so this always produces a string. A LogHistoryEnum value
            // with no arm here shows as empty text.
            return History switch
            {
                LogHistoryEnum.RoundStarted => L.EventoRoundIniciado,
                LogHistoryEnum.RoundPaused => L.EventoRoundPausado,
                LogHistoryEnum.RoundRunning => L.EventoRoundRetomado,
                LogHistoryEnum.RoundKyeShiTime => L.EventoKyeShi,
                LogHistoryEnum.MatchRestTime => L.EventoDescanso,
                LogHistoryEnum.Joystick => L.EventoJoystick,
                LogHistoryEnum.Hardware => L.EventoSensor,
                LogHistoryEnum.AddScoreboard => L.EventoPontoNaMesa,
                LogHistoryEnum.RemoveScoreboard => L.EventoCorrecaoNaMesa,
                LogHistoryEnum.HardwareDisconnected => L.EventoHardwareDesconectado,
                LogHistoryEnum.EndRound => L.EventoFimDeRound,
                LogHistoryEnum.EndMatch => L.EventoFimDeLuta,
                LogHistoryEnum.RoundWinner => L.EventoVencedorDoRound,
                LogHistoryEnum.MatchWinner => L.EventoVencedorDaLuta,
                LogHistoryEnum.ResultadoProposto => L.EventoResultadoProposto,
                LogHistoryEnum.ResultadoDesfeito => L.EventoResultadoDesfeito,
                LogHistoryEnum.LutaRetomada => L.EventoLutaRetomada,
                LogHistoryEnum.ReplaySolicitado => L.EventoReplaySolicitado,
                LogHistoryEnum.ReplayAceito => L.EventoReplayAceito,
                LogHistoryEnum.ReplayRejeitado => L.EventoReplayRejeitado,
                LogHistoryEnum.ReplayCancelado => L.EventoReplayCancelado,
                LogHistoryEnum.RoundEmCorrecao => L.EventoRoundEmCorrecao,
                LogHistoryEnum.RoundReaberto => L.EventoRoundReaberto,
                _ => string.Empty
            };
        }
    }

    /// <summary>
    /// Resolved afresh on each access from the language held by the GlobalRules singleton, so every
    /// text property reflects the language in force when it is read.
    /// </summary>
    private static ILabelsLogDaLuta LabelsDoLog
    {
        get
        {
            return Language.GetInstance(GlobalRules.GetInstance().Language).GetLabelsLogDaLuta;
        }
    }

    /// <summary>
    /// Victory-reason text is delegated to TradutorDeMotivoVitoria, using the victory-reason labels
    /// of the current language, fetched the same way on each read.
    /// </summary>
    public virtual string MotivoVitoriaTexto => TradutorDeMotivoVitoria.Traduzir(MotivoVitoria, Language.GetInstance(GlobalRules.GetInstance().Language).GetLabelsMotivoVitoria);

    /// <summary>
    /// Red comes first: TotalRedPoints 5 and TotalBluePoints 3 give "RED   5 x 3   BLUE", with
    /// three spaces on each side of the score.
    /// </summary>
    public virtual string Scoreboard => $"RED   {TotalRedPoints} x {TotalBluePoints}   BLUE";

    /// <summary>
    /// Retorna o valor absoluto da mudança de pontos.
    /// </summary>
    public virtual int PointsAddedAbsolute => Math.Abs(PointsAdded);

    /// <summary>
    /// Retorna a mudança de pontos formatada como string com sinal.
    /// </summary>
    public virtual string PointsAddedWithSign => PointsAdded > 0 ? "+" + PointsAdded : PointsAdded < 0 ? PointsAdded.ToString() : "";

    /// <summary>
    /// Verifica se é um log de mudança de pontos válido.
    /// </summary>
    public virtual bool HasPointsChanged => PointsAdded != 0;
}
