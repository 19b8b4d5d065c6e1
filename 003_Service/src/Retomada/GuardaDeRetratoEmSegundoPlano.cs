using Domain.Entities;
using Domain.Rules;

namespace Service.Retomada
{
    //Tira do caminho da UI a gravacao do retrato em cada mudanca do placar. Cada batida regrava o
    //arquivo inteiro, e isso nao tem por que travar o clique do botao.
    //
    //Uma thread so faz a copia: a UI escreve, o trabalho em segundo plano copia, e o que mudou
    //durante a copia sai na proxima rodada.
    public sealed class GuardaDeRetratoEmSegundoPlano : IGuardaDeRetrato, System.IDisposable
    {
        private readonly IGuardaDeRetrato _guarda;
        private RetratoDaLuta? _pendente;
        private bool _apagarPendente;
        private bool _processando;
        private readonly object _trava = new();
        private System.Threading.Tasks.Task _execucao = System.Threading.Tasks.Task.CompletedTask;

        public GuardaDeRetratoEmSegundoPlano(IGuardaDeRetrato guarda)
        {
            System.ArgumentNullException.ThrowIfNull(guarda);
            _guarda = guarda;
        }

        public void Salvar(RetratoDaLuta retrato)
        {
            System.ArgumentNullException.ThrowIfNull(retrato);

            // Both pending fields change under the lock so the worker never sees a save and a
            // delete at once.
            lock (_trava)
            {
                //Substitui o que estava pendente. Os estados intermediarios nao interessam, so o
                //ultimo importa.
                _pendente = retrato;
                // A newer save cancels an earlier queued delete, and a delete drops any queued
                // save: only the last request runs.
                _apagarPendente = false;
                Agendar();
            }
        }

        public void Apagar()
        {
            lock (_trava)
            {
                _pendente = null;
                _apagarPendente = true;
                Agendar();
            }
        }

        //Espera a gravacao pendente terminar antes de ler, senao um apagamento ainda na fila faria
        //a leitura encontrar e dar como em andamento uma luta que acabou de fechar.
        public RetratoDaLuta? Carregar()
        {
            Esvaziar();
            return _guarda.Carregar();
        }

        //Espera a copia em curso terminar, para que o disco reflita o estado atual.
        public void Esvaziar()
        {
            System.Threading.Tasks.Task execucao;
            lock (_trava) { execucao = _execucao; }

            // Waits outside the lock so the worker can still take it and finish.
            execucao.Wait();
        }

        public void Dispose() => Esvaziar();

        /// <summary>
        /// Must be called with the lock held; only one worker runs at a time, and later requests
        /// are picked up by its loop.
        /// </summary>
        private void Agendar()
        {
            if (_processando) return;

            _processando = true;
            _execucao = System.Threading.Tasks.Task.Run(Processar);
        }

        /// <summary>
        /// Loops until nothing is pending, taking the latest state each pass, so rapid calls
        /// collapse into few writes.
        /// </summary>
        private void Processar()
        {
            while (true)
            {
                RetratoDaLuta? retrato;
                bool apagar;

                lock (_trava)
                {
                    retrato = _pendente;
                    apagar = _apagarPendente;
                    _pendente = null;
                    _apagarPendente = false;

                    // The flag is cleared inside the same lock, so a request arriving afterwards
                    // starts a new worker instead of being lost.
                    if (retrato == null && !apagar)
                    {
                        _processando = false;
                        return;
                    }
                }

                try
                {
                    if (apagar) _guarda.Apagar();
                    else _guarda.Salvar(retrato!);
                }
                catch (System.Exception)
                {
                    //As guardas que vem de fora deste programa nao tem o dever de nunca falhar.
                }
            }
        }
    }
}
