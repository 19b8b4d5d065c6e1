namespace CrossCutting.Settings.Labels.Interfaces;

/// <summary>
/// Read-only strings for the event log screen: its title and subtitle, filter options, clear
/// action, table column headers, total counter and a hint line.
/// </summary>
public interface ILabelsRegistroDeEventos
{
    string Titulo { get; }
    string Subtitulo { get; }
    string Filtros { get; }
    string FiltroApenasPontos { get; }
    string LimparRegistro { get; }
    string ColunaTipo { get; }
    string ColunaDataHora { get; }
    string ColunaDispositivo { get; }
    string ColunaPontos { get; }
    string ColunaValor { get; }
    string ColunaDescricao { get; }
    string TotalDeEventos { get; }
    string Dica { get; }
}
