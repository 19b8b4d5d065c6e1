using Data;
using Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace Service.Wt;

/// <summary>
/// Leitura e escrita da caixa de saída. O <see cref="BaseContext"/> não é
/// guardado: cada chamada abre o seu e o fecha, porque o serviço tem um
/// publicador, um entregador e a superfície da janela lendo ao mesmo tempo.
/// </summary>
public sealed class RepositorioCaixaSaidaWt : IRepositorioCaixaSaidaWt
{
    // A falha não é anotada integral na caixa: cresceria o banco sem ninguém ler.
    private const int TamanhoMaximoErro = 500;

    private readonly Func<BaseContext> _criarContexto;

    public RepositorioCaixaSaidaWt(Func<BaseContext>? criarContexto = null)
    {
        _criarContexto = criarContexto ?? (() => new BaseContext());
    }

    public void Adicionar(ItemCaixaSaidaWt item)
    {
        using var contexto = _criarContexto();
        contexto.ItensCaixaSaidaWt.Add(item);
        contexto.SaveChanges();
    }

    /// <summary>
    /// Oldest first by Id, so the items go out in the order they were written. Refused items are
    /// skipped, so they do not hold up the queue.
    /// </summary>
    public ItemCaixaSaidaWt? ProximoPendente()
    {
        using var contexto = _criarContexto();
        return contexto.ItensCaixaSaidaWt
            .AsNoTracking()
            .Where(item => item.EnviadoEm == null && item.RecusadoEm == null)
            .OrderBy(item => item.Id)
            .FirstOrDefault();
    }

    public int ContarPendentes()
    {
        using var contexto = _criarContexto();
        return contexto.ItensCaixaSaidaWt
            .Count(item => item.EnviadoEm == null && item.RecusadoEm == null);
    }

    public int ContarRecusados()
    {
        using var contexto = _criarContexto();
        return contexto.ItensCaixaSaidaWt.Count(item => item.RecusadoEm != null);
    }

    public void MarcarEnviado(long id, DateTime enviadoEm)
    {
        Alterar(id, item =>
        {
            item.EnviadoEm = enviadoEm;
            item.Tentativas++;
            // Deixa de ser o problema atual.
            item.UltimoErro = null;
        });
    }

    public void RegistrarFalha(long id, string erro, DateTime? erroHttpEm = null) =>
        Alterar(id, item => AplicarFalha(item, erro, erroHttpEm));

    /// <summary>
    /// A refusal covers the whole session's list only to find the paired round result. Only the
    /// target's attempt count goes up.
    /// </summary>
    public void MarcarRecusado(long id, DateTime recusadoEm, string erro)
    {
        using var contexto = _criarContexto();
        var alvo = contexto.ItensCaixaSaidaWt.Find(id);
        if (alvo is null)
            return;

        var sessao = contexto.ItensCaixaSaidaWt
            .Where(item => item.Sessao == alvo.Sessao)
            .ToList();

        // Refusing a round end also refuses the round result that follows it, so that result is
        // never sent without the end it belongs to.
        foreach (var item in ItensARecusar(sessao, alvo))
        {
            item.RecusadoEm = recusadoEm;
            item.UltimoErro = Cortar(erro);
        }

        alvo.Tentativas++;
        contexto.SaveChanges();
    }

    /// <summary>
    /// Attempts and the last error are kept on resend. Only the refusal and the HTTP counters are
    /// cleared, so the history of failures stays visible.
    /// </summary>
    public int ReenviarRecusados()
    {
        using var contexto = _criarContexto();
        var recusados = contexto.ItensCaixaSaidaWt
            .Where(item => item.RecusadoEm != null)
            .ToList();

        foreach (var item in recusados)
            PrepararReenvio(item);

        contexto.SaveChanges();
        return recusados.Count;
    }

