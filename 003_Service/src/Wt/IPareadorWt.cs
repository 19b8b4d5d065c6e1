using System.Threading;
using System.Threading.Tasks;

namespace Service.Wt;

//Troca o código de pareamento do WT por um token de uso.
public interface IPareadorWt
{
    /// <summary>
    /// The pairing outcome is reported through the result's state rather than by exception.
    /// </summary>
    Task<ResultadoPareamentoWt> ParearAsync(string servidor, string codigo, CancellationToken cancelamento = default);
}
