using Domain.Entities;

namespace Service.Wt;

/// <summary>
/// Entrega a caixa de saída ao WT: uma batida por vez, na ordem em que foram gravadas, numa única
/// task de fundo.
/// </summary>
/// <remarks>
/// Uma resposta HTTP de erro conta contra a batida, que é recusada no terceiro erro para não
/// travar a fila; sem conexão, a mesma batida é tentada de novo depois de alguns segundos.
/// </remarks>
public sealed class EntregadorWt
{
    /// <summary>Erros HTTP que uma batida aguenta antes de ser recusada.</summary>
    public const int ErrosHttpParaRecusar = 3;

    /// <summary>Espera antes de tentar de novo quando não há conexão.</summary>
    public static readonly TimeSpan EsperaSemConexao = TimeSpan.FromSeconds(5);

    /// <summary>Por quanto tempo as batidas enviadas ou recusadas ficam na caixa.</summary>
    public static readonly TimeSpan Retencao = TimeSpan.FromDays(7);

    private readonly IRepositorioCaixaSaidaWt _repositorio;
    private readonly IClienteWt _cliente;
    private readonly Func<ConfiguracaoWt> _configuracao;
    private readonly SemaphoreSlim _sinal = new(0, 1);
    private readonly object _trava = new();
    private EstadoIntegracaoWt? _ultimoContato;
    private SituacaoWt _situacao;
    private Task? _laco;

    public EntregadorWt(IRepositorioCaixaSaidaWt repositorio, IClienteWt cliente, Func<ConfiguracaoWt> configuracao)
    {
        _repositorio = repositorio;
        _cliente = cliente;
        _configuracao = configuracao;
        _situacao = new SituacaoWt(EstadoDaConfiguracao(configuracao()) ?? EstadoIntegracaoWt.Aguardando, 0, 0);
    }

    public SituacaoWt Situacao
    {
        get { lock (_trava) return _situacao; }
    }

    public event Action<SituacaoWt>? SituacaoAlterada;

    /// <summary>
    /// Limpa o que foi entregue ou recusado há mais de uma semana e sobe o laço de entrega. Só a
    /// primeira chamada sobe o laço.
    /// </summary>
    public void Iniciar()
    {
        lock (_trava)
        {
            if (_laco is not null)
                return;

            _repositorio.RemoverEnviadosAntesDe(DateTime.Now - Retencao);
            _laco = Task.Run(EntregarAsync);
        }
    }

    /// <summary>Há batida nova na caixa.</summary>
    public void Acordar()
    {
        try
        {
            _sinal.Release();
        }
        catch (SemaphoreFullException)
        {
            // Já estava acordado.
        }
    }

    /// <summary>A configuração mudou: o último contato não vale mais.</summary>
    public void Reavaliar()
    {
        lock (_trava)
            _ultimoContato = null;

        Atualizar();
        Acordar();
    }

    public void ReenviarRecusados()
    {
        _repositorio.ReenviarRecusados();
        Atualizar();
        Acordar();
    }

    public Task<RespostaWt> TestarAsync(string? url) =>
        _cliente.TestarAsync(url ?? _configuracao().Url);

    /// <summary>
    /// A batida do relógio vai direto, sem passar pela caixa; uma falha é esquecida (o cliente
    /// devolve a falha na resposta, sem lançar).
    /// </summary>
    public async Task EnviarBatidaAsync(ItemCaixaSaidaWt batida)
    {
        var configuracao = _configuracao();

        if (EstadoDaConfiguracao(configuracao) is null)
            await _cliente.EnviarAsync(configuracao.Url, batida.Rota, batida.IdLutaWt, batida.Corpo);
    }

    private async Task EntregarAsync()
    {
        while (true)
        {
            var espera = Timeout.InfiniteTimeSpan;

            try
            {
                var configuracao = _configuracao();
                var item = EstadoDaConfiguracao(configuracao) is null ? _repositorio.ProximoPendente() : null;

                if (item is not null)
                {
                    espera = await EntregarAsync(configuracao, item);

                    if (espera == TimeSpan.Zero)
                        continue;
                }

                Atualizar();
            }
            catch (Exception)
            {
                // Uma falha do banco não derruba o laço: tenta de novo depois da espera.
                espera = EsperaSemConexao;
            }

            await _sinal.WaitAsync(espera);
        }
    }

    /// <summary>Envia uma batida e devolve quanto esperar antes da próxima.</summary>
    private async Task<TimeSpan> EntregarAsync(ConfiguracaoWt configuracao, ItemCaixaSaidaWt item)
    {
        var resposta = await _cliente.EnviarAsync(configuracao.Url, item.Rota, item.IdLutaWt, item.Corpo);
        var agora = DateTime.Now;

        if (resposta.Sucesso)
        {
            _repositorio.MarcarEnviado(item.Id, agora);
            RegistrarContato(EstadoIntegracaoWt.Conectado);
            return TimeSpan.Zero;
        }

        var erro = resposta.Mensagem ?? resposta.Estado.ToString();

        // O servidor respondeu: o erro conta contra a batida, e no terceiro ela é recusada.
        if (resposta.Codigo is { } codigo)
        {
            erro = $"HTTP {codigo}: {erro}";
            _repositorio.RegistrarFalha(item.Id, erro, agora);

            if (item.TentativasComErroHttp + 1 >= ErrosHttpParaRecusar)
                _repositorio.MarcarRecusado(item.Id, agora, erro);

            RegistrarContato(resposta.Estado == EstadoRespostaWt.TokenInvalido
                ? EstadoIntegracaoWt.TokenInvalido
                : EstadoIntegracaoWt.Conectado);
            return TimeSpan.Zero;
        }

        _repositorio.RegistrarFalha(item.Id, erro);
        RegistrarContato(EstadoIntegracaoWt.SemConexao);
        return EsperaSemConexao;
    }

    private void RegistrarContato(EstadoIntegracaoWt estado)
    {
        lock (_trava)
            _ultimoContato = estado;
    }

    /// <summary>Desabilitado ou NaoConfigurado; nulo quando a configuração permite entregar.</summary>
    private static EstadoIntegracaoWt? EstadoDaConfiguracao(ConfiguracaoWt configuracao)
    {
        if (!configuracao.Ativa)
            return EstadoIntegracaoWt.Desabilitado;

        if (!ConfiguracaoWt.UrlValida(configuracao.Url) || !ConfiguracaoWt.QuadraValida(configuracao.Quadra))
            return EstadoIntegracaoWt.NaoConfigurado;

        return null;
    }

    /// <summary>Recalcula a situação e avisa quando ela muda.</summary>
    private void Atualizar()
    {
        var pendentes = _repositorio.ContarPendentes();
        var recusados = _repositorio.ContarRecusados();
        SituacaoWt nova;

        lock (_trava)
        {
            var estado = EstadoDaConfiguracao(_configuracao()) ?? _ultimoContato switch
            {
                EstadoIntegracaoWt.SemConexao or EstadoIntegracaoWt.TokenInvalido => _ultimoContato.Value,
                EstadoIntegracaoWt.Conectado when pendentes == 0 => EstadoIntegracaoWt.Conectado,
                _ => EstadoIntegracaoWt.Aguardando,
            };

            nova = new SituacaoWt(estado, pendentes, recusados);

            if (nova == _situacao)
                return;

            _situacao = nova;
        }

        SituacaoAlterada?.Invoke(nova);
    }
}
