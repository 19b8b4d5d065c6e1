/*
 * Checks a remote endpoint for a newer version of the program, downloads its installer into the
 * temp folder and launches it elevated. CheckForUpdatesAsync yields the parsed response or null,
 * and IsUpdateAvailable compares a version from it against GetCurrentVersion. DownloadUpdateAsync
 * streams the body through GravarEmDisco into a ".part" file and renames it only once the copy
 * completes. On any failure it deletes the partial and wraps the error in
 * FalhaAtualizacaoException with a reason for the screen. One HttpClient serves every call until
 * Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Domain.Entities;
namespace Service
{
    /// <summary>
    /// A verificação, o download e a instalação das atualizações do programa.
    /// </summary>
    public class UpdateService : IDisposable
    {
        private const string API_URL = "https://api.torneio.example/programa?nome=OblaBex";
        private const int TAMANHO_BUFFER = 81920;
        public const string ArgumentosInstalacaoSilenciosa = "/SILENT /SUPPRESSMSGBOXES /CLOSEAPPLICATIONS /NORESTART /SP-";

        // A verificação tem limite próprio; o download não, porque o instalador pode ser grande.
        private static readonly TimeSpan TempoLimiteVerificacao = TimeSpan.FromSeconds(15);

        private readonly HttpClient _httpClient;
        private readonly string _urlDaApi;

        /// <summary><paramref name="urlDaApi"/>: o endereço da verificação; sem ele, <c>API_URL</c>.</summary>
        public UpdateService(string? urlDaApi = null)
        {
            // No client-wide timeout, so a long download is never cut off; the check gets its own
            // limit through a linked token instead.
            _httpClient = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
            _urlDaApi = urlDaApi ?? API_URL;
        }

        /// <summary>Null quando não foi possível consultar; só o cancelamento do chamador passa adiante.</summary>
        public async Task<UpdateResponseModel?> CheckForUpdatesAsync(CancellationToken cancelamento = default)
        {
            using var limite = CancellationTokenSource.CreateLinkedTokenSource(cancelamento);
            // The linked token fires on the caller's cancellation or after 15 seconds, whichever
            // comes first.
            limite.CancelAfter(TempoLimiteVerificacao);
            try
            {
                var json = await _httpClient.GetStringAsync(_urlDaApi, limite.Token);
                var opcoes = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                return JsonSerializer.Deserialize<UpdateResponseModel>(json, opcoes);
            }
            catch (OperationCanceledException) when (cancelamento.IsCancellationRequested)
            {
                // Rethrown only when the caller's token fired; a cancellation caused by the
                // 15-second limit alone falls to the next catch and yields null.
                throw;
            }
            catch (Exception)
            {
                // Network errors, non-success status codes and malformed JSON all end here as
                // null.
                return null;
            }
        }

        public string GetCurrentVersion()
        {
            // The entry assembly can be null in some hosts, so the executing assembly is the
            // fallback.
            var versao = Assembly.GetEntryAssembly()?.GetName().Version
                ?? Assembly.GetExecutingAssembly().GetName().Version;
            return versao?.ToString() ?? "1.0.0";
        }

        public bool IsUpdateAvailable(string latestVersion, string currentVersion)
        {
            try
            {
                // Compares numerically per component, so "1.2.10" beats "1.2.9" where a string
                // comparison would not; an unparsable or null string throws and yields false, so
                // no update is offered.
                return new Version(latestVersion) > new Version(currentVersion);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Baixa o instalador para a pasta temporária, primeiro num arquivo parcial, e devolve o caminho final.
        /// </summary>
        public async Task<string> DownloadUpdateAsync(string downloadUrl, long? tamanhoEsperado, IProgress<ProgressoDownload>? progresso,
            CancellationToken cancelamento, string fileName = "OblaBexs_Update.exe")
        {
            // "-" counts as no download address.
            if (string.IsNullOrWhiteSpace(downloadUrl) || downloadUrl == "-")
                throw new FalhaAtualizacaoException(FalhaAtualizacaoEnum.UrlIndisponivel);

            // The file name is fixed, so each download replaces the previous one in the temp
            // folder.
            var caminhoFinal = Path.Combine(Path.GetTempPath(), fileName);
            var caminhoParcial = caminhoFinal + ".part";
            try
            {
                // ResponseHeadersRead lets the body be streamed to disk instead of being buffered
                // whole in memory.
                using var response = await _httpClient.GetAsync(downloadUrl, HttpCompletionOption.ResponseHeadersRead, cancelamento);
                response.EnsureSuccessStatusCode();

                // Content-Length wins, then the caller's expected size; if both are null,
                // TotalBytes stays null and Percentual reports null.
                var total = response.Content.Headers.ContentLength ?? tamanhoEsperado;
                progresso?.Report(new ProgressoDownload { BytesBaixados = 0, TotalBytes = total });

                await GravarEmDisco(response, caminhoParcial, total, progresso, cancelamento);

                // File.Move without overwrite throws when the target exists, so an older installer
                // is removed first.
                if (File.Exists(caminhoFinal))
                    File.Delete(caminhoFinal);
                File.Move(caminhoParcial, caminhoFinal);
                return caminhoFinal;
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown unwrapped, so callers can tell it apart from a
                // FalhaAtualizacaoException.
                ApagarParcial(caminhoParcial);
                throw;
            }
            catch (HttpRequestException ex)
            {
                ApagarParcial(caminhoParcial);
                // Includes the error status raised by EnsureSuccessStatusCode.
                throw new FalhaAtualizacaoException(FalhaAtualizacaoEnum.Conexao, ex);
            }
            catch (IOException ex)
            {
                ApagarParcial(caminhoParcial);
                throw new FalhaAtualizacaoException(FalhaAtualizacaoEnum.Disco, ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                ApagarParcial(caminhoParcial);
                throw new FalhaAtualizacaoException(FalhaAtualizacaoEnum.Disco, ex);
            }
            catch (Exception ex)
            {
                ApagarParcial(caminhoParcial);
                throw new FalhaAtualizacaoException(FalhaAtualizacaoEnum.Desconhecida, ex);
            }
        }

        private static async Task GravarEmDisco(HttpResponseMessage response, string caminhoParcial, long? total,
            IProgress<ProgressoDownload>? progresso, CancellationToken cancelamento)
        {
            await using var origem = await response.Content.ReadAsStreamAsync(cancelamento);
            // FileMode.Create truncates any partial left over from an earlier attempt.
            await using var destino = new FileStream(caminhoParcial, FileMode.Create, FileAccess.Write, FileShare.None, TAMANHO_BUFFER, true);

            var buffer = new byte[TAMANHO_BUFFER];
            long baixados = 0;
            int lidos;
            // Each read returns at most TAMANHO_BUFFER bytes, and a progress report follows every
            // chunk written; a read returning 0 marks the end of the body.
            while ((lidos = await origem.ReadAsync(buffer, cancelamento)) > 0)
            {
                await destino.WriteAsync(buffer.AsMemory(0, lidos), cancelamento);
                baixados += lidos;
                progresso?.Report(new ProgressoDownload { BytesBaixados = baixados, TotalBytes = total });
            }
        }

        private static void ApagarParcial(string caminhoParcial)
        {
            try
            {
                // Errors are swallowed so cleanup never hides the exception being handled.
                if (File.Exists(caminhoParcial))
                    File.Delete(caminhoParcial);
            }
            catch (Exception)
            {
                // O parcial que ficar é sobrescrito no próximo download.
            }
        }

        /// <summary>O instalador roda em modo silencioso e elevado.</summary>
        public static ProcessStartInfo CriarInicioInstalador(string caminhoInstalador)
            => new()
            {
                FileName = caminhoInstalador,
                Arguments = ArgumentosInstalacaoSilenciosa,
                UseShellExecute = true,
                Verb = "runas",
            };

        public void ExecutarInstalador(string caminhoInstalador)
        {
            try
            {
                // With UseShellExecute and the "runas" verb, Windows asks for elevation; a refusal
                // throws and is reported as Instalador. The call returns without waiting for the
                // installer to finish.
                Process.Start(CriarInicioInstalador(caminhoInstalador));
            }
            catch (Exception ex)
            {
                throw new FalhaAtualizacaoException(FalhaAtualizacaoEnum.Instalador, ex);
            }
        }

        public void Dispose()
        {
            _httpClient?.Dispose();
        }
    }
}
