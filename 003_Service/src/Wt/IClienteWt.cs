using System.Threading;
using System.Threading.Tasks;

namespace Service.Wt;

//Os três pedidos ao WT: testar a conexão, trazer as lutas de uma quadra e enviar um ponto.
public interface IClienteWt
{
    /// <summary>
    /// Each call returns a result object instead of throwing for server or network failures; the
    /// URL is passed on every call.
    /// </summary>
    Task<RespostaWt> TestarAsync(string url, CancellationToken cancelamento = default);
    Task<RespostaLutasWt> BuscarLutasAsync(string url, int quadra, CancellationToken cancelamento = default);
    Task<RespostaWt> EnviarAsync(string url, string rota, string idLuta, string corpo, CancellationToken cancelamento = default);
}
