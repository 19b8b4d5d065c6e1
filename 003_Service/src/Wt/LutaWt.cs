/*
 * Parses a JSON:API fight index into LutaWt records. Ler parses the text and indexes the included
 * entities by type and id. It then turns each element of data into a fight through LerLuta, which
 * follows relationships to the competitors, their organizations, the event and the match
 * configuration. Texto, Atributos, IdRelacionado and Buscar return empty strings or null when any
 * step of that path is absent, so gaps in the source leave fields blank rather than dropping the
 * fight. A fight is dropped only when its own id or either competitor id is missing. Durations
 * arrive as mm:ss text and Duracao turns them into TimeSpan.
 */
using System.Globalization;
using System.Text.Json;

namespace Service.Wt;

/// <summary>
/// One fight as read from the index: the blue fields come from homeCompetitor and the red fields
/// from awayCompetitor.
/// </summary>
public sealed record LutaWt
{
    public required string IdLuta { get; init; }

    /// <summary>
    /// Número da luta. Quando vazio na fonte, o leitor usa o identificador da luta.
    /// </summary>
    public required string Numero { get; init; }

    /// <summary>
    /// Fase da chave.
    /// </summary>
    public string Fase { get; init; } = string.Empty;

    public required string IdAzul { get; init; }
    public required string IdVermelho { get; init; }

    public string NomeAzul { get; init; } = string.Empty;
    public string NomeVermelho { get; init; } = string.Empty;
    public string PaisAzul { get; init; } = string.Empty;
    public string PaisVermelho { get; init; } = string.Empty;
    public string EquipeAzul { get; init; } = string.Empty;
    public string EquipeVermelho { get; init; } = string.Empty;

    public string Categoria { get; init; } = string.Empty;

    /// <summary>
    /// Configuração da luta. Nula quando a TRTD não a envia
    /// ou quando ela não traz a quantidade de rounds.
    /// </summary>
    public ConfiguracaoDeLutaWt? Configuracao { get; init; }

    public SituacaoLutaWt Situacao { get; init; } = SituacaoLutaWt.Desconhecida;

    /// <summary>
    /// Built anew on each access from the fight id and the two competitor ids.
    /// </summary>
    public IdentidadeLutaWt Identidade => new(IdLuta, IdAzul, IdVermelho);
}

/// <summary>
/// Leitura do índice de lutas da TRTD.
/// O arquivo é um documento JSON:API, com as lutas em data e as entidades
/// relacionadas em included.
/// </summary>
public static class LeitorLutasWt
{
    public static IReadOnlyList<LutaWt> Ler(string documento)
    {
        // Invalid JSON makes Parse throw. The document is disposed when Ler returns, so elements
        // kept beyond that must be cloned.
        using var json = JsonDocument.Parse(documento);
        var raiz = json.RootElement;

        // When data is missing or is not an array, the result is an empty list rather than an
        // error.
        if (!raiz.TryGetProperty("data", out var lutas) ||
            lutas.ValueKind != JsonValueKind.Array)
        {
            return Array.Empty<LutaWt>();
        }

        var incluidos = Indexar(raiz);

        var resultado = new List<LutaWt>();
        foreach (var recurso in lutas.EnumerateArray())
        {
            // Resources missing an id or either competitor id come back null and are left out, so
            // the result can be shorter than data.
            if (LerLuta(recurso, incluidos) is { } luta)
            {
                resultado.Add(luta);
            }
        }
        return resultado;
    }

    /// <summary>
    /// Lutas ainda não finalizadas, na ordem recebida.
    /// </summary>
    public static IReadOnlyList<LutaWt> NaoFinalizadas(IEnumerable<LutaWt> lutas) =>
        lutas.Where(luta => luta.Situacao != SituacaoLutaWt.Finalizada).ToList();

    /// <summary>
    /// Valores oficiais do campo status: available, loaded, running e finished.
    /// </summary>
    public static SituacaoLutaWt SituacaoDe(string? status) =>
        (status ?? string.Empty).Trim().ToLowerInvariant() switch
        {
            "available" => SituacaoLutaWt.Disponivel,
            "loaded" => SituacaoLutaWt.Carregada,
            "running" => SituacaoLutaWt.EmAndamento,
            "finished" => SituacaoLutaWt.Finalizada,
            _ => SituacaoLutaWt.Desconhecida
        };

