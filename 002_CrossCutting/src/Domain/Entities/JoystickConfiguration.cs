/*
 * Maps the three judges' joystick inputs to scored hits for each athlete: punch, an extra input
 * that scores BodyTech, and body, each for blue and red. The constructor fills all eighteen slots
 * with defaults, each a Button tying a judge device, athlete and hit type to a DirectInput offset
 * and expected value. Buttons gathers the slots into one list, and AplicarDe overwrites every slot
 * from another configuration.
 */
using System.Text.Json.Serialization;
using Domain.Enums;
using SharpDX.DirectInput;

namespace Domain.Entities;

public class JoystickConfiguration
{
    public int Id { get; set; }
    /// <summary>3 azuis</summary>
    public Button Joystick1PunchBlue { get; set; }
    public Button Joystick2PunchBlue { get; set; }
    public Button Joystick3PunchBlue { get; set; }

    /// <summary>3 vermelhos </summary>
    public Button Joystick1PunchRed { get; set; }
    public Button Joystick2PunchRed { get; set; }
    public Button Joystick3PunchRed { get; set; }
    /// <summary>3 azuis</summary>
    public Button Joystick1ExtraBlue { get; set; }
    public Button Joystick2ExtraBlue { get; set; }
    public Button Joystick3ExtraBlue { get; set; }

    /// <summary>3 vermelhos </summary>
    public Button Joystick1ExtraRed { get; set; }
    public Button Joystick2ExtraRed { get; set; }
    public Button Joystick3ExtraRed { get; set; }
    /// <summary>3 azuis</summary>
    public Button Joystick1BodyBlue { get; set; }
    public Button Joystick2BodyBlue { get; set; }
    public Button Joystick3BodyBlue { get; set; }

    /// <summary>3 vermelhos </summary>
    public Button Joystick1BodyRed { get; set; }
    public Button Joystick2BodyRed { get; set; }
    public Button Joystick3BodyRed { get; set; }

    /// <summary>
    /// Built as a new list on every read, so adding or removing entries never changes the slots;
    /// order is punch, extra, body, red after blue within each, judges 1 to 3. A slot set to null
    /// appears as a null entry. JsonIgnore keeps it out of JSON, so only the eighteen named slots
    /// are written.
    /// </summary>
    [JsonIgnore]
    public virtual List<Button> Buttons => new()
    {
        Joystick1PunchBlue, Joystick2PunchBlue, Joystick3PunchBlue,
        Joystick1PunchRed, Joystick2PunchRed, Joystick3PunchRed,
        Joystick1ExtraBlue, Joystick2ExtraBlue, Joystick3ExtraBlue,
        Joystick1ExtraRed, Joystick2ExtraRed, Joystick3ExtraRed,
        Joystick1BodyBlue, Joystick2BodyBlue, Joystick3BodyBlue,
        Joystick1BodyRed, Joystick2BodyRed, Joystick3BodyRed
    };
    
