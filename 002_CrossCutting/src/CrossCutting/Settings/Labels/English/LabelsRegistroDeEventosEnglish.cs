/*
 * Supplies the English captions of the match event log window as constant strings. These are the
 * title, the filter, the six grid columns, and the footer with the event total and the ordering
 * hint.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English;

public class LabelsRegistroDeEventosEnglish : ILabelsRegistroDeEventos
{
    public string Titulo => "Match Event Log";
    public string Subtitulo => "Follow every event in real time";
    public string Filtros => "Filters";
    public string FiltroApenasPontos => "Points only (value > 0)";
    public string LimparRegistro => "Clear log";

    public string ColunaTipo => "Type";
    public string ColunaDataHora => "Date/Time";
    public string ColunaDispositivo => "Device";
    public string ColunaPontos => "Points";
    public string ColunaValor => "Value";
    public string ColunaDescricao => "Description";

    public string TotalDeEventos => "Total events";
    public string Dica => "Most recent events appear on top";
}