    /// <summary>
    /// Entidades relacionadas, agrupadas por tipo e identificador.
    /// </summary>
    private static Dictionary<(string Tipo, string Id), JsonElement> Indexar(JsonElement raiz)
    {
        var indice = new Dictionary<(string Tipo, string Id), JsonElement>();
        if (!raiz.TryGetProperty("included", out var incluidos) ||
            incluidos.ValueKind != JsonValueKind.Array)
        {
            return indice;
        }

        foreach (var recurso in incluidos.EnumerateArray())
        {
            var tipo = Texto(recurso, "type");
            var id = Texto(recurso, "id");
            if (tipo.Length > 0 && id.Length > 0)
            {
                // Entries without a type or an id are ignored, and a repeated type and id pair
                // keeps the last entry. Clone makes the element independent of the parsed
                // document.
                indice[(tipo, id)] = recurso.Clone();
            }
        }
        return indice;
    }

    private static LutaWt? LerLuta(JsonElement recurso, Dictionary<(string, string), JsonElement> incluidos)
    {
        var id = Texto(recurso, "id");
        var idAzul = IdRelacionado(recurso, "homeCompetitor");
        var idVermelho = IdRelacionado(recurso, "awayCompetitor");
        // The remaining attributes are optional, but these three ids are needed to build
        // Identidade.
        if (id.Length == 0 || idAzul.Length == 0 || idVermelho.Length == 0)
        {
            return null;
        }

        var atributos = Atributos(recurso);
        var competidorAzul = Buscar(incluidos, "competitors", idAzul);
        var competidorVermelho = Buscar(incluidos, "competitors", idVermelho);
        // Categoria is the event name; an unresolved event leaves it empty.
        var evento = Buscar(incluidos, "events", IdRelacionado(recurso, "event"));
        var configuracao = Buscar(incluidos, "match-configurations",
            IdRelacionado(recurso, "matchConfiguration"));

        // Texto also accepts numbers as their raw text, so number 12 becomes "12". An empty number
        // falls back to the fight id below.
        var numero = Texto(atributos, "number");

        return new LutaWt
        {
            IdLuta = id,
            Numero = numero.Length > 0 ? numero : id,
            Fase = Texto(atributos, "phase"),
            IdAzul = idAzul,
            IdVermelho = idVermelho,
            NomeAzul = Texto(Atributos(competidorAzul), "scoreboardName"),
            NomeVermelho = Texto(Atributos(competidorVermelho), "scoreboardName"),
            PaisAzul = Texto(Atributos(competidorAzul), "country"),
            PaisVermelho = Texto(Atributos(competidorVermelho), "country"),
            EquipeAzul = NomeDaEquipe(competidorAzul, incluidos),
            EquipeVermelho = NomeDaEquipe(competidorVermelho, incluidos),
            Categoria = Texto(Atributos(evento), "name"),
            Configuracao = LerConfiguracao(Atributos(configuracao)),
            Situacao = SituacaoDe(Texto(atributos, "status"))
        };
    }

    private static ConfiguracaoDeLutaWt? LerConfiguracao(JsonElement? atributos)
    {
        // Null when the fight has no matchConfiguration relationship, when the id is not in
        // included, or when the entry has no attributes object.
        if (atributos is not { } configuracao)
        {
            return null;
        }

        // The rounds count must be a JSON number that fits in an Int32; otherwise the whole
        // configuration is dropped and Configuracao stays null.
        if (!configuracao.TryGetProperty("rounds", out var rounds) ||
            !rounds.TryGetInt32(out var quantidade))
        {
            return null;
        }

        // When timing or goldenPoint is absent, the out element is default and Texto returns
        // empty. The round and rest durations then become zero, and the optional ones become null.
        configuracao.TryGetProperty("timing", out var tempo);
        configuracao.TryGetProperty("goldenPoint", out var goldenPoint);

        return new ConfiguracaoDeLutaWt(
            quantidade,
            Duracao(Texto(tempo, "round")),
            Duracao(Texto(tempo, "rest")))
        {
            // Only the rule is trimmed; an absent rules field leaves it empty.
            Regra = Texto(configuracao, "rules").Trim(),
            TempoMedico = DuracaoInformada(Texto(tempo, "injury")),
            TempoGoldenPoint = DuracaoInformada(Texto(goldenPoint, "time")),
            DiferencaMaxima = InteiroPositivo(configuracao, "maxDifference"),
            MaximoGamJeom = InteiroPositivo(configuracao, "maxPenalties"),
            CotaDeReplay = LerCotaDeReplay(configuracao)
        };
    }

