/*
 * Checks three standalone pieces. The first is the JSON round trip of the joystick configuration
 * and its fallback on bad input. The second is how SeletorDeJoystick chooses a device for a judge
 * from the judge-to-device bindings. The third is the grayscale extension on bitmaps.
 */
using System.Drawing;
using CrossCutting.Extensions;
using Domain.Entities;
using Domain.Enums;
using Domain.Settings;
using SharpDX.DirectInput;
using Xunit;

namespace Tests.CrossCutting;

public class ConfiguracaoTests
{
    [Fact]
    public void Joystick_configuration_survives_a_JSON_round_trip_and_bad_JSON_gives_defaults()
    {
        var configuracao = new JoystickConfiguration();
        configuracao.Joystick2BodyRed = new Button(AthleteWinnerEnum.Red, HitEnum.Body, DeviceEnum.Judge2, JoystickOffset.Buttons3, 64);

        var lida = JoystickConfigSerializer.Desserializar(JoystickConfigSerializer.Serializar(configuracao));

        Assert.Equal((JoystickOffset.Buttons3, 64, DeviceEnum.Judge2), (lida.Joystick2BodyRed.JoystickOffset!.Value, lida.Joystick2BodyRed.Value!.Value, lida.Joystick2BodyRed.Joystick));
        // Buttons left unchanged keep their defaults after the round trip, and the configuration
        // lists 18 buttons.
        Assert.Equal(JoystickOffset.PointOfViewControllers0, lida.Joystick1PunchRed.JoystickOffset);
        Assert.Equal(18, lida.Buttons.Count);
        // Malformed JSON yields a default configuration instead of throwing, with button values of
        // 0.
        Assert.Equal(0, JoystickConfigSerializer.Desserializar("{nao e json").Joystick3BodyRed.Value);
    }

    [Fact]
    public void Judge_gets_the_bound_device_or_a_free_one()
    {
        Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();
        var vinculos = new Dictionary<int, Guid> { [1] = b };

        // Judge 1 is bound to b, so b is returned when it is present. When b is absent, the result
        // is null rather than some free device.
        Assert.Equal(b, SeletorDeJoystick.Selecionar([a, b], 1, vinculos));
        Assert.Null(SeletorDeJoystick.Selecionar([a, c], 1, vinculos));
        // Judge 2's own slot holds the device bound to judge 1, so the first free one is taken.
        Assert.Equal(a, SeletorDeJoystick.Selecionar([a, b, c], 2, vinculos));
        Assert.Equal(c, SeletorDeJoystick.Selecionar([a, b, c], 3, vinculos));
        Assert.Null(SeletorDeJoystick.Selecionar([b], 3, vinculos));
    }

    [Fact]
    public void Grayscale_gives_a_new_bitmap_with_the_weighted_gray()
    {
        using var original = new Bitmap(2, 1);
        original.SetPixel(0, 0, Color.FromArgb(200, 100, 50));
        original.SetPixel(1, 0, Color.White);

        using var cinza = original.ToGrayscale();

        var pixel = cinza.GetPixel(0, 0);
        // Standard luminance weights such as 0.299, 0.587 and 0.114 turn 200, 100, 50 into about
        // 59.8 + 58.7 + 5.7 = 124.2. The range allows for rounding.
        Assert.InRange(pixel.R, 122, 126);
        Assert.Equal((pixel.R, pixel.R), (pixel.G, pixel.B));
        Assert.Equal(255, cinza.GetPixel(1, 0).R);
        // The source pixel is unchanged, so the gray image is a separate bitmap.
        Assert.Equal(Color.FromArgb(200, 100, 50).ToArgb(), original.GetPixel(0, 0).ToArgb());
    }
}
