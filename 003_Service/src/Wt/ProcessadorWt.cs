using System.Threading.Channels;
using Domain.Entities;

namespace Service.Wt;

/// <summary>
/// Única porta do processamento que o WT faz.
/// </summary>
/// <remarks>
/// Comandos <b>numa fila, nunca executados na hora</b>, e a fila é lida por
/// uma task própria: quem grava o registro não espera o <see cref="PublicadorWt"/>.
/// </remarks>
public sealed class ProcessadorWt : IProcessadorWt, IDisposable
{
    private readonly PublicadorWt _publicador;
    private readonly Func<int, Fight?> _buscarLuta;
    private readonly Action _acordarEntrega;
    private readonly Action<ItemCaixaSaidaWt> _enviarBatida;
    /// <summary>
    /// Unbounded so Postar never blocks or drops while the channel is open; a single reader keeps
    /// commands in the order they were posted.
    /// </summary>
    private readonly Channel<Func<PublicadorWt, int>> _fila =
        Channel.CreateUnbounded<Func<PublicadorWt, int>>(new UnboundedChannelOptions
        {
            SingleReader = true,
        });
    private readonly Task _consumidor;

    public ProcessadorWt(PublicadorWt publicador, Func<int, Fight?> buscarLuta, Action acordarEntrega, Action<ItemCaixaSaidaWt> enviarBatida)
    {
        _publicador = publicador;
        _buscarLuta = buscarLuta;
        _acordarEntrega = acordarEntrega;
        _enviarBatida = enviarBatida;
        // The consumer starts in the constructor, so commands posted right after construction are
        // already being drained.
        _consumidor = Task.Run(ConsumirAsync);
    }

    /// <summary>
    /// O bloco da luta que o WT exibe durante o round.
    /// </summary>
    /// <remarks>
    /// Só existe quando a luta tem o id do WT e os dos dois atletas.
    /// </remarks>
    public static LutaAtivaWt? LutaAtivaDe(Fight? luta, EstadoPlacarWt? estado, bool finalizada)
    {
        if (luta is null
            || string.IsNullOrWhiteSpace(luta.IdLutaWt)
            || string.IsNullOrWhiteSpace(luta.IdAzulWt)
            || string.IsNullOrWhiteSpace(luta.IdVermelhoWt))
        {
            return null;
        }

        return new LutaAtivaWt(
            luta.Id,
            new IdentidadeLutaWt(
                luta.IdLutaWt,
                luta.IdAzulWt,
                luta.IdVermelhoWt),
            finalizada,
            estado);
    }

    // ---------------------------------------------------------------------
    //  Comandos: tudo o que o WT faz passa por aqui
    // ---------------------------------------------------------------------

    /// <summary>
    /// A luta da quadra. <paramref name="fightId"/> vazio quando a luta saiu
    /// da quadra: nada de bloco.
    /// </summary>
    public void DefinirLuta(int? fightId, EstadoPlacarWt? estado, bool finalizada)
    {
        Postar(publicador =>
        {
            // Without a fight id or a state no active block is built, and passing whether an id
            // existed lets the publisher tell a fight that left the court from a fight with no WT
            // ids.
            var ativa = fightId is { } id && estado is not null
                ? LutaAtivaDe(_buscarLuta(id), estado, finalizada)
                : null;
            return publicador.DefinirLuta(ativa, fightId is not null).Count;
        });
    }

    /// <summary>O registro já gravado pela luta.</summary>
    public void Processar(RegistroLutaWt registro)
    {
        Postar(
            publicador =>
        {
            return publicador.Processar(registro).Count;
        });
    }

    /// <summary>A pulsação do cronômetro.</summary>
    public void Bater(EstadoPlacarWt estado)
    {
        Postar(publicador =>
        {
            var item = publicador.Batida(estado);
            if (item is not null)
            {
                // The heartbeat goes straight to its own sender instead of the delivery queue, so
                // it returns 0 and does not wake delivery.
                _enviarBatida.Invoke(item);
            }

            return 0;
        });
    }

    /// <summary>O desligamento da ponte: nem luta encerrada sobra na quadra.</summary>
    public void Esquecer()
    {
        Postar(
            publicador =>
        {
            publicador.Esquecer();
            return 0;
        });
    }

    /// <summary>Quando os comandos pendentes terminarem.</summary>
    public Task AguardarOciosoAsync()
    {
        // Because the marker is queued after everything already posted, its task completes only
        // when those earlier commands have run.
        var ocioso = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        Postar(_ =>
        {
            // Continuations run asynchronously so the awaiting code does not run on the consumer
            // loop and hold up the next command.
            ocioso.SetResult();
            return 0;
        });
        return ocioso.Task;
    }

    /// <summary>
    /// After Dispose completes the writer, TryWrite returns false and the command is silently
    /// dropped.
    /// </summary>
    private void Postar(Func<PublicadorWt, int> comando) => _fila.Writer.TryWrite(comando);

    private async Task ConsumirAsync()
    {
        await foreach (var comando in _fila.Reader.ReadAllAsync())
        {
            try
            {
                // Delivery is woken only when a command reports new items; heartbeats and forget
                // return 0.
                if (comando(_publicador) > 0)
                {
                    _acordarEntrega();
                }
            }
            catch (Exception)
            {
                // Um comando não pode derrubar o que vem depois dele.
            }
        }
    }

    public void Dispose()
    {
        _fila.Writer.TryComplete();
        // The wait is capped at two seconds; a command still running after that is left unfinished
        // and Dispose returns.
        _consumidor.Wait(TimeSpan.FromSeconds(2));
    }
}
