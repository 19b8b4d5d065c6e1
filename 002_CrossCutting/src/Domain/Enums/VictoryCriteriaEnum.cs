namespace Domain.Enums;

/// <summary>
/// There is no 0 member, so default(VictoryCriteriaEnum) matches neither Points nor Rounds.
/// </summary>
public enum VictoryCriteriaEnum
{
    Points = 1,
    Rounds = 2
}
