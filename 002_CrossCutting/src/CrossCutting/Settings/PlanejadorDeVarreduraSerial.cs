namespace CrossCutting.Settings;

/// <summary>
/// Decides which ports a scan tries and which instance takes each one.
/// </summary>
public static class PlanejadorDeVarreduraSerial
{
    /// <summary>
    /// The ports that no connected instance uses, in the given order.
    /// </summary>
    public static IReadOnlyList<(string Nome, int Numero)> SelecionarCandidatas(
        IReadOnlyList<(string Nome, int Numero)> portas,
        IReadOnlyList<int> emUso)
    {
        return portas.Where(x => !emUso.Contains(x.Numero)).ToList();
    }

    /// <summary>
    /// Each free instance, in order, takes the first untried port that answers. A port is tried at
    /// most once, so a port that failed for one instance is not tried for the next.
    /// </summary>
    public static IReadOnlyList<AtribuicaoDeReceptor> Distribuir(
        IReadOnlyList<(string Nome, int Numero)> candidatas,
        IReadOnlyList<int> instancias,
        Func<int, string, bool> assumir,
        CancellationToken cancelamento)
    {
        List<AtribuicaoDeReceptor> atribuicoes = [];
        int proxima = 0;

        foreach (int instancia in instancias)
        {
            while (proxima < candidatas.Count)
            {
                cancelamento.ThrowIfCancellationRequested();

                string nome = candidatas[proxima++].Nome;

                if (assumir(instancia, nome))
                {
                    atribuicoes.Add(new AtribuicaoDeReceptor(instancia, nome));
                    break;
                }
            }
        }

        return atribuicoes;
    }
}
