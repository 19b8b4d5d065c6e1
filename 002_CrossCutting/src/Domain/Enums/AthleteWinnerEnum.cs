namespace Domain.Enums;

/// <summary>
/// None is 0, the default value, so an unset field reads as no winner.
/// </summary>
public enum AthleteWinnerEnum
{
    None = 0,
    Blue = 1,
    Red = 2
}
