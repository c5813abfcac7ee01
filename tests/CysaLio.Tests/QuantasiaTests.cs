using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace CysaLio.Tests;

/// <summary>
/// Runs the LLM stand-in (stubs/LlmStub) on a free loopback port for as long as the test needs it.
/// </summary>
public sealed class LlmStub : IDisposable
{
    private readonly Process _process;

    public LlmStub(string models, string key, string reasoning = "")
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "LlmStub.dll"), "--port", Port.ToString(), "--models", models, "--key", key, "--reasoning", reasoning })
        {
            start.ArgumentList.Add(arg);
        }
        _process = Process.Start(start)!;
        _process.StandardOutput.ReadLine();
    }

    public int Port { get; }

    public string Url => $"http://127.0.0.1:{Port}";

    public void Dispose() => _process.Kill();
}

public class QuantasiaTests
{
    [Fact]
    public void ChatsWithOllamaOpenAiAndLmStudioAndShowsARefusedKey()
    {
        // LM Studio's answer starts with a reasoning item; the message after it is shown.
        using var stub = new LlmStub("llama3", "secret", "llama3");
        var environment = new Dictionary<string, string> { ["DOOR_SCENARIO"] = "quantasia", ["STUB_URL"] = stub.Url, ["STUB_KEY"] = "secret" };
        using var door = new DoorProcess(AppContext.BaseDirectory, "CysaLio.Tests", false, environment);
        // Enter leaves each pager and the error message.
        foreach (string said in new[] { "You said: \"hello ollama", "You said: \"hello openai", "You said: \"hello lm studio" })
        {
            door.Expect(said);
            door.Expect("ENTER");
            door.Send("\n");
        }
        door.Expect("401");
        door.Expect("Any key to continue");
        door.Send("\n");
        Assert.Equal(0, door.WaitForExit());
    }
}
