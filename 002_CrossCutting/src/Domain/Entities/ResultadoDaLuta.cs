/*
 * Holds a confirmed fight outcome. It records the winner and reason, the final round, and points,
 * gam-jeoms and rounds won per side. It also holds the confirmation time and a decision code that
 * starts as an empty string, not null.
 */
using Domain.Enums;

namespace Domain.Entities;

/// <summary>
/// Resultado consolidado da luta.
/// </summary>
public class ResultadoDaLuta
{
    public int Id { get; set; }
    public int FightId { get; set; }
    public AthleteWinnerEnum Vencedor { get; set; }
    public MotivoVitoriaEnum Motivo { get; set; }
    public int RoundFinal { get; set; }
    public int PontosAzul { get; set; }
    public int PontosVermelho { get; set; }
    public int GamJeomAzul { get; set; }
    public int GamJeomVermelho { get; set; }
    public int RoundsAzul { get; set; }
    public int RoundsVermelho { get; set; }
    public DateTime ConfirmadoEm { get; set; }
    public string CodigoDecisao { get; set; } = string.Empty;
}
