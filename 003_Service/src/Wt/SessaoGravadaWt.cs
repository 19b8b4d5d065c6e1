using System.Text.Json;
using Data;
using Domain.Entities;

namespace Service.Wt;

/// <summary>
/// Uma sessão que já foi gravada na caixa de saída, vista pela ultima vez.
/// Guarda o suficiente para, mais tarde, conferir junto do torneio se a
/// sessão continua sendo a mesma.
/// </summary>
/// <param name="FightId">A luta que a gravou.</param>
/// <param name="Sessao">O identificador da sessão.</param>
/// <param name="IdLutaWt">O identificador da luta no WT.</param>
/// <param name="UltimaPosition">A última batida que chegou a ser gravada nela.</param>
/// <param name="LutaIniciada">Se ela chegou pelo menos até ter começado.</param>
/// <param name="Encerrada">Se a luta já teve o resultado confirmado.</param>
/// <param name="Identidade">
/// A identidade da sessão, lida do corpo da batida mais recente. É nula
/// nas leituras que não trazem o corpo.
/// </param>
/// <param name="UltimoId">
/// O identificador da batida mais recente da sessão na caixa, usado para
/// ler a identidade atualizada.
/// </param>
public sealed record SessaoGravadaWt(
    int FightId,
    string Sessao,
    string IdLutaWt,
    int UltimaPosition,
    bool LutaIniciada,
    bool Encerrada,
    IdentidadeLutaWt? Identidade = null,
    long UltimoId = 0)
{
    /// <summary>
    /// Agrupa os itens por luta e fica com a sessão mais recente de cada
    /// uma, a da batida de maior identificador.
    /// </summary>
    public static IReadOnlyList<SessaoGravadaWt> UltimasPorLuta(IEnumerable<ItemCaixaSaidaWt> itens)
    {
        return itens
            .GroupBy(item => item.FightId)
            .Select(luta =>
            {
                // The session of the fight's item with the highest Id is the current one. Items
                // from older sessions of the same fight are left out of every field below.
                var ultimo = luta.OrderByDescending(item => item.Id).First();
                var sessao = ultimo.Sessao;
                // Only this session's items feed the position, the flags and IdLutaWt, so a
                // restarted fight does not inherit the end of an earlier session.
                var daSessao = luta.Where(item => item.Sessao == sessao).ToList();

                return new SessaoGravadaWt(
                    FightId: luta.Key,
                    Sessao: sessao,
                    IdLutaWt: daSessao[0].IdLutaWt,
                    UltimaPosition: daSessao.Max(item => item.Position),
                    LutaIniciada: daSessao.Any(item => item.Acao == VocabularioWt.LutaIniciada),
                    Encerrada: daSessao.Any(item => item.Acao == VocabularioWt.LutaEncerrada),
                    Identidade: string.IsNullOrEmpty(ultimo.Corpo)
                        ? null
                        : PublicadorWt.IdentidadeDoCorpo(ultimo.Corpo),
                    UltimoId: ultimo.Id);
            })
            .ToList();
    }
}
