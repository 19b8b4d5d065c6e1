using Domain.Enums;

namespace CrossCutting.Settings;

/// <summary>
/// Turns the receiver's text, which ReadExisting delivers in arbitrary pieces, into readings. Lines
/// end in "\n"; the text after the last "\n" waits for the next piece.
/// </summary>
public class AnalisadorDeQuadroSerial
{
    private readonly object _trava = new();
    private string _resto = string.Empty;

    /// <summary>
    /// A line starting with "v" answers the "v" command (handshake); a line "D,V" is a frame from
    /// device D with value V. Any other line is skipped.
    /// </summary>
    public IEnumerable<LeituraSerial> Analisar(string texto)
    {
        string[] linhas;

        lock (_trava)
        {
            linhas = (_resto + texto).Split('\n');
            _resto = linhas[^1];
        }

        List<LeituraSerial> leituras = [];

        foreach (string linha in linhas[..^1].Select(x => x.TrimEnd('\r')))
        {
            if (linha.StartsWith('v'))
            {
                leituras.Add(new LeituraSerial(TipoDeLeituraSerial.Handshake, null));
                continue;
            }

            string[] partes = linha.Split(',');

            if (partes.Length == 2
                && int.TryParse(partes[0], out int dispositivo)
                && Enum.IsDefined(typeof(DeviceEnum), dispositivo)
                && int.TryParse(partes[1], out int valor))
            {
                leituras.Add(new LeituraSerial(
                    TipoDeLeituraSerial.Quadro,
                    new FrameRecept { Device = (DeviceEnum)dispositivo, Value = valor }));
            }
        }

        return leituras;
    }

    /// <summary>
    /// Drops the partial line kept from the last piece.
    /// </summary>
    public void Limpar()
    {
        lock (_trava)
            _resto = string.Empty;
    }
}
