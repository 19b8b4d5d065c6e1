using Domain.Entities;
using Domain.Enums;
using System;

namespace Service.Wt;

/// <summary>
/// Um acontecimento da luta, como o transmissor o recebe: o que aconteceu, em que round, e o
/// placar depois disso.
/// </summary>
/// <param name="Historico">O que aconteceu.</param>
/// <param name="Golpe">Qual golpe — só nos lançamentos.</param>
/// <param name="Atleta">Qual atleta — só nos lançamentos, e nas decisões.</param>
/// <param name="Motivo">De onde veio o fim do round ou da luta.</param>
/// <param name="Round">Em que round aconteceu.</param>
/// <param name="TempoDoRound">O tempo do round quando a ação foi marcada.</param>
/// <param name="Placar">O placar depois da ação.</param>
/// <param name="HitLevel">De que altura o golpe veio.</param>
/// <param name="Dispositivo">O dispositivo que marcou o golpe, se houver.</param>
/// <param name="VencedorDaLuta">Quem ganhou a luta.</param>
/// <param name="PlacarDaLuta">O placar final da luta.</param>
public sealed record RegistroLutaWt(
    LogHistoryEnum Historico,
    HitEnum? Golpe,
    AthleteWinnerEnum? Atleta,
    MotivoVitoriaEnum? Motivo,
    int Round,
    TimeSpan TempoDoRound,
    PlacarWt Placar,
    int HitLevel,
    DeviceEnum? Dispositivo = null,
    AthleteWinnerEnum VencedorDaLuta = AthleteWinnerEnum.None,
    PlacarWt? PlacarDaLuta = null);
