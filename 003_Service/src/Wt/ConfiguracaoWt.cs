using System.Text.Json;
using Service.Retomada;

namespace Service.Wt;

/// <summary>
/// A configuração da integração com o WT: se está ativa, a URL do servidor e a quadra. Fica no
/// arquivo <c>wt.json</c>, na pasta de dados do aplicativo.
/// </summary>
public sealed class ConfiguracaoWt
{
    public const string NomeDoArquivo = "wt.json";

    public bool Ativa { get; set; }
    public string Url { get; set; } = string.Empty;
    public int Quadra { get; set; }

    private static string Arquivo => Path.Combine(GuardaDeRetratoEmArquivo.PastaPadrao, NomeDoArquivo);

    /// <summary>
    /// Sem arquivo, ou com um arquivo ilegível, a integração fica inativa e vazia.
    /// </summary>
    public static ConfiguracaoWt Carregar()
    {
        try
        {
            if (File.Exists(Arquivo))
                return JsonSerializer.Deserialize<ConfiguracaoWt>(File.ReadAllText(Arquivo)) ?? new ConfiguracaoWt();
        }
        catch (Exception)
        {
        }

        return new ConfiguracaoWt();
    }

    /// <summary>
    /// Grava num arquivo temporário e só então troca o definitivo, como o retrato da luta.
    /// </summary>
    public void Salvar()
    {
        var temporario = Arquivo + ".tmp";
        Directory.CreateDirectory(GuardaDeRetratoEmArquivo.PastaPadrao);
        File.WriteAllText(temporario, JsonSerializer.Serialize(this));
        File.Move(temporario, Arquivo, true);
    }

    /// <summary>Sem espaços nas pontas e sem "/" no fim.</summary>
    public static string Normalizar(string url) => (url ?? string.Empty).Trim().TrimEnd('/');

    /// <summary>Uma URL absoluta, http ou https.</summary>
    public static bool UrlValida(string? url) =>
        Uri.TryCreate(url?.Trim(), UriKind.Absolute, out var uri)
        && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);

    public static bool QuadraValida(int quadra) => quadra >= 1;

    /// <summary>O esquema, o host e a porta da URL; vazio quando a URL não é válida.</summary>
    public static string ServidorDe(string url) =>
        UrlValida(url) ? new Uri(url.Trim()).GetLeftPart(UriPartial.Authority) : string.Empty;
}
