using System;
using System.Text.Json;
using Domain.Entities;

namespace Domain.Settings;

/// <summary>
/// Converte <see cref="JoystickConfiguration"/> para e a partir de JSON, usado para guardar a
/// configuração na TbSettings. Como o CrossCutting não pode ser referenciado pelo Domain, esta
/// serialização vive aqui.
/// </summary>
public static class JoystickConfigSerializer
{
    /// <summary>
    /// Returns an empty string if serialization throws, so an empty value can mean either a failure
    /// or nothing saved.
    /// </summary>
    public static string Serializar(JoystickConfiguration configuracao)
    {
        try
        {
            return JsonSerializer.Serialize(configuracao);
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Never returns null. A blank, invalid or "null" JSON value all give a default configuration,
    /// so a bad saved value falls back to the defaults.
    /// </summary>
    public static JoystickConfiguration Desserializar(string? json)
    {
        if (string.IsNullOrWhiteSpace(json))
        {
            return new JoystickConfiguration();
        }

        try
        {
            return JsonSerializer.Deserialize<JoystickConfiguration>(json)
                   ?? new JoystickConfiguration();
        }
        catch (Exception)
        {
            return new JoystickConfiguration();
        }
    }
}
