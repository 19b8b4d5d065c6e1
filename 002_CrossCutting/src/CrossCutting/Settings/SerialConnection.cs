/*
 * Keeps a fixed pool of five serial receivers. Each instance opens a COM port at 115200 baud,
 * writes "v" and counts as connected only after AnalisadorDeQuadroSerial reports a handshake reply
 * on that same port. Incoming frames mark the blue and red head and body sensors as alive and
 * record timestamps. A one-second timer prunes old timestamps, clears stale sensors, resends "v"
 * every 30 ticks and notifies observers only when the state changes. _travaPorta guards the port
 * and handshake fields, _listLock guards the timestamp lists and sensor flags, and _observerLock
 * guards the observer list.
 */
using CrossCutting.Patterns.ObserverPattern;
using Domain.Enums;
using System.IO.Ports;
using System.Timers;
using Timer = System.Timers.Timer;

namespace CrossCutting.Settings;

public class SerialConnection : ISubject
{
    private const int TempoLimiteDeLeituraMs = 500;
    private const int TempoLimiteDeEscritaMs = 500;
    /// <summary>
    /// The handshake wait is longer than the read timeout, so one reply can arrive within a single
    /// attempt.
    /// </summary>
    private const int TempoLimiteDeHandshakeMs = 1200;
    private const int IntervaloDeMonitoramentoMs = 1000;
    /// <summary>
    /// At the 1000 ms interval, "v" is resent every 30 seconds while the port stays open.
    /// </summary>
    private const int CiclosEntreIdentificacoes = 30;

    private static readonly object _travaInstancias = new();
    /// <summary>
    /// The count is 1, and callers use Wait(0), so a second scan started during a running one
    /// returns an empty list at once and never queues.
    /// </summary>
    private static readonly SemaphoreSlim _travaVarredura = new(1, 1);
    /// <summary>
    /// The pool is created once and then shared; it is built in GetInstance and never replaced.
    /// </summary>
    private static SerialConnection[]? _serialConnections;

    private readonly object _listLock = new();
    private readonly object _observerLock = new();
    private readonly object _travaPorta = new();
    /// <summary>
    /// The parser carries state between reads, so it is cleared with Limpar whenever a port is
    /// opened, discarded or disconnected.
    /// </summary>
    private readonly AnalisadorDeQuadroSerial _analisador = new();

    private List<IObserver> _observer = [];
    private SerialPort? SerialPort { get; set; }
    /// <summary>
    /// This event is set by the DataReceived handler when a handshake arrives. It is null outside a
    /// connection attempt.
    /// </summary>
    private ManualResetEventSlim? _handshakeRecebido;
    /// <summary>
    /// This flag is true only after a handshake reply on the current SerialPort. A new attempt or a
    /// discard resets it.
    /// </summary>
    private bool _serialPortConnected;
    private Timer? _timer;
    /// <summary>
    /// This is the close of the last discarded port. Each discard overwrites it, so only the latest
    /// close is awaited.
    /// </summary>
    private Task _fechamentoDaPorta = Task.CompletedTask;
    /// <summary>
    /// A null value makes the next NotificarSeMudou call notify observers, whatever the current
    /// state is.
    /// </summary>
    private EstadoDaConexao? _ultimoEstadoNotificado;

    /// <summary>
    /// Each list holds frame times for one sensor, in UTC. The timer prunes entries older than
    /// VidaDoSensor.Janela, and all access happens under _listLock.
    /// </summary>
    private List<DateTime> _blueHeadLastRead = [];
    private List<DateTime> _redHeadLastRead = [];
    private List<DateTime> _blueBodyLastRead = [];
    private List<DateTime> _redBodyLastRead = [];

    public bool BlueBodyIsConnected { get; private set; }
    public bool RedBodyIsConnected { get; private set; }
    public bool BlueHeadIsConnected { get; private set; }
    public bool RedHeadIsConnected { get; private set; }
    public bool HeadEnabled { get; private set; }
    public bool BodyEnabled { get; private set; }

    /// <summary>
    /// All three checks must hold: an open port alone, without a handshake reply, does not count as
    /// connected.
    /// </summary>
    public bool IsConnected
    {
        get
        {
            lock (_travaPorta)
                return SerialPort != null && SerialPort.IsOpen && _serialPortConnected;
        }
    }

    public int Port { get; private set; }
    /// <summary>
    /// Counts timer ticks since "v" was last sent. It is reset to zero on reaching
    /// CiclosEntreIdentificacoes.
    /// </summary>
    private int _count;

