/*
 * Returns the Portuguese replay texts for ILabelsReplay; the two button captions and the question
 * each carry one {0} slot.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
    public class LabelsReplayPortuguese : ILabelsReplay
    {
        public string Titulo => "Replay de vídeo";
        public string BotaoAzul => "🎥 VÍDEO AZUL ({0})";
        public string BotaoVermelho => "🎥 VÍDEO VERM. ({0})";

        /// <summary>
        /// Uses \n\n for blank lines and spells out what the Sim, Não and Cancelar answers mean.
        /// </summary>
        public string Pergunta =>
            "Replay solicitado pelo {0}.\n\nO replay foi ACEITO?\n\nSim — aceito: a cota é mantida e o placar abre para correção.\nNão — rejeitado: o atleta perde 1 cota.\nCancelar — o pedido não conta.";

        public string Azul => "AZUL";
        public string Vermelho => "VERMELHO";
    }
}