    /// <summary>
    /// Each judge is its own device, so the three entries of a group share offset and value and
    /// differ only by DeviceEnum.
    /// </summary>
    public JoystickConfiguration()
    {
        // Blue punch is read at button 0 with value 128, the DirectInput pressed state for a
        // button.
        Joystick1PunchBlue = new Button(AthleteWinnerEnum.Blue, HitEnum.Punch, DeviceEnum.Judge1, JoystickOffset.Buttons0, 128);
        Joystick2PunchBlue = new Button(AthleteWinnerEnum.Blue, HitEnum.Punch, DeviceEnum.Judge2, JoystickOffset.Buttons0, 128);
        Joystick3PunchBlue = new Button(AthleteWinnerEnum.Blue, HitEnum.Punch, DeviceEnum.Judge3, JoystickOffset.Buttons0, 128);

        // Red punch shares point-of-view hat 0 with red body and differs only by value: 18000 here
        // against 0 there, DirectInput angles in hundredths of a degree, so down against up.
        Joystick1PunchRed = new Button(AthleteWinnerEnum.Red, HitEnum.Punch, DeviceEnum.Judge1, JoystickOffset.PointOfViewControllers0, 18000);
        Joystick2PunchRed = new Button(AthleteWinnerEnum.Red, HitEnum.Punch, DeviceEnum.Judge2, JoystickOffset.PointOfViewControllers0, 18000);
        Joystick3PunchRed = new Button(AthleteWinnerEnum.Red, HitEnum.Punch, DeviceEnum.Judge3, JoystickOffset.PointOfViewControllers0, 18000);
        
        // The extra inputs score BodyTech rather than a separate hit type; blue uses button 5 and
        // red button 4.
        Joystick1ExtraBlue = new Button(AthleteWinnerEnum.Blue, HitEnum.BodyTech, DeviceEnum.Judge1, JoystickOffset.Buttons5, 128);
        Joystick2ExtraBlue = new Button(AthleteWinnerEnum.Blue, HitEnum.BodyTech, DeviceEnum.Judge2, JoystickOffset.Buttons5, 128);
        Joystick3ExtraBlue = new Button(AthleteWinnerEnum.Blue, HitEnum.BodyTech, DeviceEnum.Judge3, JoystickOffset.Buttons5, 128);

        Joystick1ExtraRed = new Button(AthleteWinnerEnum.Red, HitEnum.BodyTech, DeviceEnum.Judge1, JoystickOffset.Buttons4, 128);
        Joystick2ExtraRed = new Button(AthleteWinnerEnum.Red, HitEnum.BodyTech, DeviceEnum.Judge2, JoystickOffset.Buttons4, 128);
        Joystick3ExtraRed = new Button(AthleteWinnerEnum.Red, HitEnum.BodyTech, DeviceEnum.Judge3, JoystickOffset.Buttons4, 128);
        
        // Blue body uses button 3, pressed at 128 like the other button offsets.
        Joystick1BodyBlue = new Button(AthleteWinnerEnum.Blue, HitEnum.Body, DeviceEnum.Judge1, JoystickOffset.Buttons3, 128);
        Joystick2BodyBlue = new Button(AthleteWinnerEnum.Blue, HitEnum.Body, DeviceEnum.Judge2, JoystickOffset.Buttons3, 128);
        Joystick3BodyBlue = new Button(AthleteWinnerEnum.Blue, HitEnum.Body, DeviceEnum.Judge3, JoystickOffset.Buttons3, 128);

        // Value 0 here is a real hat angle, distinct from leaving Value null.
        Joystick1BodyRed = new Button(AthleteWinnerEnum.Red, HitEnum.Body, DeviceEnum.Judge1, JoystickOffset.PointOfViewControllers0, 0);
        Joystick2BodyRed = new Button(AthleteWinnerEnum.Red, HitEnum.Body, DeviceEnum.Judge2, JoystickOffset.PointOfViewControllers0, 0);
        Joystick3BodyRed = new Button(AthleteWinnerEnum.Red, HitEnum.Body, DeviceEnum.Judge3, JoystickOffset.PointOfViewControllers0, 0);
    }

    /// <summary>
    /// Copies the eighteen Button references from origem, so both configurations then share the
    /// same Button objects and a change made through one is seen through the other. Id is not
    /// copied.
    /// </summary>
    public void AplicarDe(JoystickConfiguration? origem)
    {
        // A null origem leaves every slot as it was; a non-null origem whose slots are null copies
        // those nulls in.
        if (origem == null) return;

        Joystick1PunchBlue = origem.Joystick1PunchBlue;
        Joystick2PunchBlue = origem.Joystick2PunchBlue;
        Joystick3PunchBlue = origem.Joystick3PunchBlue;

        Joystick1PunchRed = origem.Joystick1PunchRed;
        Joystick2PunchRed = origem.Joystick2PunchRed;
        Joystick3PunchRed = origem.Joystick3PunchRed;

        Joystick1ExtraBlue = origem.Joystick1ExtraBlue;
        Joystick2ExtraBlue = origem.Joystick2ExtraBlue;
        Joystick3ExtraBlue = origem.Joystick3ExtraBlue;

        Joystick1ExtraRed = origem.Joystick1ExtraRed;
        Joystick2ExtraRed = origem.Joystick2ExtraRed;
        Joystick3ExtraRed = origem.Joystick3ExtraRed;

        Joystick1BodyBlue = origem.Joystick1BodyBlue;
        Joystick2BodyBlue = origem.Joystick2BodyBlue;
        Joystick3BodyBlue = origem.Joystick3BodyBlue;

        Joystick1BodyRed = origem.Joystick1BodyRed;
        Joystick2BodyRed = origem.Joystick2BodyRed;
        Joystick3BodyRed = origem.Joystick3BodyRed;
    }
} 
