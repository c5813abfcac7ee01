/*
 * Drives the chat door as a real process: each test runs it from a copy of its build output, with
 * a config.toml whose local port points at an LlmStub. Keystrokes are scripted through
 * DoorProcess, with Expect waiting for each prompt before the next Send. Start handles the common
 * opening: it rewrites the shipped config, launches with -L or a drop file, and dismisses the
 * first "Any key to continue". Tests check the captured Raw output or files the door writes:
 * config.toml after sysop edits, transcripts in the download folder or received with rz, and
 * ex.log after a broken config.
 */
using Xunit;

namespace CysaLio.Tests;

/// <summary>
/// The chat door, run from a copy of its build output with its own config.toml pointed at the LLM
/// stand-in.
/// </summary>
public class QuantasiaNixTests
{
    /// <summary>
    /// The empty first line makes the string start with a newline, so the appended [[services]]
    /// table starts on its own line after the config's last line.
    /// </summary>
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
        // Each door runs from the folder CopyOf returns, and its config.toml is written there, not
        // in the repository.
        string folder = DoorProcess.CopyOf("QuantasiaNix", "QuantasiaNix");
        string configPath = Path.Combine(folder, "config.toml");
        // The config is read from the repository's QuantasiaNix folder, not from the copy. Replace
        // leaves the text unchanged when a search string is absent, so a changed default port or
        // sixel line would slip through unnoticed. With sixel off, the start skips the sixel probe
        // that the last test answers.
        string config = File.ReadAllText(Path.Combine(DoorProcess.RepositoryRoot, "QuantasiaNix", "config.toml")).Replace("127.0.0.1:11434", $"127.0.0.1:{stub.Port}").Replace("enable_sixel = true", "enable_sixel = false");
        // The edit runs after both replacements, and a null edit writes the config as it is.
        File.WriteAllText(configPath, edit?.Invoke(config) ?? config);
        var door = new DoorProcess(folder, "QuantasiaNix", remote, environment, remote ? "-D" + DoorTests.DropFile(30) : "-L");
        // Callers get a door that is already past the first pause.
        door.Expect("Any key to continue");
        door.Send("x");
        return door;
    }

    [Fact]
    public void StartsLocallyAndRemotelyWithTheEnabledServicesAndTheUnregisteredLimit()
    {
        // The stub is given two model names. Both the local and the remote run must list all four
        // services while limiting the caller to 3.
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
            // After the refused 4, Q leaves through the unregistered screen, and one key ends the
            // process with 0.
            door.Send("Q\r");
            door.Expect("This door is UNREGISTERED");
            door.Send("x");
            Assert.Equal(0, door.WaitForExit());
            // Raw holds everything the door wrote, so this shows no reply from the fourth service
            // appeared.
            Assert.DoesNotContain("Fourth assistant here", door.Raw);
        }
    }

    /// <summary>
    /// Leaves the pager that follows an answer and waits for the chat input.
    /// </summary>
    private static void ToChatInput(DoorProcess door)
    {
        // Enter leaves the pager after an answer, and "Type your" covers both wordings of the
        // input prompt.
        door.Expect("hit ENTER to chat");
        door.Send("\r");
        door.Expect("Type your");
    }

    [Fact]
    public void ChatsWithOllamaThroughTheCommandsAndThePagerUpToTheUnregisteredLimit()
    {
        using var stub = new LlmStub("llama3", "");
        // Remote calls greet the drop file's alias, "Caller". Local ones greet "SysOp", as the
        // download test shows.
        using var door = Start(stub, true);
        door.Send("1\r");
        door.Expect("Chatting with Ollama assistant");
        door.Expect("You said: \"Greet Caller from My BBS in one sentence.");
        ToChatInput(door);

        door.Send("how are you\r");
        // The door appends ", Answer briefly." to the caller's text before sending it. "how are
        // you, Answer briefly." counts 5 words: how, are, you, Answer, briefly.
        door.Expect("You said: \"how are you, Answer briefly.\" (5 words). This is turn 2");
        ToChatInput(door);

        // Escape scrolls: the pager opens on the conversation and 9 pages back to its start.
        door.Send("\u001b");
        door.Expect("hit ENTER to chat");
        door.Send("9");
        door.Expect("llama3 here. You said: \"Greet");
        door.Send("\r");
        door.Expect("Type your response below");

        // After /c the input prompt comes back, and /n brings the opening greeting again.
        door.Send("/c\r");
        door.Expect("Type your response below");
        door.Send("/n\r");
        door.Expect("You said: \"Greet Caller from My BBS in one sentence.");
        ToChatInput(door);

        // In the full-screen editor, Enter starts a new line and Escape sends. The suffix follows
        // the last line only.
        door.Send("/f\r");
        door.Expect("Full Screen Editor");
        door.Send("first line\rsecond line\u001b");
        door.Expect("You said: \"first line");
        door.Expect("second line, Answer briefly.");
        ToChatInput(door);

        // "one more" hits the limit, and the last assert checks its text was never sent.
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
        // LM Studio's answers start with a reasoning item; the message after it is shown.
        using var stub = new LlmStub("llama3", "", "llama3");
        using var door = Start(stub, false);
        door.Send("2\r");
        door.Expect("Chatting with OpenAI assistant");
        // The OpenAI service opens with a different greeting from Ollama's.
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
        // The stub expects the key "secret". The door's Ollama service gets "wrong" and is
        // switched to cloud_llm, so the request is refused with 401. Both Replace calls must match
        // the shipped file exactly, "\n" included.
        using var stub = new LlmStub("llama3", "secret");
        using var door = Start(stub, false, config => config
            .Replace("api_key = \"\"\napi_environment_variable = \"OLLAMA_API_KEY\"", "api_key = \"wrong\"\napi_environment_variable = \"OLLAMA_API_KEY\"")
            .Replace("ll_model = \"llama3\"\ncloud_llm = false", "ll_model = \"llama3\"\ncloud_llm = true"));
        door.Send("1\r");
        door.Expect("401");
        door.Expect("Any key to continue");
    }

    [Fact]
    public void LinksTwoBotsVerboseAndCondensedAndGoesOn()
    {
        using var stub = new LlmStub("llama3", "", "llama3");
        string downloads = Directory.CreateTempSubdirectory().FullName;
        // XDG_DOWNLOAD_DIR sends the local transcript to this temp folder.
        using var door = Start(stub, false, environment: new Dictionary<string, string> { ["XDG_DOWNLOAD_DIR"] = downloads });
        door.Send("L\r");
        door.Expect("Separate each by a comma");
        // Bots 1 and 3 are linked, verbose mode is chosen, and 3 exchanges are asked for.
        door.Send("1,3\r");
        door.Expect("is this correct?");
        door.Send("y\r");
        door.Expect("(V)erbose");
        door.Send("v\r");
        door.Expect("How many Bot exchanges");
        door.Send("3\r");
        door.Expect("Type your prompt below");
        door.Send("talk about rain\r");
        door.Expect("Unregistered version limited to 2 loops.");
        // Unregistered, three exchanges are cut to two.
        door.Expect("Prompting Bot 2: LM Studio assistant. (2 of 2)");
        door.Expect("<Prompt> talk about rain");
        door.Expect("Bot 1: Ollama assistant said.");
        // This instruction appears in the verbose mode, and the condensed run below expects a
        // different one.
        door.Expect("keep your response length to two short paragraphs");
        ToChatInput(door);
        // The transcript holds the bots' text, not the colour names the screen uses.
        door.Send("/d\r");
        door.Expect("Chat saved to your Downloads folder");
        // Assert.Single requires exactly one CHAT_ file in the folder.
        string[] transcript = File.ReadAllLines(Assert.Single(Directory.GetFiles(downloads, "CHAT_*")));
        Assert.Contains("A::Bot 1: Ollama assistant said.", transcript);
        Assert.DoesNotContain(transcript, line => line.Trim() is "green" or "blue" or "magenta" or "red");
        // LM Studio's reasoning item is not taken for bot 2's answer.
        Assert.DoesNotContain(transcript, line => line.Contains("The caller wrote"));
        door.Send("x");
        door.Expect("Type your");
        // /go runs another round between the same two bots.
        door.Send("/go\r");
        door.Expect("Prompting Bot 1: Ollama assistant. (1 of 2)");
        door.Expect("Prompting Bot 2: LM Studio assistant. (2 of 2)");
        door.Expect("Bot 1: Ollama assistant said.");
        ToChatInput(door);
        door.Send("/q\r");
        door.Expect("Make your selection:");

        door.Send("L\r");
        door.Expect("Separate each by a comma");
        // Entry order sets the bot numbers: service 2 becomes Bot 1 and service 1 becomes Bot 2,
        // as the expectations below show.
        door.Send("2,1\r");
        door.Expect("is this correct?");
        door.Send("y\r");
        door.Expect("(V)erbose");
        door.Send("c\r");
        door.Expect("How many Bot exchanges");
        // An empty exchange count still ends at "2 of 2".
        door.Send("\r");
        door.Expect("Type your prompt below");
        door.Send("hi\r");
        door.Expect("Prompting Bot 2: Ollama assistant. (2 of 2)");
        door.Expect("Bot 1: OpenAI assistant said.");
        door.Expect("keep your response very short and to the point");
    }

    [Fact]
    public void ShowsBotInfo()
    {
        using var stub = new LlmStub("llama3", "");
        using var door = Start(stub, false);
        door.Send("B\r");
        door.Expect("Select Bot Number To Get More Info On It:");
        door.Send("2\r");
        door.Expect("Provider: OpenAI");
        door.Expect("Title: OpenAI assistant");
        door.Expect("Model Name: llama3");
        // The template is shown raw, with its placeholders not filled in.
        door.Expect("Tell {alias} today's date, {date_time}.");
        door.Send("x");
        door.Expect("Enter bot number");
        door.Send("C\r");
        door.Expect("Make your selection:");
    }

    [Fact]
    public void SysopImportsRemovesEditsAndReplacesModels()
    {
        using var stub = new LlmStub("llama3,mistral,phi3", "");
        using var door = Start(stub, false);
        // Each call rereads the file, so every assert sees what the door last saved.
        string config() => File.ReadAllText(Path.Combine(door.Folder, "config.toml"));
        door.Expect("(S)ysop Menu");
        door.Send("S\r");
        door.Expect("Quantasia Sysop Menu");

        door.Send("I\r");
        door.Expect("Existing Providers:");
        door.Send("2\r");
        door.Expect("OpenAI Models:");
        door.Expect("03 phi3");
        // Models 1 and 2 are picked: llama3 already has a service and is skipped, and only mistral
        // is imported.
        door.Send("1,2\r");
        door.Expect("Is this correct?");
        door.Send("Y");
        door.Expect("Service for llama3 already exists, skipping import.");
        door.Expect("Service for mistral imported successfully!");
        door.Expect("Import complete");
        door.Send("x");
        door.Expect("Select an option:");
        // The new service takes the OpenAI template's settings.
        string imported = config().Split("[[services]]").Single(service => service.Contains("title = \"*mistral\""));
        Assert.Contains("provider = \"OpenAI\"", imported);
        Assert.Contains("token_parameter_name = \"max_tokens\"", imported);
        Assert.Contains("enabled = true", imported);

        door.Send("R\r");
        door.Expect("Existing Providers:");
        door.Send("2\r");
        door.Expect("Existing OpenAI Bots:");
        door.Expect("02 *mistral");
        door.Send("2\r");
        door.Expect("is this correct?");
        door.Send("Y");
        door.Expect("Removal complete");
        door.Send("x");
        door.Expect("Select an option:");
        // After removal, no trace of mistral remains, neither the title nor the model name.
        Assert.DoesNotContain("mistral", config());

        door.Send("E\r");
        door.Expect("Enter Bot number to edit");
        door.Send("2\r");
        door.Expect("Enter the number of the field you wish to edit");
        door.Send("1\r");
        door.Expect("Current Value:");
        // Nine backspaces erase "assistant", which has 9 letters, from "OpenAI assistant", so the
        // title becomes "OpenAI helper".
        door.Send("\b\b\b\b\b\b\b\b\bhelper\r");
        door.Expect("Is this correct?");
        door.Send("Y\r");
        door.Expect("Edit saved");
        Assert.Contains("title = \"OpenAI helper\"", config());
        door.Send("x");
        door.Expect("Enter the number of the field you wish to edit");
        // One A leaves the field list and a second leaves the bot list.
        door.Send("A\r");
        door.Expect("Enter Bot number to edit");
        door.Send("A\r");
        door.Expect("Select an option:");
        // The main menu shows the edited title.
        door.Send("Q\r");
        door.Expect("OpenAI helper");
        door.Expect("Make your selection:");
        door.Send("S\r");
        door.Expect("Select an option:");

        door.Send("F\r");
        door.Expect("Existing Providers:");
        door.Send("1\r");
        door.Expect("Enter OLD Model Name below:");
        door.Send("llama3\r");
        door.Expect("Enter NEW Model Name below:");
        door.Send("llama3.2\r");
        door.Expect("Is this correct?");
        door.Send("Y");
        door.Expect("1 service(s) updated with new model name.");
        // Split gives one more part than there are matches, so Length - 1 == 1 means exactly one
        // service uses the new model.
        Assert.Equal(1, config().Split("ll_model = \"llama3.2\"").Length - 1);
    }

    [Fact]
    public void SysopMenuNeedsTheAccessLevelOnARemoteCall()
    {
        using var stub = new LlmStub("llama3", "");
        // sysop_level is lowered to 100 for this remote call.
        using var door = Start(stub, true, config => config.Replace("sysop_level = 255", "sysop_level = 100"));
        door.Expect("Make your selection:");
        // Colour codes are stripped first so they cannot split the menu text.
        Assert.DoesNotContain("(S)ysop Menu", AnsiStripper.StripAnsi(door.Raw));
        // S is sent and ignored; B then opens bot info, which shows that the sysop menu never
        // opened.
        door.Send("S\r");
        door.Send("B\r");
        door.Expect("Select Bot Number To Get More Info On It:");
        Assert.DoesNotContain("Quantasia Sysop Menu", door.Raw);
    }

    [Fact]
    public void DownloadsTheTranscriptLocallyAndByZmodem()
    {
        using var stub = new LlmStub("llama3", "");
        string downloads = Directory.CreateTempSubdirectory().FullName;
        // A local download only copies the file into the download folder; no transfer runs.
        using (var local = Start(stub, false, environment: new Dictionary<string, string> { ["XDG_DOWNLOAD_DIR"] = downloads }))
        {
            local.Send("1\r");
            ToChatInput(local);
            local.Send("/d\r");
            local.Expect("Chat saved to your Downloads folder");
            string saved = Assert.Single(Directory.GetFiles(downloads, "CHAT_*"));
            Assert.Contains("Greet SysOp from My BBS", File.ReadAllText(saved));
        }

        using var remote = Start(stub, true);
        remote.Send("1\r");
        ToChatInput(remote);
        // A remote caller gets the transcript once it holds 32 lines.
        remote.Send("/d\r");
        remote.Expect("Not enough data to download yet");
        remote.Send("x");
        remote.Expect("Type your");
        // Each prompt repeats a six-word phrase 10 times, giving 60 words. Two such turns add the
        // lines the remote download needs.
        for (int turn = 0; turn < 2; turn++)
        {
            remote.Send(string.Join(' ', Enumerable.Repeat("tell me more about the weather", 10)) + "\r");
            ToChatInput(remote);
        }
        remote.Send("/d\r");
        remote.Expect("Sending file");
        string received = Directory.CreateTempSubdirectory().FullName;
        // rz must finish with 0, and the file name must match AI_CHAT_*_1.TXT.
        Assert.Equal(0, remote.ReceiveWithRz(received));
        remote.Expect("Chat saved to your terminal's defined download folder");
        string file = File.ReadAllText(Assert.Single(Directory.GetFiles(received, "AI_CHAT_*_1.TXT")));
        Assert.Contains("Greet Caller from My BBS", file);
        Assert.Contains("<You> tell me more", file);
        // The "<You>" prefix must not be doubled on the caller's lines.
        Assert.DoesNotContain("<You> <You>", file);
    }

    [Fact]
    public void QuitsWithTheExitScreenAndABrokenConfigTakesItsErrorPath()
    {
        using var stub = new LlmStub("llama3", "");
        using (var door = Start(stub, true))
        {
            // Q shows the exit screen with the alias, and one key ends the process with 0.
            door.Send("Q\r");
            door.Expect("Thanks for chatting, Caller.");
            door.Send("x");
            Assert.Equal(0, door.WaitForExit());
        }

        string folder = DoorProcess.CopyOf("QuantasiaNix", "QuantasiaNix");
        // This text is invalid TOML. The door shows its error, and after the key it has written
        // the exception type to ex.log.
        File.WriteAllText(Path.Combine(folder, "config.toml"), "api_timeout = [unclosed");
        using var broken = new DoorProcess(folder, "QuantasiaNix", false, null, "-L");
        broken.Expect("There is a problem in your config.toml file");
        broken.Send("x");
        broken.WaitForExit();
        Assert.Contains("TomlException", File.ReadAllText(Path.Combine(folder, "ex.log")));
    }

    [Fact]
    public void SendsTheSixelLogoAndThinkingFramesToATerminalThatAnswersTheProbe()
    {
        using var stub = new LlmStub("llama3", "");
        string folder = DoorProcess.CopyOf("QuantasiaNix", "QuantasiaNix");
        // Start is not used here: only the port is replaced, so sixel stays on, and the probe
        // comes before the first pause.
        File.WriteAllText(Path.Combine(folder, "config.toml"), File.ReadAllText(Path.Combine(folder, "config.toml")).Replace("127.0.0.1:11434", $"127.0.0.1:{stub.Port}"));
        using var door = new DoorProcess(folder, "QuantasiaNix", true, null, "-D" + DoorTests.DropFile(30));
        door.Expect("checking your terminal software for Sixel support");
        // This is a standard device attributes reply. The 4 in it reports sixel support.
        door.Send("\u001b[?62;4c");
        door.Expect("Any key to continue");
        door.Send("x");
        door.Expect("Make your selection:");
        // Splitting on the DCS introducer, ESC P, counts sixel images. The count must exceed 1
        // before the chat and grow after the first answer.
        int logo = door.Raw.Split("\u001bP").Length;
        Assert.True(logo > 1, "no sixel logo");
        door.Send("1\r");
        door.Expect("You said:");
        Assert.True(door.Raw.Split("\u001bP").Length > logo, "no thinking frame");
    }
}
