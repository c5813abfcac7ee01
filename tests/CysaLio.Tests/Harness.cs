using CysaLio;

namespace CysaLio.Tests;

/// <summary>
/// Started by the tests as a door process: DOOR_SCENARIO picks what it does, the way the doors call Door.
/// </summary>
public static class Harness
{
    public static void Main()
    {
        Door.OnHangUp += (_, _) => throw new Exception("Caller Dropped Carrier");
        Door.OnTimeUp += (_, _) => throw new Exception("Ran Out Of Time");
        try
        {
            switch (Environment.GetEnvironmentVariable("DOOR_SCENARIO"))
            {
                case "screen":
                    string option = Door.Startup();
                    Door.ClrScr();
                    Door.GotoXY(5, 3);
                    Door.TextColor(14);
                    Door.TextBackground(1);
                    Door.Write("█▀ option " + option + " " + Door.DropInfo.Alias);
                    Door.WriteLn($"key {(int)Door.ReadKey()!.Value} {Door.ReadKey()}");
                    Door.WriteLn("field " + Door.TextBox("", CharacterMask.Numeric, '\0', 5, 5, 14));
                    Door.WriteLn("field " + Door.TextBox("9", CharacterMask.Numeric, '\0', 5, 5, 14, 0));
                    Door.More();
                    Door.WriteLn("after more");
                    Door.Shutdown(7);
                    break;
                case "local":
                    Door.Write($"local {Door.LocalLogin} {Door.DropInfo.Alias} {Directory.Exists(Door.StartupPath)} █");
                    Door.WriteLn($" key {Door.ReadKey()}");
                    Door.Shutdown();
                    break;
                case "send":
                    Door.Startup();
                    bool sent = LorledorFileTransfer.SendFileWithLrzszBatch(new List<string> { Environment.GetEnvironmentVariable("SEND_FILE")! }).Result;
                    Door.Shutdown(sent ? 1 : 2);
                    break;
                case "quantasia":
                    // The three chat calls against the LLM stand-in; a key ends each pager.
                    string url = Environment.GetEnvironmentVariable("STUB_URL")!;
                    string key = Environment.GetEnvironmentVariable("STUB_KEY")!;
                    var client = new HttpClient();
                    Quantasia.ChatOllamaInput("hello ollama", "", client, true, key, "", url + "/api/chat", "llama3", "", 256, false).Wait();
                    Quantasia.ChatOpenAIInput("hello openai", "", client, true, key, "", url + "/v1/chat/completions", "llama3", "max_tokens", 256, false).Wait();
                    Quantasia.ChatLMStudioInput("hello lm studio", "", client, true, key, "", url + "/api/v1/chat", "llama3", "", 256, false).Wait();
                    Quantasia.ChatOllamaInput("wrong key", "", client, true, "wrong", "", url + "/api/chat", "llama3", "", 256, false).Wait();
                    Door.Shutdown(0);
                    break;
                case "events":
                    Door.Startup();
                    Door.CheckEvents();
                    Door.WriteLn("no event");
                    Door.ReadKey();
                    Door.Shutdown(0);
                    break;
            }
        }
        catch (Exception ex)
        {
            Door.WriteLn("ended: " + ex.Message);
            Door.Shutdown(100);
        }
    }
}
