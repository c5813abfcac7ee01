// Stand-in for the LLM services that QuantasiaNix talks to (none can be reached or run here).
// It listens on loopback and answers in the shapes the door reads:
//   Ollama     POST /api/chat            GET /api/tags
//   OpenAI     POST /v1/chat/completions GET /v1/models
//   LM Studio  POST /api/v1/chat         GET /api/v1/models   (stateful: previous_response_id)
// Each answer is made from the request: it restates the last user message, counts its words and
// says which turn of the conversation it is. Start: LlmStub --port 11434 --models a,b [--key K]
// [--reasoning a]; with a key, requests without "Authorization: Bearer K" get 401. LM Studio answers
// of the models named by --reasoning start with a reasoning item, as a reasoning model's do.
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

string Option(string name, string fallback)
{
    int index = Array.IndexOf(args, name);
    return index >= 0 && index + 1 < args.Length ? args[index + 1] : fallback;
}

int port = int.Parse(Option("--port", "11434"));
string[] models = Option("--models", "stub-model").Split(',', StringSplitOptions.RemoveEmptyEntries);
string key = Option("--key", "");
string[] reasoning = Option("--reasoning", "").Split(',', StringSplitOptions.RemoveEmptyEntries);
// LM Studio keeps the conversation on its side: each response id maps to the user turns so far.
var conversations = new ConcurrentDictionary<string, List<string>>();
int responses = 0;

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Prefixes.Add($"http://localhost:{port}/");
listener.Start();
Console.WriteLine($"LLM stand-in listening on http://127.0.0.1:{port}/ with models {string.Join(",", models)}");

while (true)
{
    var context = await listener.GetContextAsync();
    _ = Task.Run(() => Serve(context));
}

void Serve(HttpListenerContext context)
{
    var request = context.Request;
    int status = 200;
    JsonNode answer;
    try
    {
        JsonObject body = new();
        if (request.HasEntityBody)
        {
            using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
            body = JsonNode.Parse(reader.ReadToEnd())?.AsObject() ?? new JsonObject();
        }
        string path = request.Url!.AbsolutePath.TrimEnd('/');
        if (key.Length > 0 && request.Headers["Authorization"] != "Bearer " + key)
        {
            status = 401;
            answer = new JsonObject { ["error"] = new JsonObject { ["message"] = "Incorrect API key provided.", ["type"] = "invalid_request_error" } };
        }
        else
        {
            (status, answer) = (request.HttpMethod, path) switch
            {
                ("GET", "/api/tags") => (200, new JsonObject { ["models"] = List(m => new JsonObject { ["name"] = m, ["model"] = m }) }),
                ("GET", "/v1/models") => (200, new JsonObject { ["object"] = "list", ["data"] = List(m => new JsonObject { ["id"] = m, ["object"] = "model" }) }),
                ("GET", "/api/v1/models") => (200, new JsonObject { ["models"] = List(m => new JsonObject { ["type"] = "llm", ["key"] = m }) }),
                ("POST", "/api/chat") => Chat(body, false),
                ("POST", "/v1/chat/completions") => Chat(body, true),
                ("POST", "/api/v1/chat") => StatefulChat(body),
                _ => (404, new JsonObject { ["error"] = $"no route {request.HttpMethod} {path}" }),
            };
        }
    }
    catch (Exception ex)
    {
        status = 400;
        answer = new JsonObject { ["error"] = ex.Message };
    }

    byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
    context.Response.StatusCode = status;
    context.Response.ContentType = "application/json";
    context.Response.ContentLength64 = bytes.Length;
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}

JsonArray List(Func<string, JsonObject> item) => new(models.Select(m => (JsonNode)item(m)).ToArray());

(int, JsonNode) UnknownModel(string model) => (404, new JsonObject { ["error"] = $"model '{model}' not found" });

