namespace CrossCutting.Settings.Labels.Interfaces;

/// <summary>
/// Read-only strings for the resume prompt shown when a fight is found.
/// </summary>
public interface ILabelsRetomada
{
    string Titulo { get; }
    string LutaEncontrada { get; }
}
