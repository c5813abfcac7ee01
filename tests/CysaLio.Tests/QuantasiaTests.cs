using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace CysaLio.Tests;

/// <summary>
/// Runs the LLM stand-in (stubs/LlmStub) on a free loopback port for as long as the test needs it.
/// </summary>
public sealed class LlmStub : IDisposable
{
    private readonly Process _process;

    public LlmStub(string models, string key)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "LlmStub.dll"), "--port", Port.ToString(), "--models", models, "--key", key })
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
        using var stub = new LlmStub("llama3", "secret");
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        start.ArgumentList.Add(typeof(Harness).Assembly.Location);
        start.Environment["DOOR_SCENARIO"] = "quantasia";
        start.Environment["STUB_URL"] = stub.Url;
        start.Environment["STUB_KEY"] = "secret";
        using var door = Process.Start(start)!;
        var output = new StringBuilder();
        var reading = Task.Run(() => output.Append(door.StandardOutput.ReadToEnd()));
        // Enter leaves each pager and the error message.
        for (int i = 0; i < 4; i++)
        {
            Thread.Sleep(1500);
            door.StandardInput.Write("\n");
            door.StandardInput.Flush();
        }
        Assert.True(door.WaitForExit(30000), "the door did not end");
        reading.Wait(5000);
        string text = AnsiStripper.StripAnsi(output.ToString());

        Assert.Equal(0, door.ExitCode);
        Assert.Contains("You said: \"hello ollama", text);
        Assert.Contains("You said: \"hello openai", text);
        Assert.Contains("You said: \"hello lm studio", text);
        Assert.Contains("401", text);
    }
}
