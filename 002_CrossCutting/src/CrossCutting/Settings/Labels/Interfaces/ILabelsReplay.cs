namespace CrossCutting.Settings.Labels.Interfaces;

/// <summary>
/// Read-only captions for the replay request dialog: its title, one button per athlete, the
/// question and the two colour names.
/// </summary>
public interface ILabelsReplay
{
    string Titulo { get; }
    string BotaoAzul { get; }
    string BotaoVermelho { get; }
    string Pergunta { get; }
    string Azul { get; }
    string Vermelho { get; }
}
