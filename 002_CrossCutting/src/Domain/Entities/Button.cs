/*
 * Ties one judge device and athlete side to a scored hit type, optionally pinned to a DirectInput
 * joystick offset and the value expected there.
 */
using Domain.Enums;
using SharpDX.DirectInput;

namespace Domain.Entities;

public class Button
{
    public AthleteWinnerEnum AthleteWinnerEnum { get; set; }
    public HitEnum HitEnum { get; set; }
    public JoystickOffset? JoystickOffset { get; set; }
    /// <summary>
    /// The defaults in JoystickConfiguration use 128 for button offsets and angles such as 0 or
    /// 18000 for point-of-view offsets.
    /// </summary>
    public int? Value { get; set; }
    public DeviceEnum Joystick { get; set; }

    public Button(AthleteWinnerEnum athleteWinnerEnum, HitEnum hitEnum, DeviceEnum joystick,
        JoystickOffset? joystickOffset = null,
        int? value = null)
    {
        AthleteWinnerEnum = athleteWinnerEnum;
        HitEnum = hitEnum;
        Joystick = joystick;
        JoystickOffset = joystickOffset;
        Value = value;
    }
}