    /// <summary>
    /// Private, so instances exist only as the five pool members created in GetInstance.
    /// </summary>
    private SerialConnection()
    {
        _blueHeadLastRead = [];
        _redHeadLastRead = [];
        _blueBodyLastRead = [];
        _redBodyLastRead = [];
    }

    /// <summary>
    /// Any index above 4 falls back to instance 0; for example, 7 returns the same object as 0. A
    /// negative index is not remapped, and the array access throws IndexOutOfRangeException.
    /// </summary>
    public static SerialConnection GetInstance(int instance = 0)
    {
        if (instance > 4)
            instance = 0;

        if (_serialConnections == null)
        {
            lock (_travaInstancias)
            {
                // Double-checked locking: the array is filled completely before it is assigned, so
                // no thread sees a partly built pool.
                if (_serialConnections == null)
                {
                    SerialConnection[] instancias = new SerialConnection[5];

                    for (int indice = 0; indice < instancias.Length; indice++)
                        instancias[indice] = new SerialConnection();

                    _serialConnections = instancias;
                }
            }
        }

        return _serialConnections[instance];
    }

    public static SerialConnection[] GetAllInstance()
    {
        // This call exists only to force the pool to be created before the field is read.
        GetInstance();
        return _serialConnections!;
    }

    public static bool IsAnyConnected()
    {
        GetInstance();
        return _serialConnections!.Any(x => x.IsConnected);
    }

    public static IReadOnlyList<int> ObterPortasDisponiveis()
    {
        return ObterPortasSeriais()
            .Select(x => x.Numero)
            .ToList();
    }

    /// <summary>
    /// For example, the names ["COM3","COM10","com3","LPT1"] map to 3, 10, 3 and 0. LPT1 is
    /// dropped, the duplicate 3 keeps its first name, and the result is (COM3,3),(COM10,10). Any
    /// exception from GetPortNames yields an empty list.
    /// </summary>
    private static IReadOnlyList<(string Nome, int Numero)> ObterPortasSeriais()
    {
        try
        {
            return SerialPort.GetPortNames()
                .Select(nome => (Nome: nome, Numero: ObterNumeroDaPorta(nome)))
                .Where(x => x.Numero > 0)
                .GroupBy(x => x.Numero)
                .Select(x => x.First())
                .OrderBy(x => x.Numero)
                .ToList();
        }
        catch (Exception)
        {
            return [];
        }
    }

    /// <summary>
    /// "COM12" gives 12, while "COMX", "COM" and "COM0" all give 0, which callers filter out as no
    /// port.
    /// </summary>
    private static int ObterNumeroDaPorta(string nomeDaPorta)
    {
        if (!nomeDaPorta.StartsWith("COM", StringComparison.OrdinalIgnoreCase))
            return 0;

        return int.TryParse(nomeDaPorta[3..], out int numero)
            ? numero
            : 0;
    }

    /// <summary>
    /// Only ports with a handshake count, and Port values of 0 are excluded.
    /// </summary>
    public static IReadOnlyList<int> ObterPortasEmUso()
    {
        return GetAllInstance()
            .Where(x => x.IsConnected)
            .Select(x => x.Port)
            .Where(x => x > 0)
            .ToList();
    }

    /// <summary>
    /// On a pool thread, this passes the available ports and the ports in use to
    /// PlanejadorDeVarreduraSerial. It then lets the planner distribute candidates over the indexes
    /// of disconnected instances, and each try goes through AssumirPorta. Cancellation or any other
    /// exception gives an empty list.
    /// </summary>
    public static async Task<IReadOnlyList<AtribuicaoDeReceptor>> ConectarTodosAsync(
        CancellationToken cancelamento = default)
    {
        if (!_travaVarredura.Wait(0))
            return [];

        try
        {
            return await Task.Run(
                () =>
                {
                    IReadOnlyList<(string Nome, int Numero)> candidatas = PlanejadorDeVarreduraSerial.SelecionarCandidatas(
                        ObterPortasSeriais(),
                        ObterPortasEmUso());
                    List<int> instancias = GetAllInstance()
                        .Select((instancia, indice) => new { instancia, indice })
                        .Where(x => !x.instancia.IsConnected)
                        .Select(x => x.indice)
                        .ToList();

                    return PlanejadorDeVarreduraSerial.Distribuir(
                        candidatas,
                        instancias,
                        (indice, nomeDaPorta) => GetInstance(indice).AssumirPorta(
                            nomeDaPorta,
                            ObterNumeroDaPorta(nomeDaPorta)),
                        cancelamento);
                },
                cancelamento);
        }
        catch (OperationCanceledException)
        {
            return [];
        }
        catch (Exception)
        {
            return [];
        }
        finally
        {
            // This is reached only after Wait(0) succeeded, so every scan that started releases
            // the semaphore exactly once.
            _travaVarredura.Release();
        }
    }

