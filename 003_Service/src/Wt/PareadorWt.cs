using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace Service.Wt;

/// <summary>
/// Transforma o código digitado na URL de conexão da quadra.
/// </summary>
/// <remarks>
/// O aparelho é que sabe a troca código→URL: esta máquina só soma o caminho
/// fixo e rejeita o código mal formado antes de enviar.
/// </remarks>
public sealed class PareadorWt : IPareadorWt
{
    /// <summary>
    /// Tempo máximo de uma tentativa de pareamento.
    /// </summary>
    public static readonly TimeSpan TempoLimite = TimeSpan.FromSeconds(10);

    /// <summary>Quantos algarismos tem o código do aparelho.</summary>
    public const int DigitosDoCodigo = 6;

    /// <summary>
    /// Caminho fixo do pareamento no servidor.
    /// </summary>
    public const string Caminho = "public_pareamento_placar";

    private readonly HttpClient _http;

    /// <summary>
    /// Sem <paramref name="http"/>, cria um cliente próprio com
    /// <see cref="TempoLimite"/>.
    /// </summary>
    public PareadorWt(HttpClient? http = null)
    {
        // The Accept header is reset even on an injected client, so a shared client loses any
        // Accept values it carried.
        _http = http ?? new HttpClient { Timeout = TempoLimite };
        _http.DefaultRequestHeaders.Accept.Clear();
        _http.DefaultRequestHeaders.Accept.Add(
            new MediaTypeWithQualityHeaderValue("application/json"));
    }

    /// <summary>
    /// O código depois de mastigado: tiram-se os espaços e hífens que alguém pode
    /// ter colado, e o que sobra tem de ser seis algarismos.
    /// </summary>
    public static string? NormalizarCodigo(string? codigo)
    {
        if (string.IsNullOrWhiteSpace(codigo))
        {
            return null;
        }

        // Only whitespace and hyphens are removed, so "123-456" and "12 34 56" both become
        // "123456"; any other separator leaves the length or digit check failing.
        var digitos = new string(codigo.Where(c => !char.IsWhiteSpace(c) && c != '-').ToArray());

        // char.IsAsciiDigit rejects non-ASCII digits that char.IsDigit would accept, so only 0-9
        // get through.
        return digitos.Length == DigitosDoCodigo && digitos.All(char.IsAsciiDigit)
            ? digitos
            : null;
    }

    /// <summary>
    /// Endereço do <c>POST</c> de pareamento no servidor.
    /// </summary>
    public static string Rota(string servidor) =>
        ConfiguracaoWt.Normalizar(servidor) + "/" + Caminho;

    public async Task<ResultadoPareamentoWt> ParearAsync(
        string servidor,
        string codigo,
        CancellationToken cancelamento = default)
    {
        // A malformed code never reaches the network and returns CodigoInvalido, the same state a
        // 400 from the server gives.
        var digitos = NormalizarCodigo(codigo);
        if (digitos is null)
        {
            return new ResultadoPareamentoWt(EstadoPareamentoWt.CodigoInvalido);
        }

        try
        {
            using var conteudo = new StringContent(
                JsonSerializer.Serialize(new { codigo = digitos }),
                Encoding.UTF8,
                "application/json");

            // Status codes outside 2xx do not throw here; PostAsync returns the response and
            // Interpretar decides the state.
            using var resposta = await _http.PostAsync(
                Rota(servidor), conteudo, cancelamento);

            // The body is read for every status so a 400 can carry the server's message.
            var corpo = await resposta.Content.ReadAsStringAsync(cancelamento);
            return Interpretar((int)resposta.StatusCode, corpo);
        }
        catch (HttpRequestException erro)
        {
            return new ResultadoPareamentoWt(EstadoPareamentoWt.SemConexao, Mensagem: erro.Message);
        }
        catch (TaskCanceledException erro)
        {
            return new ResultadoPareamentoWt(EstadoPareamentoWt.SemConexao, Mensagem: erro.Message);
        }
    }

    /// <summary>
    /// O que o aparelho diz conforme a resposta veio — separado do envio, para
    /// a prova não precisar subir um servidor para cada caso.
    /// </summary>
    public static ResultadoPareamentoWt Interpretar(int status, string corpo)
    {
        //---------------------------------------- 429: tentativas demais
        if (status == 429)
        {
            // 429 is checked before the 2xx range test so too many attempts gets its own state
            // instead of the generic Falha.
            return new ResultadoPareamentoWt(EstadoPareamentoWt.MuitasTentativas);
        }

        //---------------------------------------- 400: código que não existe
        if (status == 400)
        {
            return new ResultadoPareamentoWt(
                EstadoPareamentoWt.CodigoInvalido,
                Mensagem: LerMensagem(corpo));
        }

        //---------------------------------------- qualquer outra resposta ruim
        if (status < 200 || status > 299)
        {
            // Any non-2xx other than 400 and 429 keeps only the status number, e.g. "HTTP 503";
            // the body is ignored.
            return new ResultadoPareamentoWt(EstadoPareamentoWt.Falha, Mensagem: $"HTTP {status}");
        }

        return LerConexao(corpo);
    }

    /// <summary>
    /// A resposta de sucesso — a URL, a quadra, a área e o evento vêm em <c>data</c>.
    /// </summary>
    private static ResultadoPareamentoWt LerConexao(string corpo)
    {
        try
        {
            // A 2xx whose body is not JSON makes Parse throw, and that becomes Falha.
            using var documento = JsonDocument.Parse(corpo ?? string.Empty);
            if (!documento.RootElement.TryGetProperty("data", out var dados)
                || dados.ValueKind != JsonValueKind.Object)
            {
                return new ResultadoPareamentoWt(EstadoPareamentoWt.Falha);
            }

            var url = Texto(dados, "url");
            // A missing or non-integer numeroQuadra becomes 0, which then has to pass
            // QuadraValida.
            var quadra = dados.TryGetProperty("numeroQuadra", out var numeroQuadra)
                && numeroQuadra.TryGetInt32(out var q)
                    ? q
                    : 0;

            // Success requires both a valid URL and a valid court; area and evento are optional
            // and may stay null.
            if (!ConfiguracaoWt.UrlValida(url) || !ConfiguracaoWt.QuadraValida(quadra))
            {
                return new ResultadoPareamentoWt(EstadoPareamentoWt.Falha);
            }

            return new ResultadoPareamentoWt(
                EstadoPareamentoWt.Sucesso,
                ConfiguracaoWt.Normalizar(url!),
                quadra,
                Texto(dados, "area"),
                Texto(dados, "evento"));
        }
        catch (JsonException)
        {
            return new ResultadoPareamentoWt(EstadoPareamentoWt.Falha);
        }
    }

    private static string? LerMensagem(string corpo)
    {
        try
        {
            using var documento = JsonDocument.Parse(corpo ?? string.Empty);
            var texto = Texto(documento.RootElement, "message");
            // A blank message counts as absent, so the caller sees null rather than an empty text.
            return string.IsNullOrWhiteSpace(texto) ? null : texto;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Returns null unless the property exists and is a JSON string; numbers or objects under that
    /// name are ignored.
    /// </summary>
    private static string? Texto(JsonElement elemento, string propriedade) =>
        elemento.ValueKind == JsonValueKind.Object
        && elemento.TryGetProperty(propriedade, out var valor)
        && valor.ValueKind == JsonValueKind.String
            ? valor.GetString()
            : null;
}
