using Data;
using Domain.Entities;

namespace Service.Wt;

/// <summary>
/// O serviço que fica no ar: costura a ponte da luta, o publicador e o
/// entregador, e guarda a configuração e a situação.
///
/// É um singleton carregado sob demanda. O início não roda no construtor,
/// que o acesso à <see cref="Instancia"/> já dispara: roda em
/// <see cref="Iniciar"/>.
/// </summary>
public sealed class ServicoWt
{
    public static ServicoWt Instancia => Unica.Value;
    private static readonly Lazy<ServicoWt> Unica = new(() => new ServicoWt());

    private readonly object _trava = new();
    private readonly ClienteWt _cliente;
    private readonly EntregadorWt _entregador;
    private readonly ProcessadorWt _processador;
    private readonly PonteDaLutaWt _ponte;
    private readonly IPareadorWt _pareador = new PareadorWt();
    private ConfiguracaoWt _configuracao;
    private bool _iniciado;

    private ServicoWt()
    {
        _configuracao = ConfiguracaoWt.Carregar();
        _cliente = new ClienteWt();
        var fabrica = new RepositorioCaixaSaidaWt();
        // The lambda reads Configuracao on every call, so the deliverer sees a configuration
        // applied later without being rebuilt.
        _entregador = new EntregadorWt(fabrica, _cliente, () => Configuracao);
        _entregador.SituacaoAlterada += situacao => SituacaoAlterada?.Invoke(situacao);
        _processador = new ProcessadorWt(
            new PublicadorWt(fabrica),
            BuscarLuta,
            _entregador.Acordar,
            batida => _entregador.EnviarBatidaAsync(batida));
        // Activation is read on each use, for the same reason as the deliverer's configuration.
        _ponte = new PonteDaLutaWt(_processador, () => Configuracao.Ativa);
    }

    /// <summary>Repassa as mudanças de situação do entregador.</summary>
    public event Action<SituacaoWt>? SituacaoAlterada;

    public ConfiguracaoWt Configuracao
    {
        get { lock (_trava) return _configuracao; }
    }

    public SituacaoWt Situacao => _entregador.Situacao;

    /// <summary>
    /// Inicia o entregador. Só a primeira chamada tem efeito.
    /// </summary>
    public void Iniciar()
    {
        // Only the flag is set under the lock. The deliverer starts outside it, so a slow start
        // never blocks readers of Configuracao.
        lock (_trava)
        {
            if (_iniciado)
                return;
            _iniciado = true;
        }

        _entregador.Iniciar();
    }

    public void AplicarConfiguracao(ConfiguracaoWt nova)
    {
        // The configuration is saved and then reloaded, so the copy in memory is exactly what
        // loading from storage gives.
        nova.Salvar();
        lock (_trava)
            _configuracao = ConfiguracaoWt.Carregar();

        // The bridge and the deliverer are told only after the new configuration is in place, so
        // both read the new values.
        _ponte.Reaplicar();
        _entregador.Reavaliar();
    }

    public Task<RespostaWt> TestarConexaoAsync(string? url = null) =>
        _entregador.TestarAsync(url);

    public void ReenviarRecusados() => _entregador.ReenviarRecusados();

    /// <summary>
    /// Troca o código do pareamento no servidor que a configuração aponta
    /// no momento da chamada.
    /// </summary>
    public Task<ResultadoPareamentoWt> ParearAsync(string codigo) =>
        _pareador.ParearAsync(ConfiguracaoWt.ServidorDe(Configuracao.Url), codigo);

    /// <summary>
    /// Busca as lutas no torneio, conforme o servidor e a quadra da
    /// configuração vigente.
    /// </summary>
    public Task<RespostaLutasWt> BuscarLutasAsync()
    {
        // One snapshot is taken, so the URL and the court always come from the same configuration,
        // even if it is replaced meanwhile.
        var configuracao = Configuracao;
        return _cliente.BuscarLutasAsync(configuracao.Url, configuracao.Quadra);
    }

    public void DefinirLuta(CurrentMatch luta) => _ponte.DefinirLuta(luta);

    /// <summary>
    /// Relê a luta do banco pelo identificador; devolve nula se a leitura
    /// falhar.
    /// </summary>
    private static Fight? BuscarLuta(int id)
    {
        try
        {
            using var contexto = new BaseContext();
            return contexto.Fights.Find(id);
        }
        catch (Exception)
        {
            // Any read failure becomes null, and the processor receives no fight instead of an
            // exception.
            return null;
        }
    }
}
