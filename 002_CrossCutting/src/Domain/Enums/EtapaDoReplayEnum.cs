namespace Domain.Enums;

/// <summary>
/// The stages of a replay request. These numbers do not match ResultadoDoReplayEnum: Aceito is 2
/// here and 1 there, so a numeric cast between the two changes the meaning.
/// </summary>
public enum EtapaDoReplayEnum
{
    EmAnalise = 1,
    Aceito = 2,
    Rejeitado = 3,
    Cancelado = 4
}
