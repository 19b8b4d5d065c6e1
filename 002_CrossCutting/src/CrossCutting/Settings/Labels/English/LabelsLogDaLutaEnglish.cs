/*
 * Gives the English wording of the match log through ILabelsLogDaLuta. Language builds one shared
 * instance of it and returns that instance when the rules in force select English. The log texts
 * read these properties when they are asked for their text. For example, an entry whose History is
 * RoundRunning reads "Round resumed", and a BodyTech hit reads "Turning body".
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English;

/// <summary>
/// English texts for the match log: column headers, technique names, athletes, score sources and
/// event names.
/// </summary>
public class LabelsLogDaLutaEnglish : ILabelsLogDaLuta
{
    /// <summary>
    /// Headers for the nine columns of the log table, one property per column.
    /// </summary>
    public string ColunaHora => "Time of day";
    public string ColunaRound => "Round";
    public string ColunaTempo => "Time";
    public string ColunaGolpe => "Technique";
    public string ColunaAtleta => "Athlete";
    public string ColunaOrigem => "Source";
    public string ColunaEvento => "Event";
    public string ColunaPontos => "Points";
    public string ColunaPlacar => "Score";

    /// <summary>
    /// Names of the techniques. The turning variants are the texts that a BodyTech or HeadTech hit
    /// shows. Those hits score the sensor's points plus the turning extra from PontuacaoPadrao, for
    /// example body 2 + 2 = 4.
    /// </summary>
    public string GolpeSemPonto => "Hit";
    public string GolpeSoco => "Punch";
    public string GolpeTronco => "Body";
    public string GolpeTroncoComGiro => "Turning body";
    public string GolpeCabeca => "Head";
    public string GolpeCabecaComGiro => "Turning head";
    public string GolpeGamJeom => "Gam-jeom";

    public string AtletaAzul => "Blue";
    public string AtletaVermelho => "Red";

    /// <summary>
    /// Sources of a score: the four sensor positions and the three judges, matching the devices a
    /// frame can come from.
    /// </summary>
    public string OrigemTroncoAzul => "Blue body";
    public string OrigemTroncoVermelho => "Red body";
    public string OrigemCabecaAzul => "Blue head";
    public string OrigemCabecaVermelha => "Red head";
    public string OrigemJuiz1 => "Judge 1";
    public string OrigemJuiz2 => "Judge 2";
    public string OrigemJuiz3 => "Judge 3";

    /// <summary>
    /// Names of the events in the log history. They do not line up one to one with enum member
    /// names; RoundRunning shows as "Round resumed".
    /// </summary>
    public string EventoRoundIniciado => "Round started";
    public string EventoRoundPausado => "Round paused";
    public string EventoRoundRetomado => "Round resumed";
    public string EventoKyeShi => "Kye-shi";
    public string EventoDescanso => "Rest";
    public string EventoJoystick => "Joystick";
    public string EventoSensor => "Sensor";
    public string EventoPontoNaMesa => "Point at the table";
    public string EventoCorrecaoNaMesa => "Correction at the table";
    public string EventoHardwareDesconectado => "Hardware disconnected";
    public string EventoFimDeRound => "End of round";
    public string EventoFimDeLuta => "End of match";
    public string EventoVencedorDoRound => "Round winner";
    public string EventoVencedorDaLuta => "Match winner";
    public string EventoResultadoProposto => "Result proposed";
    public string EventoResultadoDesfeito => "Result undone";
    public string EventoLutaRetomada => "Match resumed";
    public string EventoReplaySolicitado => "Replay requested";
    public string EventoReplayAceito => "Replay accepted";
    public string EventoReplayRejeitado => "Replay rejected";
    public string EventoReplayCancelado => "Replay cancelled";
    public string EventoRoundEmCorrecao => "Round under correction";
    public string EventoRoundReaberto => "Round reopened";
}