    /// <summary>
    /// Refuses an instance that is already connected. Port is set only after the handshake
    /// succeeds, so a failed try leaves it unchanged.
    /// </summary>
    internal bool AssumirPorta(string nomeDaPorta, int numeroDaPorta)
    {
        if (IsConnected)
            return false;

        if (!TentarConectar(nomeDaPorta))
            return false;

        Port = numeroDaPorta;
        return true;
    }

    /// <summary>
    /// Returns the number of the first port that answers the handshake, trying ports in ascending
    /// order, or -1 if none answers.
    /// </summary>
    public int Connect(int? serialPort = null)
    {
        Disconnected();
        // The old port must be closed before the same port can be opened again.
        _fechamentoDaPorta.Wait();

        IEnumerable<(string Nome, int Numero)> candidatas = ObterPortasSeriais();

        // If the requested number is not among the present ports, the loop has nothing to try and
        // -1 is returned.
        if (serialPort.HasValue)
            candidatas = candidatas.Where(x => x.Numero == serialPort.Value).ToList();

        foreach ((string Nome, int Numero) candidata in candidatas)
        {
            if (TentarConectar(candidata.Nome))
            {
                Port = candidata.Numero;
                return Port;
            }
        }

        return -1;
    }

    private bool TentarConectar(string nomeDaPorta)
    {
        SerialPort? porta = null;
        ManualResetEventSlim handshake = new(false);

        try
        {
            // Clearing the parser keeps leftover text from a previous port out of this port's
            // first reply.
            _analisador.Limpar();

            porta = new SerialPort(nomeDaPorta)
            {
                BaudRate = 115200,
                ReadBufferSize = 64,
                Parity = Parity.None,
                StopBits = StopBits.One,
                Handshake = Handshake.None,
                RtsEnable = false,
                DtrEnable = false,
                ReadTimeout = TempoLimiteDeLeituraMs,
                WriteTimeout = TempoLimiteDeEscritaMs
            };

            // The port and event are published under the lock before Open, so the DataReceived
            // handler can match the replying port to SerialPort and set this event.
            lock (_travaPorta)
            {
                _handshakeRecebido = handshake;
                SerialPort = porta;
                _serialPortConnected = false;
            }

            // The handler is attached before Open and before writing "v", so a fast reply cannot
            // arrive unhandled.
            porta.DataReceived += SerialPort_DataReceived;
            porta.Open();
            porta.WriteLine("v");

            bool recebeuHandshake = handshake.Wait(TempoLimiteDeHandshakeMs);
            // The event is disposed after the wait. The field is cleared only if it still holds
            // this event.
            EsquecerHandshake(handshake);

            // Disconnected also releases the wait; only a reply on the port still in place counts.
            lock (_travaPorta)
                recebeuHandshake &= ReferenceEquals(SerialPort, porta) && _serialPortConnected;

            if (!recebeuHandshake)
            {
                DescartarPorta(porta);
                return false;
            }

            // The timer starts only after a confirmed handshake, and any previous timer is
            // replaced.
            IniciarMonitoramento();

            return true;
        }
        catch (Exception)
        {
            EsquecerHandshake(handshake);

            if (porta != null)
                DescartarPorta(porta);

            return false;
        }
    }

    /// <summary>
    /// Comparing by reference keeps a newer attempt's event in place if another attempt has already
    /// replaced it.
    /// </summary>
    private void EsquecerHandshake(ManualResetEventSlim handshake)
    {
        lock (_travaPorta)
        {
            if (ReferenceEquals(_handshakeRecebido, handshake))
                _handshakeRecebido = null;
        }

        handshake.Dispose();
    }

    /// <summary>
    /// Exceptions from Set are swallowed because the event may belong to an attempt that already
    /// ended and disposed it.
    /// </summary>
    private static void SinalizarHandshake(ManualResetEventSlim? handshake)
    {
        try
        {
            handshake?.Set();
        }
        catch (Exception)
        {
        }
    }

    private void IniciarMonitoramento()
    {
        _timer?.Stop();
        _timer?.Dispose();
        // Resetting to null makes the first tick after a new connection notify observers.
        _ultimoEstadoNotificado = null;

        _timer = new Timer();
        _timer.Interval = IntervaloDeMonitoramentoMs;
        _timer.Elapsed += timer_Elapsed;
        _timer.Start();
    }

