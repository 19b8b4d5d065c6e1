/*
 * Holds the Spanish text for video replay requests through ILabelsReplay: button captions with a
 * {0} slot, the question shown after a request, and colour names in upper case.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish
{
    public class LabelsReplaySpanish : ILabelsReplay
    {
        public string Titulo => "Repetición de video";
        public string BotaoAzul => "🎥 VIDEO AZUL ({0})";
        public string BotaoVermelho => "🎥 VIDEO ROJO ({0})";
        /// <summary>
        /// The literals are joined with +, and because all of them are constants they combine at
        /// compile time. {0} receives the requester. The "\n\n" breaks split the text into
        /// paragraphs, and the last three lines tie Yes, No and Cancel to accepted, rejected and
        /// not counted.
        /// </summary>
        public string Pergunta =>
            "Repetición solicitada por {0}.\n\n" +
            "¿La repetición fue ACEPTADA?\n\n" +
            "Sí — aceptada: se mantiene la cuota y se abre el marcador para corrección.\n" +
            "No — rechazada: el atleta pierde 1 cuota.\n" +
            "Cancelar — la solicitud no cuenta.";
        public string Azul => "AZUL";
        public string Vermelho => "ROJO";
    }
}
