/*
 * Two HTTP fakes for the integration tests. ServidorHttp is a real listener on a free loopback
 * port; it queues each request's method, path and body and lets the test's function answer.
 * RespostasHttp is a message handler that answers in process through a replaceable function and
 * keeps every request and its body. Both record a request before answering it.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Tests.Service;

/// <summary>A listener on 127.0.0.1 that records each request and answers through the test's function.</summary>
public sealed class ServidorHttp : IDisposable
{
    private readonly HttpListener _ouvinte = new();

    public ServidorHttp(Func<HttpListenerContext, string, Task> responder)
    {
        Url = $"http://127.0.0.1:{PortaLivre()}";
        _ouvinte.Prefixes.Add(Url + "/");
        _ouvinte.Start();
        // The body is read in full before the responder runs, so the recorded tuple and the
        // responder's string hold the same text.
        _ = Task.Run(async () =>
        {
            while (_ouvinte.IsListening)
            {
                var contexto = await _ouvinte.GetContextAsync();
                var corpo = await new StreamReader(contexto.Request.InputStream).ReadToEndAsync();
                Pedidos.Enqueue((contexto.Request.HttpMethod, contexto.Request.Url!.PathAndQuery, corpo));
                await responder(contexto, corpo);
            }
        });
    }

    public string Url { get; }

    public ConcurrentQueue<(string Metodo, string Caminho, string Corpo)> Pedidos { get; } = new();

    public static int PortaLivre()
    {
        // Port 0 lets the OS pick an unused port, which is read back and released for HttpListener
        // to bind.
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        var porta = ((IPEndPoint)tcp.LocalEndpoint).Port;
        tcp.Stop();
        return porta;
    }

    public static async Task Responder(HttpListenerContext contexto, int status, string corpo)
    {
        var bytes = Encoding.UTF8.GetBytes(corpo);
        contexto.Response.StatusCode = status;
        contexto.Response.ContentLength64 = bytes.Length;
        await contexto.Response.OutputStream.WriteAsync(bytes);
        contexto.Response.Close();
    }

    public void Dispose() => _ouvinte.Close();
}

/// <summary>An HttpMessageHandler whose answers the test scripts.</summary>
public sealed class RespostasHttp(Func<HttpRequestMessage, HttpResponseMessage> responder) : HttpMessageHandler
{
    public List<HttpRequestMessage> Pedidos { get; } = [];

    public List<string> Corpos { get; } = [];

    public Func<HttpRequestMessage, HttpResponseMessage> Responder { get; set; } = responder;

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage pedido, CancellationToken cancelamento)
    {
        // The lock keeps Pedidos and Corpos the same length, so a responder reading Corpos[^1]
        // sees this request's body.
        lock (Pedidos)
        {
            Pedidos.Add(pedido);
            Corpos.Add(pedido.Content?.ReadAsStringAsync(cancelamento).Result ?? string.Empty);
        }
        return Task.FromResult(Responder(pedido));
    }

    public static HttpResponseMessage Com(HttpStatusCode status, string corpo = "{}") => new(status) { Content = new StringContent(corpo) };
}
