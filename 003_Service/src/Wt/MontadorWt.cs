/*
 * Serializes action and result records into UTF-8 JSON text that shares one envelope: a data
 * object with a type name, an attributes object, and a relationships object linking the fight and
 * both competitors. Acao and Resultado each supply only their attribute body as a callback, and
 * Documento wraps that body with the common parts. Blue is always written as the home side and red
 * as the away side, in scores, penalties, relationships and winner types.
 */
namespace Service.Wt;

using System.Text;
using System.Text.Json;
using Domain.Enums;

public static class MontadorWt
{
    /// <summary>
    /// Builds a "match-actions" document. Description and source are always written as JSON null.
    /// </summary>
    public static string Acao(AcaoWt acao) =>
        Documento("match-actions", acao.Identidade, escritor =>
        {
            escritor.WriteString("action", acao.Acao);
            escritor.WriteNumber("hitlevel", acao.HitLevel);
            escritor.WriteNumber("round", acao.Round);
            escritor.WriteString("roundTime", VocabularioWt.Tempo(acao.TempoDoRound));
            escritor.WriteNumber("position", acao.Position);
            EscreverPlacar(escritor, acao.Placar);
            escritor.WriteNull("description");
            escritor.WriteNull("source");
            escritor.WriteString("timestamp", VocabularioWt.Instante(acao.Instante));
        });

    public static string Resultado(ResultadoWt resultado) =>
        Documento("match-results", resultado.Identidade, escritor =>
        {
            escritor.WriteString("status", resultado.Status);

            // A missing round becomes an explicit JSON null rather than an omitted key.
            if (resultado.Round is int round)
                escritor.WriteNumber("round", round);
            else
                escritor.WriteNull("round");

            escritor.WriteNumber("position", resultado.Position);

            escritor.WriteStartObject("result");
            escritor.WriteString("decision", resultado.Decisao);
            // On a blue win, homeType gets the victory word and awayType the defeat word; a red
            // win swaps them.
            escritor.WriteString("homeType", TipoDoLado(resultado.Vencedor, AthleteWinnerEnum.Blue));
            escritor.WriteString("awayType", TipoDoLado(resultado.Vencedor, AthleteWinnerEnum.Red));
            escritor.WriteEndObject();

            EscreverPlacar(escritor, resultado.Placar);
            escritor.WriteNull("description");
            escritor.WriteString("timestamp", VocabularioWt.Instante(resultado.Instante));
        });

    /// <summary>
    /// Returns null when there is no winner, and WriteString then emits JSON null for both homeType
    /// and awayType.
    /// </summary>
    private static string? TipoDoLado(AthleteWinnerEnum vencedor, AthleteWinnerEnum lado)
    {
        if (vencedor == AthleteWinnerEnum.None) return null;

        return vencedor == lado ? VocabularioWt.Vitoria : VocabularioWt.Derrota;
    }

    /// <summary>
    /// Writes score and penalties as sibling objects inside the currently open object, so it must
    /// be called while attributes is still open.
    /// </summary>
    private static void EscreverPlacar(Utf8JsonWriter escritor, PlacarWt placar)
    {
        escritor.WriteStartObject("score");
        escritor.WriteNumber("home", placar.PontosAzul);
        escritor.WriteNumber("away", placar.PontosVermelho);
        escritor.WriteEndObject();

        escritor.WriteStartObject("penalties");
        escritor.WriteNumber("home", placar.PenalidadesAzul);
        escritor.WriteNumber("away", placar.PenalidadesVermelho);
        escritor.WriteEndObject();
    }

    /// <summary>
    /// The callback runs between the opening and closing of attributes, so it must leave the writer
    /// at the same nesting depth it found.
    /// </summary>
    private static string Documento(string tipo, IdentidadeLutaWt identidade, Action<Utf8JsonWriter> atributos)
    {
        using var fluxo = new MemoryStream();

        // The writer is disposed, which flushes its buffered bytes, before the stream is read.
        // Reading inside this block could return truncated JSON.
        using (var escritor = new Utf8JsonWriter(fluxo))
        {
            escritor.WriteStartObject();
            escritor.WriteStartObject("data");
            escritor.WriteString("type", tipo);

            escritor.WriteStartObject("attributes");
            atributos(escritor);
            escritor.WriteEndObject();

            escritor.WriteStartObject("relationships");
            EscreverRelacionamento(escritor, "match", "matches", identidade.IdLuta);
            EscreverRelacionamento(escritor, "homeCompetitor", "competitors", identidade.IdAzul);
            EscreverRelacionamento(escritor, "awayCompetitor", "competitors", identidade.IdVermelho);
            escritor.WriteEndObject();

            escritor.WriteEndObject();
            escritor.WriteEndObject();
        }

        // The written bytes are decoded back into a .NET string for callers.
        return Encoding.UTF8.GetString(fluxo.ToArray());
    }

    /// <summary>
    /// Writes nome: { data: { type, id } }, with the id always written as a JSON string.
    /// </summary>
    private static void EscreverRelacionamento(Utf8JsonWriter escritor, string nome, string tipo, string id)
    {
        escritor.WriteStartObject(nome);
        escritor.WriteStartObject("data");
        escritor.WriteString("type", tipo);
        escritor.WriteString("id", id);
        escritor.WriteEndObject();
        escritor.WriteEndObject();
    }
}