    /// <summary>
    /// Cota de replay da luta, lida de videoReplayQuota.home/away:
    /// o menor dos valores informados, ou nula quando nenhum vem.
    /// </summary>
    private static int? LerCotaDeReplay(JsonElement configuracao)
    {
        if (!configuracao.TryGetProperty("videoReplayQuota", out var cota) ||
            cota.ValueKind != JsonValueKind.Object)
        {
            return null;
        }

        // For example, home 2 and away 1 gives 1, while home 3 with away missing or negative gives
        // 3. Zero counts as a value here, unlike in InteiroPositivo.
        var valores = new[] { InteiroNaoNegativo(cota, "home"), InteiroNaoNegativo(cota, "away") }
            .OfType<int>()
            .ToList();

        return valores.Count == 0 ? null : valores.Min();
    }

    /// <summary>
    /// Duração informada; 0:00 ou texto inválido resultam em nulo.
    /// </summary>
    private static TimeSpan? DuracaoInformada(string texto)
    {
        var duracao = Duracao(texto);
        // Duracao returns zero both for an explicit 0:00 and for unparseable text, so both become
        // null.
        return duracao > TimeSpan.Zero ? duracao : null;
    }

    private static int? InteiroPositivo(JsonElement elemento, string propriedade)
    {
        var valor = InteiroNaoNegativo(elemento, propriedade);
        // Zero is treated as not informed, so maxDifference 0 becomes null.
        return valor is > 0 ? valor : null;
    }

    private static int? InteiroNaoNegativo(JsonElement elemento, string propriedade)
    {
        // Fractional numbers such as 2.5, values beyond Int32 and strings holding digits all give
        // null.
        if (elemento.ValueKind != JsonValueKind.Object ||
            !elemento.TryGetProperty(propriedade, out var campo) ||
            campo.ValueKind != JsonValueKind.Number ||
            !campo.TryGetInt32(out var valor) ||
            valor < 0)
        {
            return null;
        }

        return valor;
    }

    private static string NomeDaEquipe(JsonElement? competidor,
        Dictionary<(string, string), JsonElement> incluidos)
    {
        if (competidor is not { } recurso)
        {
            return string.Empty;
        }

        // The team name comes from the competitor's organization relationship, resolved through
        // the organizations entries in included.
        var organizacao = Buscar(incluidos, "organizations", IdRelacionado(recurso, "organization"));
        return Texto(Atributos(organizacao), "name");
    }

    /// <summary>
    /// Duração no formato mm:ss, como a TRTD a envia.
    /// </summary>
    public static TimeSpan Duracao(string texto)
    {
        // For example, "1:30" gives 90 seconds. NumberStyles.None accepts only digits, so signs,
        // spaces, a third part such as "1:02:03", or text without a colon (including a numeric 120
        // read as "120") give zero. Seconds above 59 carry into minutes, so "1:75" gives 2:15.
        var partes = texto.Split(':');
        if (partes.Length != 2 ||
            !int.TryParse(partes[0], NumberStyles.None, CultureInfo.InvariantCulture, out var minutos) ||
            !int.TryParse(partes[1], NumberStyles.None, CultureInfo.InvariantCulture, out var segundos))
        {
            return TimeSpan.Zero;
        }

        return new TimeSpan(0, minutos, segundos);
    }

    private static JsonElement? Buscar(Dictionary<(string, string), JsonElement> incluidos,
        string tipo, string id) =>
        id.Length > 0 && incluidos.TryGetValue((tipo, id), out var recurso) ? recurso : null;

    private static JsonElement? Atributos(JsonElement? recurso) =>
        recurso is { ValueKind: JsonValueKind.Object } r &&
        r.TryGetProperty("attributes", out var atributos) &&
        atributos.ValueKind == JsonValueKind.Object
            ? atributos
            : null;

    private static string IdRelacionado(JsonElement recurso, string relacionamento)
    {
        if (!recurso.TryGetProperty("relationships", out var relacionamentos) ||
            relacionamentos.ValueKind != JsonValueKind.Object ||
            !relacionamentos.TryGetProperty(relacionamento, out var conteudo) ||
            conteudo.ValueKind != JsonValueKind.Object ||
            !conteudo.TryGetProperty("data", out var data))
        {
            return string.Empty;
        }

        return Texto(data, "id");
    }

    private static string Texto(JsonElement? elemento, string propriedade)
    {
        if (elemento is not { ValueKind: JsonValueKind.Object } e ||
            !e.TryGetProperty(propriedade, out var campo))
        {
            return string.Empty;
        }

        // Booleans, null, arrays and objects all read as an empty string.
        return campo.ValueKind switch
        {
            JsonValueKind.String => campo.GetString() ?? string.Empty,
            JsonValueKind.Number => campo.GetRawText(),
            _ => string.Empty
        };
    }
}
