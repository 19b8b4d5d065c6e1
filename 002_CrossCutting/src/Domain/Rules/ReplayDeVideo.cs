using System;
using Domain.Entities;
using Domain.Enums;

namespace Domain.Rules;

/// <summary>
/// Regras puras do replay de vídeo solicitado pelo competidor.
///
/// <para>
/// Cada competidor tem uma cota de pedidos, limitada a <see cref="CotaMaxima"/>; só um pedido
/// rejeitado a gasta.
/// </para>
/// </summary>
public static class ReplayDeVideo
{
    /// <summary>Cota padrão de cada competidor.</summary>
    public const int CotaPadrao = 1;

    /// <summary>Máximo da cota.</summary>
    public const int CotaMaxima = 9;

    /// <summary>Enquadra o valor dentro de 0..<see cref="CotaMaxima"/>.</summary>
    public static int NormalizarCota(int cota) => Math.Clamp(cota, 0, CotaMaxima);

    /// <summary>Cota disponível de <paramref name="lado"/>. Lado neutro não solicita replay.</summary>
    public static int Cota(CurrentMatch luta, AthleteWinnerEnum lado) => lado switch
    {
        AthleteWinnerEnum.Blue => luta.CotaDeVideoAzul,
        AthleteWinnerEnum.Red => luta.CotaDeVideoVermelho,
        _ => 0,
    };

    /// <summary>
    /// Pode solicitar: a luta está correndo ou pausada e o competidor ainda tem cota.
    /// </summary>
    public static bool PodeSolicitar(CurrentMatch luta, AthleteWinnerEnum lado) =>
        (luta.IsRunning || luta.IsPaused) && Cota(luta, lado) > 0;

    /// <summary>
    /// Estado do botão na janela de controle: habilitado quando não há replay em andamento e o
    /// competidor pode solicitar.
    /// </summary>
    public static bool BotaoHabilitado(CurrentMatch luta, AthleteWinnerEnum lado,
        AthleteWinnerEnum? replayEmAndamento) =>
        replayEmAndamento is null && PodeSolicitar(luta, lado);

    /// <summary>
    /// Cota após o desfecho. Só rejeição consome; nulo e aceito preservam.
    /// </summary>
    public static int CotaApos(int cota, ResultadoDoReplayEnum? resultado) =>
        resultado == ResultadoDoReplayEnum.Rejeitado ? Math.Max(0, cota - 1) : cota;

    /// <summary>Mapeia o desfecho para a etapa, com nulo caindo em Cancelado.</summary>
    public static EtapaDoReplayEnum EtapaApos(ResultadoDoReplayEnum? resultado) => resultado switch
    {
        ResultadoDoReplayEnum.Aceito => EtapaDoReplayEnum.Aceito,
        ResultadoDoReplayEnum.Rejeitado => EtapaDoReplayEnum.Rejeitado,
        _ => EtapaDoReplayEnum.Cancelado,
    };
}