// Ollama and OpenAI send the whole history in messages.
(int, JsonNode) Chat(JsonObject body, bool openAi)
{
    string model = body["model"]?.GetValue<string>() ?? "";
    if (!models.Contains(model))
    {
        return UnknownModel(model);
    }
    var userTurns = body["messages"]!.AsArray()
        .Where(m => m?["role"]?.GetValue<string>() == "user")
        .Select(m => m!["content"]?.GetValue<string>() ?? "")
        .ToList();
    string content = Compose(model, userTurns, TokenLimit(body));
    int promptTokens = userTurns.Sum(Words);
    if (!openAi)
    {
        return (200, new JsonObject
        {
            ["model"] = model,
            ["created_at"] = DateTime.UtcNow.ToString("o"),
            ["message"] = new JsonObject { ["role"] = "assistant", ["content"] = content },
            ["done"] = true,
        });
    }
    return (200, new JsonObject
    {
        ["id"] = $"chatcmpl-{Interlocked.Increment(ref responses)}",
        ["object"] = "chat.completion",
        ["model"] = model,
        ["choices"] = new JsonArray(new JsonObject
        {
            ["index"] = 0,
            ["message"] = new JsonObject { ["role"] = "assistant", ["content"] = content },
            ["finish_reason"] = "stop",
        }),
        ["usage"] = new JsonObject { ["prompt_tokens"] = promptTokens, ["completion_tokens"] = Words(content), ["total_tokens"] = promptTokens + Words(content) },
    });
}

// LM Studio sends only the new input and the id of the previous response.
(int, JsonNode) StatefulChat(JsonObject body)
{
    string model = body["model"]?.GetValue<string>() ?? "";
    if (!models.Contains(model))
    {
        return UnknownModel(model);
    }
    string? previous = body["previous_response_id"]?.GetValue<string>();
    var turns = new List<string>();
    if (previous != null)
    {
        if (!conversations.TryGetValue(previous, out var earlier))
        {
            return (404, new JsonObject { ["error"] = $"response '{previous}' not found" });
        }
        turns.AddRange(earlier);
    }
    turns.Add(body["input"]?.GetValue<string>() ?? "");
    string id = $"resp_{Interlocked.Increment(ref responses)}";
    conversations[id] = turns;
    string content = Compose(model, turns, TokenLimit(body));
    string thought = reasoning.Contains(model) ? $"The caller wrote {Words(turns[^1])} words." : "";
    var output = new JsonArray(new JsonObject { ["type"] = "message", ["content"] = content });
    if (thought.Length > 0)
    {
        output.Insert(0, new JsonObject { ["type"] = "reasoning", ["content"] = thought });
    }
    return (200, new JsonObject
    {
        ["model_instance_id"] = model,
        ["output"] = output,
        ["stats"] = new JsonObject
        {
            ["input_tokens"] = turns.Sum(Words),
            ["total_output_tokens"] = Words(content),
            ["reasoning_output_tokens"] = Words(thought),
            ["tokens_per_second"] = 42.5,
            ["time_to_first_token_seconds"] = 0.1,
        },
        ["response_id"] = id,
    });
}

int Words(string text) => text.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries).Length;

// A numeric root field other than the known ones is the door's token parameter (its name is configurable).
int? TokenLimit(JsonObject body)
    => body.Where(p => p.Key is not ("model" or "messages" or "stream" or "input" or "previous_response_id") && p.Value is JsonValue v && v.TryGetValue(out int _))
        .Select(p => (int?)p.Value!.GetValue<int>()).FirstOrDefault();

string Compose(string model, List<string> userTurns, int? tokenLimit)
{
    string last = userTurns.Count > 0 ? userTurns[^1] : "";
    var answer = new StringBuilder($"{model} here. You said: \"{last}\" ({Words(last)} words). This is turn {userTurns.Count} of our chat.");
    if (userTurns.Count > 1)
    {
        string first = userTurns[0].Length > 60 ? userTurns[0][..60] + "..." : userTurns[0];
        answer.Append($" Earlier you said: \"{first}\".");
    }
    string[] words = answer.ToString().Split(' ');
    return tokenLimit is int limit && limit > 0 && words.Length > limit ? string.Join(' ', words[..limit]) : answer.ToString();
}