    /// <summary>
    /// Fields are cleared only if this port is still the current one, so discarding a stale port
    /// leaves a newer connection intact.
    /// </summary>
    private void DescartarPorta(SerialPort porta)
    {
        try
        {
            porta.DataReceived -= SerialPort_DataReceived;
        }
        catch (Exception)
        {
        }

        lock (_travaPorta)
        {
            if (ReferenceEquals(SerialPort, porta))
            {
                SerialPort = null;
                _serialPortConnected = false;
                _handshakeRecebido = null;
            }
        }

        _analisador.Limpar();

        // Close runs on a background task so that the caller does not wait for the port to close;
        // Connect waits for it before it opens a port again.
        _fechamentoDaPorta = Task.Run(() =>
        {
            try
            {
                porta.Close();
                porta.Dispose();
            }
            catch (Exception)
            {
            }
        });
    }

    /// <summary>
    /// The timer stops first so that no tick runs against the torn-down state. Signalling the
    /// handshake ends a pending TentarConectar wait at once instead of after 1200 ms. Observers are
    /// always notified with null, even when nothing was connected.
    /// </summary>
    public void Disconnected()
    {
        _timer?.Stop();
        _timer?.Dispose();
        _timer = null;

        SerialPort? porta;
        ManualResetEventSlim? handshake;

        lock (_travaPorta)
        {
            porta = SerialPort;
            handshake = _handshakeRecebido;
            SerialPort = null;
            _handshakeRecebido = null;
            _serialPortConnected = false;
        }

        SinalizarHandshake(handshake);

        if (porta != null)
            DescartarPorta(porta);

        Port = 0;
        _analisador.Limpar();

        lock (_listLock)
        {
            _blueBodyLastRead.Clear();
            _redBodyLastRead.Clear();
            _blueHeadLastRead.Clear();
            _redHeadLastRead.Clear();

            BlueBodyIsConnected = false;
            RedBodyIsConnected = false;
            BlueHeadIsConnected = false;
            RedHeadIsConnected = false;
        }

        _ultimoEstadoNotificado = null;
        Notify(null);
    }

    /// <summary>
    /// Takes a snapshot of the port and sensor flags for comparison. IsConnected takes _travaPorta,
    /// but the sensor flags are read without _listLock.
    /// </summary>
    private EstadoDaConexao CapturarEstado() => new(
        Porta: IsConnected,
        TroncoAzul: BlueBodyIsConnected,
        TroncoVermelho: RedBodyIsConnected,
        CabecaAzul: BlueHeadIsConnected,
        CabecaVermelha: RedHeadIsConnected);

    /// <summary>
    /// Record structs compare by value. For example, if only CabecaVermelha flips from true to
    /// false, one notification is sent, and later ticks with the same five flags stay silent.
    /// </summary>
    private void NotificarSeMudou()
    {
        EstadoDaConexao atual = CapturarEstado();

        if (_ultimoEstadoNotificado == atual)
            return;

        _ultimoEstadoNotificado = atual;
        Notify(null);
    }

    private readonly record struct EstadoDaConexao(
        bool Porta,
        bool TroncoAzul,
        bool TroncoVermelho,
        bool CabecaAzul,
        bool CabecaVermelha);

    /// <summary>
    /// Disabling forces both head flags false. Enabling leaves them false until the next head frame
    /// arrives. Observers are notified either way.
    /// </summary>
    public void SetHeadEnabled(bool enabled)
    {
        HeadEnabled = enabled;

        RedHeadIsConnected &= enabled;
        BlueHeadIsConnected &= enabled;

        Notify(null);
    }

    public void SetBodyEnabled(bool enabled)
    {
        BodyEnabled = enabled;

        RedBodyIsConnected &= enabled;
        BlueBodyIsConnected &= enabled;

        Notify(null);
    }

