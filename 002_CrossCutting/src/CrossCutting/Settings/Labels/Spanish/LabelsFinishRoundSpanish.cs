/*
 * Supplies the Spanish text for the ILabelsFinishRound label set as fixed literals. Instances keep
 * no state, so any instance returns identical strings and can be shared freely.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish
{
    public class LabelsFinishRoundSpanish : ILabelsFinishRound
    {
        public string Title => "Ganador";
        public string Winner => "Seleccione el Ganador del Round";
        public string Blue => "Azul";
        public string Red => "Rojo";
        public string Apply => "Aplicar";
        public string Match => "Pelea";
        public string Round => "Round";
        public string BlueGamJeom => "Gam-Jeom Azul";
        public string RedGamJeom => "Gam-Jeom Rojo";
        /// <summary>
        /// Returned in lowercase, unlike most labels here, so callers that place it after a number
        /// get "puntos" as written.
        /// </summary>
        public string Points => "puntos";
        public string EmpateTotal => "Empate en todos los criterios. La decisión es del árbitro.";
        public string ResumoDosCriterios => "Resumen de criterios";
        public string Criterio => "Criterio";
        public string MotivoSugerido => "Sugerencia del sistema";
        public string MotivoArbitro => "Decisión del árbitro";
        /// <summary>
        /// This is a lowercase fragment meant to follow a criterion name rather than stand alone as
        /// a heading.
        /// </summary>
        public string MenorVence => "menor gana";
        public string CriterioDecisivo => "Criterio que decidió";
        public string Selecionado => "Seleccionado";
        public string SemSelecao => "Seleccione el ganador para aplicar.";
        public string CorrigirPlacar => "Corregir marcador";
    }
}
