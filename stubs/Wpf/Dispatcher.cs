// Stand-in for WPF's dispatcher threading (System.Windows.Threading and System.Windows.Application),
// which does not exist off Windows. Only the members MatchServiceBase calls: one shared dispatcher
// that runs the actions handed to BeginInvoke in order on its own thread, a timer that raises Tick
// on that thread, and no WPF application (Application.Current is null). On Windows 003_Service
// builds with the real WPF and this folder is not compiled.
using System.Collections.Concurrent;

namespace System.Windows.Threading
{
    public enum DispatcherPriority
    {
        Normal,
        Send
    }

    public sealed class Dispatcher
    {
        private static readonly Lazy<Dispatcher> _compartilhado = new(() => new Dispatcher());
        private readonly BlockingCollection<Action> _fila = new();

        private Dispatcher()
        {
            new Thread(Executar) { IsBackground = true, Name = "Dispatcher" }.Start();
        }

        public static Dispatcher CurrentDispatcher => _compartilhado.Value;

        public void BeginInvoke(Action acao) => _fila.Add(acao);

        public void BeginInvoke(DispatcherPriority prioridade, Action acao) => _fila.Add(acao);

        private void Executar()
        {
            foreach (Action acao in _fila.GetConsumingEnumerable())
            {
                try
                {
                    acao();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                }
            }
        }
    }

    public sealed class DispatcherTimer
    {
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        private Timer? _relogio;

        public TimeSpan Interval { get; set; }

        public event EventHandler? Tick;

        public void Start()
        {
            _relogio ??= new Timer(_ => _dispatcher.BeginInvoke(() =>
            {
                if (_relogio != null)
                    Tick?.Invoke(this, EventArgs.Empty);
            }));
            _relogio.Change(Interval, Interval);
        }

        public void Stop()
        {
            _relogio?.Dispose();
            _relogio = null;
        }
    }
}

namespace System.Windows
{
    public class Application
    {
        public static Application? Current => null;

        public Threading.Dispatcher Dispatcher => Threading.Dispatcher.CurrentDispatcher;
    }
}
