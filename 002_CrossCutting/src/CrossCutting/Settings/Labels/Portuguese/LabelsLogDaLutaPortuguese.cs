/*
 * Maps each ILabelsLogDaLuta member to a fixed Portuguese text for the fight log: column headers
 * first, then strike, athlete, input-source and event names. Every getter returns a literal with
 * no placeholders, so none of these texts needs formatting arguments.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
    public class LabelsLogDaLutaPortuguese : ILabelsLogDaLuta
    {
        public string ColunaHora => "Hora";
        public string ColunaRound => "Round";
        public string ColunaTempo => "Tempo";
        public string ColunaGolpe => "Golpe";
        public string ColunaAtleta => "Atleta";
        public string ColunaOrigem => "Origem";
        public string ColunaEvento => "Evento";
        public string ColunaPontos => "Pontos";
        public string ColunaPlacar => "Placar";

        /// <summary>
        /// GolpeSemPonto shares the text "Golpe" with ColunaGolpe, so a row and its column header
        /// can show the same word.
        /// </summary>
        public string GolpeSemPonto => "Golpe";
        public string GolpeSoco => "Soco";
        public string GolpeTronco => "Tronco";
        public string GolpeTroncoComGiro => "Tronco com giro";
        public string GolpeCabeca => "Cabeça";
        public string GolpeCabecaComGiro => "Cabeça com giro";
        public string GolpeGamJeom => "Gam-jeom";

        /// <summary>
        /// Colour names here are title case, unlike the all-capitals AZUL and VERMELHO of
        /// LabelsScoreboardPortuguese.
        /// </summary>
        public string AtletaAzul => "Azul";
        public string AtletaVermelho => "Vermelho";

        /// <summary>
        /// Seven sources: a body and a head source for each colour, plus three numbered judges;
        /// OrigemCabecaVermelha uses the feminine adjective to agree with Cabeça.
        /// </summary>
        public string OrigemTroncoAzul => "Tronco azul";
        public string OrigemTroncoVermelho => "Tronco vermelho";
        public string OrigemCabecaAzul => "Cabeça azul";
        public string OrigemCabecaVermelha => "Cabeça vermelha";
        public string OrigemJuiz1 => "Juiz 1";
        public string OrigemJuiz2 => "Juiz 2";
        public string OrigemJuiz3 => "Juiz 3";

        /// <summary>
        /// Event names are plain phrases; several come in pairs that mark opposite transitions,
        /// such as paused and resumed, or proposed and undone.
        /// </summary>
        public string EventoRoundIniciado => "Round iniciado";
        public string EventoRoundPausado => "Round pausado";
        public string EventoRoundRetomado => "Round retomado";
        public string EventoKyeShi => "Kye-shi";
        public string EventoDescanso => "Descanso";
        public string EventoJoystick => "Joystick";
        public string EventoSensor => "Sensor";
        public string EventoPontoNaMesa => "Ponto na mesa";
        public string EventoCorrecaoNaMesa => "Correção na mesa";
        public string EventoHardwareDesconectado => "Hardware desconectado";
        public string EventoFimDeRound => "Fim de round";
        public string EventoFimDeLuta => "Fim de luta";
        public string EventoVencedorDoRound => "Vencedor do round";
        public string EventoVencedorDaLuta => "Vencedor da luta";
        public string EventoResultadoProposto => "Resultado proposto";
        public string EventoResultadoDesfeito => "Resultado desfeito";
        public string EventoLutaRetomada => "Luta retomada";
        /// <summary>
        /// The four replay texts cover a request and its three outcomes: accepted, rejected or
        /// cancelled.
        /// </summary>
        public string EventoReplaySolicitado => "Replay solicitado";
        public string EventoReplayAceito => "Replay aceito";
        public string EventoReplayRejeitado => "Replay rejeitado";
        public string EventoReplayCancelado => "Replay cancelado";
        public string EventoRoundEmCorrecao => "Round em correção";
        public string EventoRoundReaberto => "Round reaberto";
    }
}