    /// <summary>
    /// Flags are only cleared here, never set. For example, with the last blue body frame at 10.0
    /// s, a tick at 12.9 s keeps it (2.9 &lt; 3) and the sensor stays alive. A tick at 13.0 s
    /// removes it (&lt;= limite), leaves the list empty and clears BlueBodyIsConnected.
    /// </summary>
    private void timer_Elapsed(object? sender, ElapsedEventArgs e)
    {
        DateTime agora = DateTime.UtcNow;
        DateTime limite = agora - VidaDoSensor.Janela;

        lock (_listLock)
        {
            _blueBodyLastRead.RemoveAll(x => x <= limite);
            _redBodyLastRead.RemoveAll(x => x <= limite);
            _blueHeadLastRead.RemoveAll(x => x <= limite);
            _redHeadLastRead.RemoveAll(x => x <= limite);

            BlueBodyIsConnected = BlueBodyIsConnected && VidaDoSensor.EstaVivo(_blueBodyLastRead, agora);
            RedBodyIsConnected = RedBodyIsConnected && VidaDoSensor.EstaVivo(_redBodyLastRead, agora);
            BlueHeadIsConnected = BlueHeadIsConnected && VidaDoSensor.EstaVivo(_blueHeadLastRead, agora);
            RedHeadIsConnected = RedHeadIsConnected && VidaDoSensor.EstaVivo(_redHeadLastRead, agora);
        }

        // _count is touched only by timer ticks. After 30 ticks, "v" is written again.
        _count++;

        if (_count >= CiclosEntreIdentificacoes)
        {
            _count = 0;
            EnviarIdentificacao();
        }

        NotificarSeMudou();
    }

    /// <summary>
    /// The port reference is copied under the lock and written outside it, so a write that may
    /// block up to 500 ms does not hold _travaPorta. Failures are ignored.
    /// </summary>
    private void EnviarIdentificacao()
    {
        SerialPort? porta;

        lock (_travaPorta)
            porta = SerialPort;

        if (porta == null)
            return;

        try
        {
            if (porta.IsOpen)
                porta.WriteLine("v");
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// One chunk of text can yield several readings, because the parser may split it or complete a
    /// reading buffered from earlier reads.
    /// </summary>
    private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
        try
        {
            SerialPort porta = (SerialPort)sender;

            if (!porta.IsOpen)
                return;

            string textoRecebido = porta.ReadExisting();

            foreach (LeituraSerial leitura in _analisador.Analisar(textoRecebido))
            {
                if (leitura.Tipo == TipoDeLeituraSerial.Handshake)
                {
                    lock (_travaPorta)
                    {
                        // A handshake from a port that is no longer current ends processing, and
                        // the remaining readings of that chunk are dropped.
                        if (!ReferenceEquals(SerialPort, porta))
                            return;

                        _serialPortConnected = true;
                        _handshakeRecebido?.Set();
                    }

                    continue;
                }

                if (leitura.Quadro != null)
                {
                    // The state is recorded before observers are told. Notify still filters out
                    // frames from disabled sensor groups.
                    SetConnected(leitura.Quadro);
                    Notify(leitura.Quadro);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Frames from a disabled group, and devices not listed, match no case and are neither recorded
    /// nor marked connected.
    /// </summary>
    private void SetConnected(FrameRecept frameRecept)
    {
        DateTime agora = DateTime.UtcNow;

        lock (_listLock)
        {
            switch (frameRecept.Device)
            {
                case DeviceEnum.BlueBody when BodyEnabled:
                    BlueBodyIsConnected = true;
                    _blueBodyLastRead.Add(agora);
                    break;

                case DeviceEnum.RedBody when BodyEnabled:
                    RedBodyIsConnected = true;
                    _redBodyLastRead.Add(agora);
                    break;

                case DeviceEnum.BlueHead when HeadEnabled:
                    BlueHeadIsConnected = true;
                    _blueHeadLastRead.Add(agora);
                    break;

                case DeviceEnum.RedHead when HeadEnabled:
                    RedHeadIsConnected = true;
                    _redHeadLastRead.Add(agora);
                    break;
            }
        }
    }

    public void Attach(IObserver observer)
    {
        lock (_observerLock)
            _observer.Add(observer);
    }

    public void Detach(IObserver observer)
    {
        lock (_observerLock)
            _observer.Remove(observer);
    }

    /// <summary>
    /// Frames from disabled sensor groups are not delivered, but null state notifications always
    /// are. The observer list is copied, so Attach or Detach during delivery does not change this
    /// round. Each Update runs on its own task, so calls may overlap and finish in any order, and
    /// their exceptions are not observed.
    /// </summary>
    public void Notify(FrameRecept? frameRecept)
    {
        try
        {
            if (frameRecept != null)
            {
                if (!HeadEnabled && new[] { DeviceEnum.BlueHead, DeviceEnum.RedHead }.Contains(frameRecept.Device))
                    return;

                if (!BodyEnabled && new[] { DeviceEnum.BlueBody, DeviceEnum.RedBody }.Contains(frameRecept.Device))
                    return;
            }

            IObserver[] observadores;

            lock (_observerLock)
                observadores = _observer.ToArray();

            foreach (IObserver observador in observadores)
            {
                _ = Task.Run(() => observador.Update(frameRecept));
            }
        }
        catch (Exception)
        {
        }
    }
}
