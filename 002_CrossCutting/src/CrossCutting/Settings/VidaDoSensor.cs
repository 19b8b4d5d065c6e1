/*
 * Treats a sensor as alive if any reading falls within the last three seconds.
 */
namespace CrossCutting.Settings;

public static class VidaDoSensor
{
    public static readonly TimeSpan Janela = TimeSpan.FromSeconds(3);

    public static bool EstaVivo(IEnumerable<DateTime> leituras, DateTime agora)
    {
        return leituras.Any(leitura => agora - leitura < Janela);
    }
}
