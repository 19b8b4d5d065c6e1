namespace Domain.Enums;

/// <summary>
/// Only two outcomes are given, and there is no 0 member, so a default value is unnamed.
/// </summary>
public enum ResultadoDoReplayEnum
{
    Aceito = 1,
    Rejeitado = 2
}
