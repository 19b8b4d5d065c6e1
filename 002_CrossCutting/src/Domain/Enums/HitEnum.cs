namespace Domain.Enums;

/// <summary>
/// The values 1 to 6 are contiguous and GamJeom is 99, so a cast from 7 to 98 gives an unnamed
/// value. There is no 0 member.
/// </summary>
public enum HitEnum
{
   Hit = 1,
   Punch = 2,
   Body = 3,
   BodyTech = 4,
   Head = 5,
   HeadTech = 6,
   GamJeom = 99
}
