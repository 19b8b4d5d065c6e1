/*
 * Holds the Portuguese prompt for ILabelsRetomada offered when an unfinished fight is found.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
    public class LabelsRetomadaPortuguese : ILabelsRetomada
    {
        public string Titulo => "Retomar luta";

        /// <summary>
        /// Seven slots, {0} to {6}, read in order as fight, blue, red, round, two scores and save
        /// time.
        /// </summary>
        public string LutaEncontrada =>
            "Foi encontrada uma luta não finalizada:\n\nLuta {0} — {1} (azul) × {2} (vermelho)\nRound {3} · Placar {4} × {5}\nSalva às {6}\n\nDeseja retomar esta luta?";
    }
}
