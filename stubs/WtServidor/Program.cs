// Stand-in for the World Taekwondo results server that ClienteWt, PareadorWt and EntregadorWt talk
// to, which cannot be had here. It binds 127.0.0.1 on the port it is given and serves the matches
// of the JSON:API data file it is started with (under any path prefix):
//   GET  /status                          the server answers
//   GET  /matches?filter[mat]=N           that court's matches, with their related resources
//   POST /matches/{id}/actions|results    keeps and prints a JSON:API document for that match, and
//                                         moves it to loaded, running and finished on MATCH_LOADED,
//                                         MATCH_START and MATCH_END
//   POST /public_pareamento_placar        {"codigo": "123456"} gives the court of a pairing code
// Usage: dotnet run --project stubs/WtServidor -- <port> <data file>
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

if (args.Length != 2 || !int.TryParse(args[0], out var porta))
{
    Console.Error.WriteLine("usage: WtServidor <port> <data file>");
    return 2;
}

var dados = JsonNode.Parse(File.ReadAllText(args[1]))!.AsObject();
var lutas = dados["data"]!.AsArray().Select(x => x!.AsObject()).ToList();
var incluidos = dados["included"]!.AsArray().Select(x => x!.AsObject()).ToList();
var pareamentos = dados["pareamentos"]!.AsArray().Select(x => x!.AsObject()).ToList();
var recebidos = new Dictionary<string, List<string>>();
var codigosErrados = 0;

var endereco = $"http://127.0.0.1:{porta}";
using var ouvinte = new HttpListener();
ouvinte.Prefixes.Add(endereco + "/");
ouvinte.Start();
Console.WriteLine($"WT stand-in on {endereco}, {lutas.Count} matches from {args[1]}");

while (true)
{
    var contexto = await ouvinte.GetContextAsync();
    var pedido = contexto.Request;
    var corpo = await new StreamReader(pedido.InputStream, Encoding.UTF8).ReadToEndAsync();
    var partes = pedido.Url!.AbsolutePath.Trim('/').Split('/');
    (int Status, JsonNode Resposta) resposta;

    try
    {
        resposta = (pedido.HttpMethod, partes) switch
        {
            ("GET", [.., "status"]) => (200, new JsonObject { ["status"] = "ok" }),
            ("GET", [.., "matches"]) => (200, LutasDaQuadra(pedido.QueryString["filter[mat]"])),
            ("POST", [.., "matches", var id, "actions" or "results"]) => Receber(id, partes[^1], corpo),
            ("POST", [.., "public_pareamento_placar"]) => Parear(corpo),
            _ => (404, Erro("not found")),
        };
    }
    catch (Exception ex) when (ex is System.Text.Json.JsonException or InvalidOperationException)
    {
        resposta = (400, Erro(ex.Message));
    }

    var bytes = Encoding.UTF8.GetBytes(resposta.Resposta.ToJsonString());
    contexto.Response.StatusCode = resposta.Status;
    contexto.Response.ContentType = "application/vnd.api+json";
    contexto.Response.ContentLength64 = bytes.Length;
    await contexto.Response.OutputStream.WriteAsync(bytes);
    contexto.Response.Close();
}

JsonObject Erro(string detalhe) => new() { ["errors"] = new JsonArray(new JsonObject { ["detail"] = detalhe }) };

string? Texto(JsonNode? no) => no is JsonValue valor ? valor.ToString() : null;

IEnumerable<(string Tipo, string Id)> Relacionados(JsonObject recurso) =>
    (recurso["relationships"] as JsonObject ?? [])
        .Select(x => x.Value?["data"])
        .OfType<JsonObject>()
        .Select(x => (Texto(x["type"]) ?? "", Texto(x["id"]) ?? ""));

// The court's matches and every resource they lead to (competitors, their organizations, events,
// match configurations).
JsonObject LutasDaQuadra(string? quadra)
{
    var daQuadra = lutas.Where(x => Texto(x["attributes"]?["mat"]) == quadra).ToList();
    var alcancados = new HashSet<(string, string)>();
    var aVisitar = new Queue<(string, string)>(daQuadra.SelectMany(Relacionados));

    while (aVisitar.TryDequeue(out var chave))
    {
        if (!alcancados.Add(chave))
            continue;
        var recurso = incluidos.FirstOrDefault(x => (Texto(x["type"]), Texto(x["id"])) == chave);
        if (recurso != null)
            foreach (var proximo in Relacionados(recurso))
                aVisitar.Enqueue(proximo);
    }

    return new JsonObject
    {
        ["data"] = new JsonArray(daQuadra.Select(x => x.DeepClone()).ToArray()),
        ["included"] = new JsonArray(incluidos.Where(x => alcancados.Contains((Texto(x["type"])!, Texto(x["id"])!))).Select(x => x.DeepClone()).ToArray()),
    };
}

(int, JsonNode) Receber(string id, string rota, string corpo)
{
    var luta = lutas.FirstOrDefault(x => Texto(x["id"]) == id);
    if (luta == null)
        return (404, Erro($"match {id} not found"));

    var data = JsonNode.Parse(corpo)?["data"] as JsonObject
        ?? throw new InvalidOperationException("not a JSON:API document");
    var tipoEsperado = rota == "actions" ? "match-actions" : "match-results";
    if (Texto(data["type"]) != tipoEsperado || data["attributes"] is not JsonObject atributos)
        throw new InvalidOperationException($"expected a {tipoEsperado} resource");
    if (Texto(data["relationships"]?["match"]?["data"]?["id"]) != id)
        throw new InvalidOperationException($"the document is not for match {id}");

    var acao = Texto(atributos["action"]) ?? Texto(atributos["status"]);
    var situacao = acao switch { "MATCH_LOADED" => "loaded", "MATCH_START" => "running", "MATCH_END" => "finished", _ => null };
    if (situacao != null)
        luta["attributes"]!["status"] = situacao;

    if (!recebidos.TryGetValue(id, out var lista))
        recebidos[id] = lista = [];
    lista.Add(corpo);
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} match {id} {rota} #{lista.Count} {acao}: {corpo}");

    return (201, new JsonObject { ["data"] = data.DeepClone() });
}

// A known code gives this server's address and the code's court; the sixth wrong code in a row is
// refused with 429.
(int, JsonNode) Parear(string corpo)
{
    var codigo = Texto(JsonNode.Parse(corpo)?["codigo"]);
    var pareamento = pareamentos.FirstOrDefault(x => Texto(x["codigo"]) == codigo);

    if (pareamento == null)
    {
        codigosErrados++;
        return codigosErrados >= 6
            ? (429, new JsonObject { ["message"] = "too many attempts" })
            : (400, new JsonObject { ["message"] = $"unknown code {codigo}" });
    }

    codigosErrados = 0;
    return (200, new JsonObject
    {
        ["data"] = new JsonObject
        {
            ["url"] = endereco,
            ["numeroQuadra"] = pareamento["numeroQuadra"]!.DeepClone(),
            ["area"] = pareamento["area"]?.DeepClone(),
            ["evento"] = pareamento["evento"]?.DeepClone(),
        }
    });
}
