/*
 * Exercises the serial layer without a real port: the frame parser is fed text in arbitrary
 * chunks, the port-scan planner is given a fake probe, and a SerialConnection instance pushes
 * frames to an observer while one sensor group is disabled. The parser keeps an unfinished line
 * between calls, so the chunked input checks that buffering. The scan tests pass the probe as a
 * delegate, so the order of tries and the cancellation check can be recorded exactly.
 */
using CrossCutting.Patterns.ObserverPattern;
using CrossCutting.Settings;
using Domain.Enums;
using Xunit;

namespace Tests.CrossCutting;

public class SerialTests
{
    [Fact]
    public void Receiver_text_in_pieces_gives_handshake_and_frames_and_skips_junk()
    {
        var analisador = new AnalisadorDeQuadroSerial();

        // "3,4" has no line end yet, so only the handshake line comes out and the partial text
        // waits for the next call.
        var primeira = analisador.Analisar("v1.2\r\n3,4").ToList();
        // The buffered "3,4" joins "5" into "3,45", hence BlueHead 45 below; "lixo" and "7,abc" do
        // not parse and "9,1" is expected to give no frame, leaving two.
        var segunda = analisador.Analisar("5\nlixo\n9,1\n7,abc\n5,0\r\n").ToList();

        Assert.Equal(TipoDeLeituraSerial.Handshake, Assert.Single(primeira).Tipo);
        Assert.Null(primeira[0].Quadro);
        Assert.Equal(2, segunda.Count);
        Assert.Equal((DeviceEnum.BlueHead, 45), (segunda[0].Quadro!.Device, segunda[0].Quadro!.Value));
        Assert.Equal((DeviceEnum.Judge1, 0), (segunda[1].Quadro!.Device, segunda[1].Quadro!.Value));
    }

    [Fact]
    public void Limpar_drops_the_partial_line()
    {
        var analisador = new AnalisadorDeQuadroSerial();
        // Without Limpar, this "1," would join "20" into a complete line.
        analisador.Analisar("1,");

        analisador.Limpar();

        Assert.Empty(analisador.Analisar("20\n"));
    }

    [Fact]
    public void Scan_leaves_out_ports_in_use_and_gives_one_port_per_instance()
    {
        // Port 4 is in use and is left out; the rest come back in the order given.
        var candidatas = PlanejadorDeVarreduraSerial.SelecionarCandidatas(
            [("COM3", 3), ("COM4", 4), ("COM7", 7), ("COM9", 9)], [4]);
        var tentativas = new List<(int, string)>();

        // Instances 0 and 2 are served in turn; the probe fails only on COM3 and records every
        // try.
        var atribuicoes = PlanejadorDeVarreduraSerial.Distribuir(
            candidatas, [0, 2],
            (instancia, nome) => { tentativas.Add((instancia, nome)); return nome != "COM3"; },
            CancellationToken.None);

        Assert.Equal(["COM3", "COM7", "COM9"], candidatas.Select(x => x.Nome));
        // COM3 failed for instance 0 and is not tried again for instance 2.
        Assert.Equal([(0, "COM3"), (0, "COM7"), (2, "COM9")], tentativas);
        Assert.Equal([new AtribuicaoDeReceptor(0, "COM7"), new AtribuicaoDeReceptor(2, "COM9")], atribuicoes);
    }

    [Fact]
    public void Scan_checks_cancellation_before_each_try()
    {
        using var cancelamento = new CancellationTokenSource();
        var tentadas = 0;

        // The probe cancels the token during the first try, so the check before the second try
        // throws.
        Assert.Throws<OperationCanceledException>(() => PlanejadorDeVarreduraSerial.Distribuir(
            [("COM1", 1), ("COM2", 2)], [0],
            (_, _) => { tentadas++; cancelamento.Cancel(); return false; },
            cancelamento.Token));
        Assert.Equal(1, tentadas);
    }

    [Fact]
    public void Readings_reach_observers_and_a_disabled_group_is_dropped()
    {
        // Instance 4 keeps this test apart from instance 0, which the service tests enable and
        // disable.
        var serial = SerialConnection.GetInstance(4);
        var observador = new Observador();
        serial.Attach(observador);
        serial.SetBodyEnabled(true);
        serial.SetHeadEnabled(false);
        try
        {
            serial.Notify(new FrameRecept { Device = DeviceEnum.RedHead, Value = 30 });
            serial.Notify(new FrameRecept { Device = DeviceEnum.RedBody, Value = 30 });

            // Delivery is awaited rather than assumed, since the observer may be called on another
            // thread; the extra sleep gives a wrongly delivered head frame time to arrive before
            // the negative check.
            Assert.True(SpinWait.SpinUntil(() => observador.Quadros.Any(x => x?.Device == DeviceEnum.RedBody), 2000));
            Thread.Sleep(100);
            Assert.DoesNotContain(observador.Quadros, x => x?.Device == DeviceEnum.RedHead);
        }
        finally
        {
            // Detach and disable so the shared instance keeps neither this observer nor the
            // setting for later tests.
            serial.Detach(observador);
            serial.SetBodyEnabled(false);
        }
    }

    private sealed class Observador : IObserver
    {
        /// <summary>
        /// A concurrent bag because Update can run on a thread other than the test's.
        /// </summary>
        public System.Collections.Concurrent.ConcurrentBag<FrameRecept?> Quadros { get; } = [];

        public void Update(FrameRecept frameRecept) => Quadros.Add(frameRecept);
    }
}
