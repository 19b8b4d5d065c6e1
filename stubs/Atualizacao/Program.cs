// Stand-in for the update server that UpdateService asks, which cannot be had here. It binds
// 127.0.0.1 on the port it is given, answers the update question (any path but the file's) with the
// UpdateResponseModel JSON of the installer file and version it is started with (version, file URL,
// size and date), and serves that file at /<file name>.
// Usage: dotnet run --project stubs/Atualizacao -- <port> <installer file> <version>
using System.Net;
using System.Text;
using System.Text.Json;

if (args.Length != 3 || !int.TryParse(args[0], out var porta) || !File.Exists(args[1]))
{
    Console.Error.WriteLine("usage: Atualizacao <port> <installer file> <version>");
    return 2;
}

var arquivo = new FileInfo(args[1]);
var endereco = $"http://127.0.0.1:{porta}";
var caminhoDoArquivo = "/" + Uri.EscapeDataString(arquivo.Name);

using var ouvinte = new HttpListener();
ouvinte.Prefixes.Add(endereco + "/");
ouvinte.Start();
Console.WriteLine($"Update stand-in on {endereco}: version {args[2]}, {arquivo.Name} ({arquivo.Length} bytes)");

while (true)
{
    var contexto = await ouvinte.GetContextAsync();
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} {contexto.Request.HttpMethod} {contexto.Request.Url!.PathAndQuery}");

    try
    {
        if (contexto.Request.Url.AbsolutePath == caminhoDoArquivo)
        {
            contexto.Response.ContentType = "application/octet-stream";
            contexto.Response.ContentLength64 = arquivo.Length;
            await using var origem = arquivo.OpenRead();
            await origem.CopyToAsync(contexto.Response.OutputStream);
        }
        else
        {
            var resposta = JsonSerializer.SerializeToUtf8Bytes(new
            {
                data = new
                {
                    id = 1,
                    nome = Path.GetFileNameWithoutExtension(arquivo.Name),
                    versao = args[2],
                    url = endereco + caminhoDoArquivo,
                    dataVersao = arquivo.LastWriteTime,
                    tamanhoBytes = arquivo.Length,
                },
                message = (string?)null,
                errors = (string?)null,
            });
            contexto.Response.ContentType = "application/json";
            contexto.Response.ContentLength64 = resposta.Length;
            await contexto.Response.OutputStream.WriteAsync(resposta);
        }
    }
    catch (HttpListenerException)
    {
        // The client went away mid-transfer.
    }

    contexto.Response.Close();
}
