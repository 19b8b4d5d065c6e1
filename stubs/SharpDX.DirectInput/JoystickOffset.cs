// Stand-in for SharpDX.DirectInput.JoystickOffset: the SharpDX.DirectInput package is not served
// by the package registry here. Only the members that JoystickConfiguration uses; DirectInput
// itself (reading the judges' joysticks) is not part of this back end.
namespace SharpDX.DirectInput;

public enum JoystickOffset
{
    Buttons0,
    Buttons3,
    Buttons4,
    Buttons5,
    PointOfViewControllers0
}
