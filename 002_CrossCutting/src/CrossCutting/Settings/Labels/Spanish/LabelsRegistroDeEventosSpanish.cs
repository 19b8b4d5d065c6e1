/*
 * Provides the Spanish text for the live event log window through ILabelsRegistroDeEventos. It
 * covers the title, the filter and clear controls, column headers, the event total and a hint.
 * Each property returns a fixed literal.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish
{
    public class LabelsRegistroDeEventosSpanish : ILabelsRegistroDeEventos
    {
        public string Titulo => "Registro de Eventos del Combate";
        public string Subtitulo => "Siga todos los eventos en tiempo real";
        public string Filtros => "Filtros";
        /// <summary>
        /// The label spells out its rule, "valor &gt; 0". An event with a value of zero or below is
        /// what the user reads as filtered out.
        /// </summary>
        public string FiltroApenasPontos => "Solo puntos (valor > 0)";
        public string LimparRegistro => "Limpiar registro";
        public string ColunaTipo => "Tipo";
        public string ColunaDataHora => "Fecha/Hora";
        public string ColunaDispositivo => "Dispositivo";
        public string ColunaPontos => "Puntos";
        public string ColunaValor => "Valor";
        public string ColunaDescricao => "Descripción";
        public string TotalDeEventos => "Total de eventos";
        public string Dica => "Los eventos más recientes aparecen arriba";
    }
}
