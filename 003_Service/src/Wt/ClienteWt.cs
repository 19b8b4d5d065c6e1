using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
namespace Service.Wt
{
    /// <summary>
    /// A comunicação com o TelreDex: a busca das lutas da quadra e o envio do placar e do resultado.
    /// </summary>
    public sealed class ClienteWt : IClienteWt
    {
        // Curto a propósito: a comunicação permanente é a do NuEasy, e o TelreDex só entra quando uma luta é
        // carregada ou o resultado sai. Um tempo longo aqui travaria a tela na busca.
        public static readonly TimeSpan TempoLimite = TimeSpan.FromSeconds(5);

        private readonly HttpClient _http;

        /// <summary>
        /// TempoLimite applies only to a client created here; an injected one keeps its own
        /// timeout.
        /// </summary>
        public ClienteWt(HttpClient? http = null)
        {
            // O HttpClient é uma instância do serviço, nunca do método: o limite de conexões dele viraria um
            // freio no envio de uma luta com vários pontos.
            _http = http ?? new HttpClient { Timeout = TempoLimite };
            // This also replaces whatever Accept header an injected client already carried.
            _http.DefaultRequestHeaders.Accept.Clear();
            _http.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(VocabularioWt.TipoConteudo));
        }

        /// <summary>A rota das lutas da quadra, com as relações que trazem o nome e a bandeira do competidor.</summary>
        public static string RotaDeLutas(string url, int quadra)
            => ConfiguracaoWt.Normalizar(url)
                + $"/matches?filter[mat]={quadra}&sort=scheduled"
                + "&include=homeCompetitor,awayCompetitor,category,configuration";

        /// <summary><c>url + "/matches/" + ID + rota</c>, como o Ip monta o enviarPlacar, o enviarVencedor e o envioExtra.</summary>
        public static string RotaDeEnvio(string url, string rota, string idLuta)
            => $"{ConfiguracaoWt.Normalizar(url)}/matches/{Uri.EscapeDataString(idLuta)}/{rota}";

        /// <summary>Bate no <c>/status</c> na URL digitada antes de salvar. Não usa o Token.</summary>
        public async Task<RespostaWt> TestarAsync(string url, CancellationToken cancelamento = default)
        {
            return await ExecutarAsync(async () =>
            {
                using var resposta = await _http.GetAsync(ConfiguracaoWt.Normalizar(url) + "/status", cancelamento);
                return Interpretar(resposta);
            });
        }

        public async Task<RespostaLutasWt> BuscarLutasAsync(string url, int quadra, CancellationToken cancelamento = default)
        {
            // Stays empty on any failure, so the result never holds a null list.
            IReadOnlyList<LutaWt> lutas = Array.Empty<LutaWt>();
            var resposta = await ExecutarAsync(async () =>
            {
                using var resposta = await _http.GetAsync(RotaDeLutas(url, quadra), cancelamento);
                var interpretada = Interpretar(resposta);
                // On failure the body is not read.
                if (!interpretada.Sucesso) return interpretada;

                // If reading throws, ExecutarAsync reports Falha and lutas stays empty.
                lutas = LeitorLutasWt.NaoFinalizadas(
                    LeitorLutasWt.Ler(await resposta.Content.ReadAsStringAsync(cancelamento)));
                return interpretada;
            });
            return new RespostaLutasWt(resposta, lutas);
        }

        public async Task<RespostaWt> EnviarAsync(string url, string rota, string idLuta, string corpo, CancellationToken cancelamento = default)
        {
            return await ExecutarAsync(async () =>
            {
                using var conteudo = new StringContent(corpo, Encoding.UTF8);
                // Replaces the text/plain with UTF-8 charset that StringContent sets, so no
                // charset is sent.
                conteudo.Headers.ContentType = new MediaTypeHeaderValue(VocabularioWt.TipoConteudo);
                using var resposta = await _http.PostAsync(RotaDeEnvio(url, rota, idLuta), conteudo, cancelamento);
                return Interpretar(resposta);
            });
        }

        public static RespostaWt Interpretar(HttpResponseMessage resposta)
        {
            var codigo = (int)resposta.StatusCode;
            if (resposta.IsSuccessStatusCode)
                return new RespostaWt(EstadoRespostaWt.Sucesso, codigo);

            // A 404 is reported as an invalid token, the same as a 401.
            if (resposta.StatusCode is HttpStatusCode.Unauthorized or HttpStatusCode.NotFound)
                return new RespostaWt(EstadoRespostaWt.TokenInvalido, codigo);

            // Any other status keeps the reason phrase as the message.
            return new RespostaWt(EstadoRespostaWt.Falha, codigo, resposta.ReasonPhrase);
        }

        /// <summary>
        /// No exception escapes, and every outcome becomes a RespostaWt. A cancellation raised as
        /// TaskCanceledException, including the caller's, comes back as SemConexao.
        /// </summary>
        private static async Task<RespostaWt> ExecutarAsync(Func<Task<RespostaWt>> requisicao)
        {
            try
            {
                return await requisicao();
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
            {
                // Sem rede, servidor caído e timeout.
                return new RespostaWt(EstadoRespostaWt.SemConexao, Mensagem: ex.Message);
            }
            catch (Exception ex)
            {
                return new RespostaWt(EstadoRespostaWt.Falha, Mensagem: ex.Message);
            }
        }
    }
}
