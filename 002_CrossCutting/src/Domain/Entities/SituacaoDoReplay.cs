using Domain.Enums;

namespace Domain.Entities;

/// <summary>
/// A situação do replay de vídeo de um lado desta luta: o lado e a etapa do processo.
/// </summary>
public sealed record SituacaoDoReplay(AthleteWinnerEnum Lado, EtapaDoReplayEnum Etapa);
