using Domain.Enums;

namespace Domain.Entities;

/// <summary>Golpe validado registrado em uma posicao ordenada da luta.</summary>
public sealed record GolpeRegistrado(AthleteWinnerEnum Atleta, HitEnum Golpe);
