using Xunit;

namespace CysaLio.Tests;

/// <summary>
/// The chat door, run from a copy of its build output with its own config.toml pointed at the LLM
/// stand-in.
/// </summary>
public class QuantasiaNixTests
{
    private const string FourthService = """

        [[services]]
        provider = "Ollama"
        title = "Fourth assistant"
        ll_model = "mistral"
        max_tokens = 2000
        request_string = "Hello."
        replace_cr = "^"
        include_in_bot2bot = true
        enabled = true
        """;

    /// <summary>
    /// Starts the door with the shipped config.toml (its stand-in port replaced, settings changed
    /// with the edit), locally (-L) or for a remote caller with a drop file.
    /// </summary>
    internal static DoorProcess Start(LlmStub stub, bool remote, Func<string, string>? edit = null, IDictionary<string, string>? environment = null)
    {
        string folder = DoorProcess.CopyOf("002_QuantasiaNix", "QuantasiaNix");
        string configPath = Path.Combine(folder, "config.toml");
        string config = File.ReadAllText(configPath).Replace("127.0.0.1:11434", $"127.0.0.1:{stub.Port}").Replace("enable_sixel = true", "enable_sixel = false");
        File.WriteAllText(configPath, edit?.Invoke(config) ?? config);
        var door = new DoorProcess(folder, "QuantasiaNix", remote, environment, remote ? "-D" + DoorTests.DropFile(30) : "-L");
        door.Expect("Any key to continue");
        door.Send("x");
        return door;
    }

    [Fact]
    public void StartsLocallyAndRemotelyWithTheEnabledServicesAndTheUnregisteredLimit()
    {
        using var stub = new LlmStub("llama3,mistral", "");
        foreach (bool remote in new[] { false, true })
        {
            using var door = Start(stub, remote, config => config + FourthService);
            door.Expect("*Unregistered, limited to 3 LLMs");
            door.Expect("Ollama assistant");
            door.Expect("OpenAI assistant");
            door.Expect("LM Studio assistant");
            door.Expect("Fourth assistant");
            door.Expect("Make your selection:");
            // 4 is past the unregistered limit: the field is cleared and the menu stays.
            door.Send("4\r");
            door.Send("Q\r");
            door.Expect("This door is UNREGISTERED");
            door.Send("x");
            Assert.Equal(0, door.WaitForExit());
            Assert.DoesNotContain("Fourth assistant here", door.Raw);
        }
    }

    /// <summary>
    /// Leaves the pager that follows an answer and waits for the chat input.
    /// </summary>
    private static void ToChatInput(DoorProcess door)
    {
        door.Expect("hit ENTER to chat");
        door.Send("\r");
        door.Expect("Type your response below");
    }

    [Fact]
    public void ChatsWithOllamaThroughTheCommandsAndThePagerUpToTheUnregisteredLimit()
    {
        using var stub = new LlmStub("llama3", "");
        using var door = Start(stub, true);
        door.Send("1\r");
        door.Expect("Chatting with Ollama assistant");
        door.Expect("You said: \"Greet Caller from My BBS in one sentence.");
        ToChatInput(door);

        door.Send("how are you\r");
        door.Expect("You said: \"how are you, Answer briefly.\" (5 words). This is turn 2");
        ToChatInput(door);

        // Escape scrolls: the pager opens on the conversation and 9 pages back to its start.
        door.Send("\u001b");
        door.Expect("hit ENTER to chat");
        door.Send("9");
        door.Expect("llama3 here. You said: \"Greet");
        door.Send("\r");
        door.Expect("Type your response below");

        door.Send("/c\r");
        door.Expect("Type your response below");
        door.Send("/n\r");
        door.Expect("You said: \"Greet Caller from My BBS in one sentence.");
        ToChatInput(door);

        door.Send("/f\r");
        door.Expect("Full Screen Editor");
        door.Send("first line\rsecond line\u001b");
        door.Expect("You said: \"first line");
        door.Expect("second line, Answer briefly.");
        ToChatInput(door);

        door.Send("one more\r");
        door.Expect("Unregistered version limited to 3 chat loops");
        door.Send("x");
        door.Expect("Type your response below");
        door.Send("/q\r");
        door.Expect("Make your selection:");
        Assert.DoesNotContain("You said: \"one more", door.Raw);
    }

    [Fact]
    public void ChatsWithOpenAiAndLmStudioWithFollowUps()
    {
        using var stub = new LlmStub("llama3", "");
        using var door = Start(stub, false);
        door.Send("2\r");
        door.Expect("Chatting with OpenAI assistant");
        door.Expect("You said: \"Tell SysOp today's date");
        ToChatInput(door);
        door.Send("and tomorrow?\r");
        door.Expect("You said: \"and tomorrow?, Answer briefly.\"");
        ToChatInput(door);
        door.Send("/q\r");
        door.Expect("Make your selection:");

        door.Send("3\r");
        door.Expect("Chatting with LM Studio assistant");
        door.Expect("You said: \"Say hello to SysOp.");
        ToChatInput(door);
        // LM Studio keeps the conversation on its side, under the previous response's id.
        door.Send("thanks\r");
        door.Expect("This is turn 2 of our chat. Earlier you said: \"Say hello to SysOp.");
        ToChatInput(door);
        door.Send("/q\r");
        door.Expect("Make your selection:");
    }

    [Fact]
    public void AProviderThatRefusesTheKeyShowsTheError()
    {
        using var stub = new LlmStub("llama3", "secret");
        using var door = Start(stub, false, config => config
            .Replace("api_key = \"\"\napi_environment_variable = \"OLLAMA_API_KEY\"", "api_key = \"wrong\"\napi_environment_variable = \"OLLAMA_API_KEY\"")
            .Replace("ll_model = \"llama3\"\ncloud_llm = false", "ll_model = \"llama3\"\ncloud_llm = true"));
        door.Send("1\r");
        door.Expect("401");
        door.Expect("Any key to continue");
    }
}