    /// <summary>
    /// Conta a falha na batida e, quando ela veio com o momento de um erro
    /// HTTP, conta também esse erro e guarda o momento do primeiro.
    /// </summary>
    public static void AplicarFalha(ItemCaixaSaidaWt item, string erro, DateTime? erroHttpEm)
    {
        item.Tentativas++;
        item.UltimoErro = Cortar(erro);

        // A failure with no HTTP moment counts only as an attempt.
        if (erroHttpEm is not { } momento)
            return;

        item.TentativasComErroHttp++;
        // `??=` keeps the moment of the first HTTP error across later failures until
        // PrepararReenvio clears it.
        item.PrimeiroErroHttpEm ??= momento;
    }

    /// <summary>
    /// As batidas que a recusa atinge: a própria e, quando ela encerra um
    /// round, o resultado desse round, que vem logo depois na sessão e
    /// ainda não foi enviado.
    /// </summary>
    public static IReadOnlyList<ItemCaixaSaidaWt> ItensARecusar(
        IEnumerable<ItemCaixaSaidaWt> itens,
        ItemCaixaSaidaWt item)
    {
        if (item.Acao != VocabularioWt.RoundEncerrado)
            return [item];

        // The result must be exactly Position + 1 in the same session and still unsent. An already
        // delivered result is left alone.
        var resultado = itens.FirstOrDefault(outro =>
            outro.Sessao == item.Sessao &&
            outro.Position == item.Position + 1 &&
            outro.Acao == VocabularioWt.ResultadoDeRound &&
            outro.EnviadoEm == null);

        return resultado is ItemCaixaSaidaWt ? [item, resultado] : [item];
    }

    /// <summary>
    /// Prepara um item recusado para ser entregue de novo: zera a recusa e
    /// a contagem de erros HTTP.
    /// </summary>
    public static void PrepararReenvio(ItemCaixaSaidaWt item)
    {
        item.RecusadoEm = null;
        item.TentativasComErroHttp = 0;
        item.PrimeiroErroHttpEm = null;
    }

    public IReadOnlyList<SessaoGravadaWt> UltimasSessoes()
    {
        using var contexto = _criarContexto();
        // O corpo das batidas não vem nesta leitura; só o da batida mais
        // recente de cada sessão não encerrada é relido, para a identidade.
        var itens = contexto.ItensCaixaSaidaWt
            .AsNoTracking()
            .Select(item => new ItemCaixaSaidaWt
            {
                Id = item.Id,
                FightId = item.FightId,
                Sessao = item.Sessao,
                Position = item.Position,
                Acao = item.Acao,
                IdLutaWt = item.IdLutaWt,
            })
            .ToList();

        // Closed sessions skip the extra read of the body and keep a null identity.
        return SessaoGravadaWt.UltimasPorLuta(itens)
            .Select(sessao => sessao.Encerrada
                ? sessao
                : sessao with { Identidade = IdentidadeDoItem(contexto, sessao.UltimoId) })
            .ToList();
    }

    /// <summary>
    /// ExecuteDelete runs straight in the database without SaveChanges. Pending items have neither
    /// date set, so they are never removed here.
    /// </summary>
    public void RemoverEnviadosAntesDe(DateTime limite)
    {
        using var contexto = _criarContexto();
        contexto.ItensCaixaSaidaWt
            .Where(item =>
                (item.EnviadoEm != null && item.EnviadoEm < limite) ||
                (item.RecusadoEm != null && item.RecusadoEm < limite))
            .ExecuteDelete();
    }

    private static IdentidadeLutaWt? IdentidadeDoItem(BaseContext contexto, long id)
    {
        var corpo = contexto.ItensCaixaSaidaWt
            .AsNoTracking()
            .Where(item => item.Id == id)
            .Select(item => item.Corpo)
            .FirstOrDefault();

        return corpo is null ? null : PublicadorWt.IdentidadeDoCorpo(corpo);
    }

    private void Alterar(long id, Action<ItemCaixaSaidaWt> alteracao)
    {
        using var contexto = _criarContexto();
        var item = contexto.ItensCaixaSaidaWt.Find(id);
        if (item is null)
            return;

        alteracao(item);
        contexto.SaveChanges();
    }

    /// <summary>
    /// An error of 800 characters is stored as its first 500. Shorter errors are kept whole.
    /// </summary>
    private static string Cortar(string erro) =>
        erro.Length <= TamanhoMaximoErro ? erro : erro[..TamanhoMaximoErro];
}
