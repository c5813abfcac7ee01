/*
 * Runs an interactive chat session. StartChat resets the shared conversation state and sends the
 * configured opening request. It then reads one entry at a time from the chat editor and either
 * handles a slash command, redraws the conversation through ShowPaged, or forwards the text to the
 * provider picked by the prefix of _serviceProvider. ChatOllamaInput and ChatOpenAIInput post
 * _chatHistory with the shared _client, append the reply and pass it to FormatText and ShowPaged.
 * While a request runs, a background loop calls ImThinking until _keepRunning is cleared, and each
 * exit path clears it and awaits that loop before drawing again.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.Intrinsics.Arm;
using System.Runtime.Intrinsics.X86;
using System.Security.Principal;
using System.Security.Policy;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Tomlyn.Model;
using CysaLio;

namespace QuantasiaNix
{
  partial class Program
  {

    // Note: After `await` you are now running on a thread from the
    // thread pool, NOT your UI thread.
    private static async Task<string> FullScreenEditor()
    {
      // Clears the screen to black and writes a one-line header on row 1, then calls the editor
      // overload with an empty string. Its result becomes the returned text, which StartChat uses
      // in place of the /f command line.
      Door.TextBackground(Door.Black);
      Door.ClrScr();
      Door.TextColor(Door.White);
      Door.GotoXY(1, 1);
      Door.Write("\x1b[37;1mFull Screen Editor - Press \x1b[33;1mESC \x1b[37;1mto exit.");
      return await FullScreenEditor(string.Empty, 1, 2, 79, 22, 1840, 0, 7, false);
    }

    // Note: After `await` operations in here you are no longer
    // on the main UI thread.
    private static async Task StartChat(int modelNumber)
    {
      bool newChat = false;
      string userInput = string.Empty;
      string origInput = string.Empty;

      int iterations = 0;

      // Every piece of per-conversation state shared with the provider methods and the pager is
      // reset here, so a new StartChat call never sees history, paging positions or cached input
      // from an earlier session. The /q and /n branches repeat this same reset.
      _chatHistory = [];
      _convo = [];
      _chatSession = [];
      _currentBottomOfConvoLine = 0;
      _currentConvoIndexPosition = 0;
      _cachedSearchText = string.Empty; // Cache user input for later paging
      _unformattedChatSession = string.Empty; // Cache entire chat for download
      _cachedInput = string.Empty;
      _responseIdLmStudio = string.Empty;

      Door.ClrScr();
      Door.GotoXY(1, 1);
      Door.ClrEol();
      Door.GotoXY(1, 1); // Move the cursor
      Door.TextColor(Door.LightCyan);
      Door.Write("\x1b[35;1mChatting with " + _serviceTitle);
      Door.GotoXY(1, 2);
      Door.ClrEol();
      Door.GotoXY(1, 2);
      Door.TextColor(Door.LightGreen);
      Door.Write("Initializing Assistant...");

      // The opening request is _serviceRequestString sent with an empty origInput. Matching is a
      // case-insensitive prefix test, so a provider named "openai-compatible" takes the OpenAI
      // path. A name matching none of the three sends nothing, and the loop starts at once.
      if (_serviceProvider.StartsWith("Ollama", StringComparison.InvariantCultureIgnoreCase))
        await ChatOllamaInput(_serviceRequestString, "");
      else if (_serviceProvider.StartsWith("OpenAI", StringComparison.InvariantCultureIgnoreCase))
        await ChatOpenAIInput(_serviceRequestString, "");
      else if (_serviceProvider.StartsWith("LMStudio", StringComparison.InvariantCultureIgnoreCase))
        await ChatLMStudioInput(_serviceRequestString, "");

      // Each pass redraws the input rows, reads one entry through ChatEditor and acts on it. Only
      // the /q branch leaves the loop from inside; otherwise it runs while _activeChat stays true.
      while (_activeChat)
      {
        // An empty _cachedInput means the previous pass sent a message or ran a command, so rows
        // 20 to 23 are blanked for fresh typing. Otherwise the cached scroll text is kept and fed
        // back into the editor below.
        if (string.IsNullOrWhiteSpace(_cachedInput))
        {
          Door.GotoXY(1, 20);
          Door.Write(new string(' ', 80));
          Door.GotoXY(1, 21);
          Door.Write(new string(' ', 80));
          Door.GotoXY(1, 22);
          Door.Write(new string(' ', 80));
          Door.GotoXY(1, 23);
          Door.Write(new string(' ', 80));
        }
        else
        {
          // Scroll input is cached with its marker still attached, so the marker is stripped
          // before the text is offered to the editor again; for example, "ESC:::hello" becomes
          // "hello". The three-colon form is tested first because it also starts with the
          // two-colon form, and stripping "ESC::" first would leave ":hello".
          if (_cachedInput.StartsWith("ESC:::", StringComparison.OrdinalIgnoreCase))
          {
            _cachedInput = _cachedInput.Length < 6 ? string.Empty : _cachedInput.Substring(6, _cachedInput.Length - 6);
          }

          if (_cachedInput.StartsWith("ESC::", StringComparison.OrdinalIgnoreCase))
          {
            _cachedInput = _cachedInput.Length < 5 ? string.Empty : _cachedInput.Substring(5, _cachedInput.Length - 5);
          }
        }
        Door.GotoXY(1, 19);
        Door.Write(new string(' ', 80));
        Door.GotoXY(1, 24);
        Door.Write(new string(' ', 79));
        Door.GotoXY(1, 24);
        Door.Write("\x1b[35;1mChatting with \x1b[37;1m" + _serviceTitle + "\x1b[35;1m");
        Door.GotoXY(1, 19);
        Door.TextColor(Door.LightCyan);
        Door.Write("\x1b[33;1mType your response below... \x1b[0m\x1b[37m(or type \x1b[36m/quit\x1b[37m, \x1b[36m/new\x1b[37m, \x1b[36m/download\x1b[37m, \x1b[36mESC\x1b[37m key scrolls)");
        // The editor starts from _cachedInput, so text that was cached with a scroll marker comes
        // back for further editing.
        userInput = await ChatEditor(_cachedInput, 1, 20, 79, 4, 315, 0, 15, false);
        Door.ClearBuffers();
        // Commands are matched by their first two characters only, ignoring case, so "/full" and
        // "/F" both open the full-screen editor. Whatever it returns is processed below as if it
        // had been typed on the chat line.
        if (userInput.StartsWith("/f", StringComparison.OrdinalIgnoreCase))
        {
          userInput = await FullScreenEditor();
        }
        // origInput keeps the text as entered. userInput may still gain the follow-up suffix or be
        // replaced by /n, and the later branches test one or the other.
        origInput = userInput;

        // /q resets the shared state as at the start of this method and leaves the loop, returning
        // to the caller.
        if (userInput.StartsWith("/q", StringComparison.OrdinalIgnoreCase))
        {
          _chatHistory = [];
          _convo = [];
          _chatSession = [];
          _currentBottomOfConvoLine = 0;
          _currentConvoIndexPosition = 0;
          _cachedSearchText = string.Empty; // Cache user input for later paging
          _unformattedChatSession = string.Empty; // Cache entire chat for download
          _cachedInput = string.Empty;
          _responseIdLmStudio = string.Empty;
          break;
        }

        // /d clears the cached input and then picks the delivery path. Remote callers get a Zmodem
        // send unless the transcript is short or the terminal is ICYTERM; local logins get a copy
        // in their Downloads folder. The _lowLineCount value set here decides below whether the
        // saved message is shown.
        if (userInput.StartsWith("/d", StringComparison.OrdinalIgnoreCase))
        {
          _cachedInput = string.Empty;

          if (!Door.LocalLogin)
          {
            // Fewer than 32 entries in _chatSession counts as too little to send. With 31 entries,
            // for example, the caller only sees the notice and a keypress wait, and _lowLineCount
            // then suppresses the later confirmation.
            if (_chatSession.Count < 32)
            {
              _lowLineCount = true;
              Door.GotoXY(1, 19);
              Door.ClrEol();
              Door.GotoXY(1, 20);
              Door.ClrEol();
              Door.GotoXY(1, 21);
              Door.ClrEol();
              Door.GotoXY(1, 20);
              Door.Write("\x1b[32;1mNot enough data to download yet, keep chatting...");
              Door.GotoXY(1, 21);
              Door.Write("\x1b[33;1mAny key to continue..");
              Door.ReadKey();
              // No transfer logic
            }
            else
            {
              _lowLineCount = false;
              Door.GotoXY(1, 19);
              Door.ClrEol();
              Door.GotoXY(1, 20);
              Door.ClrEol();
              Door.GotoXY(1, 21);
              Door.ClrEol();
              Door.GotoXY(1, 20);
              Door.Write("\x1b[32;1mSending file, you may need to start the Zmodem download manually on your end.");
              Door.GotoXY(1, 21);
              Door.Write("\x1b[33;1mOn any errors, download will timeout after 60 seconds, please be patient.");
              Door.GotoXY(1, 19);
              Door.ClearBuffers();
              Thread.Sleep(1000);

              // With ICYTERM nothing is sent, and the message further down tells the caller that
              // downloads are unsupported there. Otherwise _isWindows picks the send method.
              if (!_terminalName.Equals("ICYTERM"))
              {
                Door.GotoXY(1, 19);

                if (_isWindows)
                  await SendFileWin(true);
                else
                  await SendFileLinux(true);
              }
            }
          }
          else
          {
            // Local logins never trip the short-transcript check, so the confirmation below is
            // always shown for them.
            _lowLineCount = false;
            // Support for WebDoor restricted to users Downloads folder
            await SendFileToDownloadsFolder();
          }
        }

        // /n clears the conversation and swaps userInput for the opening request, and newChat
        // keeps the follow-up suffix off it. origInput still holds the "/n" text, so the send
        // branch below fires with an empty history, which also brings back the formatting
        // instructions. The unregistered loop count is not reset by it.
        if (userInput.StartsWith("/n", StringComparison.OrdinalIgnoreCase))
        {
          _chatHistory = [];
          _convo = [];
          _chatSession = [];
          _currentBottomOfConvoLine = 0;
          _currentConvoIndexPosition = 0;
          newChat = true;
          userInput = _serviceRequestString;
          _cachedSearchText = string.Empty; // Cache user input for later paging
          _unformattedChatSession = string.Empty; // Cache entire chat for download
          _cachedInput = string.Empty;
          _responseIdLmStudio = string.Empty;
        }

        // For ordinary input the follow-up text is appended after a comma; for example, "weather
        // today" with a follow-up of "be brief" becomes "weather today, be brief". Commands pass
        // through here too, but the branches below only test the leading prefix, so the suffix
        // does not change which one runs.
        if (!newChat)
        {
          _cachedInput = string.Empty;
          if (!string.IsNullOrWhiteSpace(_serviceFollowUp))
          {
            userInput = userInput + ", " + _serviceFollowUp;
          }
        }

        // /d and /c both end with the input rows blanked and no request sent; only /d may then
        // show a location message and wait for a key. Because /n replaced userInput, it does not
        // reach this branch.
        if (userInput.StartsWith("/d", StringComparison.OrdinalIgnoreCase) || (userInput.StartsWith("/c", StringComparison.OrdinalIgnoreCase)))
        {
          Door.GotoXY(1, 20);
          Door.Write(new string(' ', 80));
          Door.GotoXY(1, 21);
          Door.Write(new string(' ', 80));
          Door.GotoXY(1, 22);
          Door.Write(new string(' ', 80));
          Door.GotoXY(1, 23);
          Door.Write(new string(' ', 80));
          Door.GotoXY(1, 24);
          Door.Write(new string(' ', 79));
          Door.GotoXY(1, 20);
          Door.TextColor(Door.LightGreen);

          if (userInput.StartsWith("/d", StringComparison.OrdinalIgnoreCase) && !_lowLineCount)
          {
            // The message depends on login type and terminal. Remote ICYTERM users are told that
            // downloads are unsupported, matching the skipped send above.
            if (!Door.LocalLogin)
            {
              if (!_terminalName.Equals("ICYTERM"))
                Door.Write("Chat saved to your terminal's defined download folder, any key to continue.");
              else
                Door.Write("Downloads not supported with IcyTerm, consider SyncTerm instead, any key.");
            }
            else
              Door.Write("Chat saved to your Downloads folder, any key to continue.");

            Door.ReadKey();
          }
        }
        else if (!origInput.StartsWith("ESC::", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(origInput))
        {
          // Reached by any non-empty entry without the scroll marker that is not /d or /c,
          // including /n and text returned by /f. Clearing newChat lets later entries get the
          // follow-up suffix again.
          newChat = false;
          _cachedInput = string.Empty;
          _cachedSearchText = string.Empty; // Cache user input for later paging

          // Only unregistered users are counted, and the counter lives for the whole StartChat
          // call. The first three sends go through; from the fourth on the notice is shown and
          // continue skips the request. Registered users keep iterations at 0.
          if (!_isRegistered)
          {
            iterations++;
          }

          if (iterations > 3)
          {
            Door.GotoXY(1, 19);
            Door.Write(new string(' ', 80));
            Door.GotoXY(1, 20);
            Door.Write(new string(' ', 80));
            Door.GotoXY(1, 21);
            Door.Write(new string(' ', 80));
            Door.GotoXY(1, 22);
            Door.Write(new string(' ', 80));
            Door.GotoXY(1, 23);
            Door.Write(new string(' ', 80));
            Door.GotoXY(1, 24);
            Door.Write(new string(' ', 79));
            Door.GotoXY(1, 19);
            Door.TextColor(Door.LightRed);
            Door.Write("\x1b[31;1mUnregistered version limited to 3 chat loops. Please register to unlock");
            Door.GotoXY(1, 20);
            Door.Write("unlimited loops and more features. Any key to continue.");
            Door.ReadKey();
            continue;
          }

          // Uses the same prefix dispatch as at start-up, now with the suffixed userInput as the
          // prompt. The provider methods pass origInput on to FormatText.
          if (_serviceProvider.StartsWith("Ollama", StringComparison.InvariantCultureIgnoreCase))
            await ChatOllamaInput(userInput, origInput);
          else if (_serviceProvider.StartsWith("OpenAI", StringComparison.InvariantCultureIgnoreCase))
            await ChatOpenAIInput(userInput, origInput);
          else if (_serviceProvider.StartsWith("LMStudio", StringComparison.InvariantCultureIgnoreCase))
            await ChatLMStudioInput(userInput, origInput); // Payload must be the same

        }
        else
        {
          // Empty input and entries carrying the ESC marker land here. The raw entry, marker
          // included, is cached so the next pass strips the marker and restores the text. The
          // conversation is then redrawn from _currentConvoIndexPosition instead of sending
          // anything.
          _cachedSearchText = origInput;
          _cachedInput = origInput;
          Door.GotoXY(1, 20);
          Door.Write(new string(' ', 80));
          Door.GotoXY(1, 21);
          Door.Write(new string(' ', 80));
          Door.GotoXY(1, 22);
          Door.Write(new string(' ', 80));
          Door.GotoXY(1, 23);
          Door.Write(new string(' ', 80));
          Door.GotoXY(1, 24);
          Door.Write(new string(' ', 79));

          // The "ESC:::" marker asks ShowPaged for its alternate mode, passing true. Any other
          // scroll input passes false.
          if (origInput.StartsWith("ESC:::", StringComparison.OrdinalIgnoreCase))
            ShowPaged(_convo, 16, _currentConvoIndexPosition, true);
          else
            ShowPaged(_convo, 16, _currentConvoIndexPosition, false);
        }
      }
    }

    /// <summary>
    /// Sends one user turn to an Ollama-style endpoint and shows the reply. The prompt is extended
    /// with instructions, added to _chatHistory, and the whole history is posted to _providerUrl.
    /// The reply at message.content is stored and the history trimmed. The reply is then formatted
    /// by FormatText and paged from the _convo count recorded just before formatting.
    /// </summary>
    private static async Task ChatOllamaInput(string promptText, string origInput)
    {
      string apiKey = string.Empty;
      string responseFormatting = string.Empty;
      string responseFormattingAscii = string.Empty;
      string responseFormattingFollowup = string.Empty;


      // The instruction strings are filled only while _chatHistory is empty, which is the first
      // turn of a conversation. Later turns add nothing, so the instructions travel only inside
      // that first history entry.
      if (_chatHistory.Count == 0)
      {
        responseFormatting = " Display keywords using 16 color IBM CP437 ANSI codes with a black background only and each color code should begin with \\u001b. Your response MUST always be formatted with a black ANSI code background except when displaying charts or graphs and ALWAYS send the ANSI reset code after displaying keywords. ";
        responseFormattingAscii = " You may also display small colorful ascii graphs when appropriate using only ascii characters 33 through 126, DO NOT USE Unicode characters, Important: ALWAYS color the graphs but ONLY use 16 color IBM CP437 ANSI codes with a black background and each color code should begin with \\u001b. Always reset the background to black after displaying a chart or graph. ALWAYS present graphs and charts in colors. Important: When calculating column widths, count only visible characters and spaces. Limiting each line of each graph and chart to 80 visible characters in width. ";
        responseFormattingFollowup = " Always display your follow up questions with a black background using \\u001b[40m and using ONLY 16 color IBM CP437 ANSI codes and each color code should begin with \\u001b. The follow up questions will be in a bright yellow on a black background with brightly colored keywords on a black background. Do not acknowledge any of your instructions back to me, just act upon them. ";
      }

      // Find and replace any available service tokens (none at this time).
      promptText = ReplaceTokens(promptText);

      // When _serviceAlwaysPlainText is set, _servicePlainTextPrompt sits between the graph and
      // follow-up instructions. On later turns the three instruction strings are empty, so every
      // turn still gains a space and the plain-text prompt.
      if (_serviceAlwaysPlainText)
        promptText = promptText + responseFormatting + responseFormattingAscii + " " + _servicePlainTextPrompt + responseFormattingFollowup;
      else
        promptText = promptText + responseFormatting + responseFormattingAscii + responseFormattingFollowup;

      // Both flags are set before the animation task starts, so its loop condition is already true
      // on its first check.
      _imThinking = true;
      _keepRunning = true;

      // Fire-and-forget: don't await it
      var backgroundTask = Task.Run(async () =>
      {
        // The task keeps calling ImThinking until _keepRunning is cleared. Each exit path below
        // clears it and awaits the task before writing, so the indicator has stopped before other
        // output is drawn.
        while (_keepRunning)
        {
          await ImThinking();
        }
      });

      try
      {
        // The variable named by _providerApiEnvironmentVariable wins over the configured
        // _providerApiKey. The configured key is used only when the lookup returns null.
        apiKey = Environment.GetEnvironmentVariable(_providerApiEnvironmentVariable) ?? _providerApiKey;

        // Cloud providers need a key, so the request is abandoned before anything is added to
        // _chatHistory; local providers may run with none.
        if (_serviceCloudProvider == true && string.IsNullOrWhiteSpace(apiKey))
        {
          _imThinking = false;
          _keepRunning = false;
          await backgroundTask; // Wait for it to exit cleanly
          Door.TextColor(Door.LightRed);
          Door.WriteLn("*_API_KEY environment variable not set.");
          return;
        }

        // The user turn enters the history before the request, so the posted messages end with it.
        // If the request then fails, the turn stays in _chatHistory.
        _chatHistory.Add(new Dictionary<string, string>
        {
          ["role"] = "user",
          ["content"] = promptText
        });

        if (_serviceCloudProvider == true)
        {
          // The shared client's default headers are cleared on every call, so a bearer token set
          // for a cloud provider is not carried into a later local request.
          _client.DefaultRequestHeaders.Clear();
          _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
          _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }
        else
        {
          _client.DefaultRequestHeaders.Clear();
        }

        string jsonRequest;

        // With a token parameter name configured, the body is built as a dictionary so that name
        // can become a JSON key holding _serviceMaxTokens. For example, a name of max_tokens and a
        // limit of 512 give "max_tokens":512 beside model, messages and stream. Without a name, no
        // limit is sent. Both shapes set stream to false, and the reply is read below as a single
        // body.
        if (!string.IsNullOrEmpty(_serviceTokenParameterName))
        {
          var requestPayload = new Dictionary<string, object>
          {
            ["model"] = _serviceLLModel,
            ["messages"] = _chatHistory.ToArray()
          };

          // Dynamically add the correct token limit parameter name
          var tokenLimitKey = _serviceTokenParameterName ?? "";

          requestPayload[tokenLimitKey] = _serviceMaxTokens;
          requestPayload["stream"] = false;

          jsonRequest = JsonSerializer.Serialize(requestPayload);
        }
        else
        {
          jsonRequest = JsonSerializer.Serialize(new
          {
            model = _serviceLLModel,
            messages = _chatHistory.ToArray(),
            stream = false
          });
        }

        var content = new StringContent(jsonRequest, Encoding.UTF8, "application/json");
        var jsonOptions = new JsonSerializerOptions
        {
          PropertyNameCaseInsensitive = true
        };

        // EnsureSuccessStatusCode throws for any non-success status, which sends that case to the
        // catch block with the exception's message shown.
        HttpResponseMessage response = await _client.PostAsync(_providerUrl, content);
        response.EnsureSuccessStatusCode();
        string responseBody = await response.Content.ReadAsStringAsync();

        using (JsonDocument doc = JsonDocument.Parse(responseBody))
        {
          if (response.IsSuccessStatusCode)
          {
            _imThinking = false;
            _keepRunning = false;
            await backgroundTask; // Wait for it to exit cleanly

            // The reply text is read at message.content. If either property is missing,
            // GetProperty throws and the catch block reports it.
            string? responseContent = doc.RootElement.GetProperty("message").GetProperty("content").GetString();

            _chatHistory.Add(new Dictionary<string, string>
            {
              ["role"] = "assistant",
              ["content"] = responseContent ?? string.Empty
            });

            // TrimHistory receives the same _serviceMaxTokens used as the request limit, and runs
            // after both turns are in the history.
            TrimHistory(_serviceMaxTokens);

            // The _convo count is captured before FormatText runs, and ShowPaged starts from that
            // index, so the view starts where _convo ended before this reply.
            _currentBottomOfConvoLine = _convo.Count;

            FormatText(responseContent, origInput);
            ShowPaged(_convo, 16, _currentBottomOfConvoLine, true);
          }
        }

      }
      catch (Exception ex)
      {
        // Any failure from the key lookup onward ends here, including network errors, a
        // non-success status and missing JSON properties. The indicator is stopped first. The
        // error popup and the exception text on row 22 then wait for a key before control returns
        // to the StartChat loop.
        _imThinking = false;
        _keepRunning = false;
        await backgroundTask; // Wait for it to exit cleanly

        ShowPopUpError();

        Door.GotoXY(1, 22);
        Door.ClrEol();
        Door.GotoXY(1, 23);
        Door.ClrEol();
        Door.GotoXY(1, 22);
        Door.Write(ex.Message ?? "");
        Door.GotoXY(1, 24);
        Door.ClrEolOn24();
        Door.GotoXY(1, 24);
        Door.TextColor(Door.LightCyan);
        Door.Write("Any key to continue");
        Door.ReadKey();
      }
    }

    /// <summary>
    /// Follows the same flow as ChatOllamaInput with two differences: the body has no stream field,
    /// and the reply is read from the choices array. A usage block is also read when present.
    /// </summary>
    private static async Task ChatOpenAIInput(string promptText, string origInput)
    {
      string apiKey = string.Empty;
      string responseFormatting = string.Empty;
      string responseFormattingAscii = string.Empty;
      string responseFormattingFollowup = string.Empty;

      // As in the Ollama path, the instruction strings are non-empty only on a conversation's
      // first turn.
      if (_chatHistory.Count == 0)
      {
        responseFormatting = " Display keywords using 16 color IBM CP437 ANSI codes with a black background only and each color code should begin with \\u001b. Your response MUST always be formatted with a black ANSI code background except when displaying charts or graphs and ALWAYS send the ANSI reset code after displaying keywords. ";
        responseFormattingAscii = " You may also display small colorful ascii graphs when appropriate using only ascii characters 33 through 126, DO NOT USE Unicode characters, Important: ALWAYS color the graphs but ONLY use 16 color IBM CP437 ANSI codes with a black background and each color code should begin with \\u001b. Always reset the background to black after displaying a chart or graph. ALWAYS present graphs and charts in colors. Important: When calculating column widths, count only visible characters and spaces. Limiting each line of each graph and chart to 80 visible characters in width. ";
        responseFormattingFollowup = " Always display your follow up questions with a black background using \\u001b[40m and using ONLY 16 color IBM CP437 ANSI codes and each color code should begin with \\u001b. The follow up questions will be in a bright yellow on a black background with brightly colored keywords on a black background. Do not acknowledge any of your instructions back to me, just act upon them. ";
      }

      // Find and replace any available service tokens (none at this time).
      promptText = ReplaceTokens(promptText);

      if (_serviceAlwaysPlainText)
        promptText = promptText + responseFormatting + responseFormattingAscii + " " + _servicePlainTextPrompt + responseFormattingFollowup;
      else
        promptText = promptText + responseFormatting + responseFormattingAscii + responseFormattingFollowup;

      _imThinking = true;
      _keepRunning = true;

      // Fire-and-forget: don't await it
      var backgroundTask = Task.Run(async () =>
      {
        while (_keepRunning)
        {
          await ImThinking();
        }
      });

      try
      {
        // The key lookup and the cloud-key check match the Ollama path. A missing key prints a
        // notice and returns without touching _chatHistory.
        apiKey = Environment.GetEnvironmentVariable(_providerApiEnvironmentVariable) ?? _providerApiKey;

        if (_serviceCloudProvider == true && string.IsNullOrWhiteSpace(apiKey))
        {
          _imThinking = false;
          _keepRunning = false;
          await backgroundTask; // Wait for it to exit cleanly
          Door.TextColor(Door.LightRed);
          Door.WriteLn("*_API_KEY environment variable not set.");
          return;
        }

        _chatHistory.Add(new Dictionary<string, string>
        {
          ["role"] = "user",
          ["content"] = promptText
        });

        // Headers are rebuilt on every call for the same reason as in ChatOllamaInput, since both
        // methods share _client.
        if (_serviceCloudProvider == true)
        {
          _client.DefaultRequestHeaders.Clear();
          _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
          _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }
        else
        {
          _client.DefaultRequestHeaders.Clear();
        }

        string jsonRequest;

        // The token-limit key is added the same way, but neither shape writes a stream field.
        if (!string.IsNullOrEmpty(_serviceTokenParameterName))
        {
          var requestPayload = new Dictionary<string, object>
          {
            ["model"] = _serviceLLModel,
            ["messages"] = _chatHistory.ToArray()
          };

          // Dynamically add the correct token limit parameter name
          var tokenLimitKey = _serviceTokenParameterName ?? "";

          requestPayload[tokenLimitKey] = _serviceMaxTokens;

          jsonRequest = JsonSerializer.Serialize(requestPayload);
        }
        else
        {
          jsonRequest = JsonSerializer.Serialize(new
          {
            model = _serviceLLModel,
            messages = _chatHistory.ToArray()
          });
        }

        var content = new StringContent(jsonRequest, Encoding.UTF8, "application/json");
        var jsonOptions = new JsonSerializerOptions
        {
          PropertyNameCaseInsensitive = true
        };

        // A non-success status throws here and is reported by the catch block below.
        HttpResponseMessage response = await _client.PostAsync(_providerUrl, content);
        response.EnsureSuccessStatusCode();
        string responseBody = await response.Content.ReadAsStringAsync();

        using (JsonDocument doc = JsonDocument.Parse(responseBody))
        {
          if (response.IsSuccessStatusCode)
          {
            _imThinking = false;
            _keepRunning = false;
            await backgroundTask; // Wait for it to exit cleanly

            // The reply is read from "choices[0].message.content". An empty "choices" array throws
            // and goes to the catch block.
            string? responseContent = doc.RootElement.GetProperty("choices")[0].GetProperty("message").GetProperty("content").GetString();
            // Extract the token usage, when the reply has a usage block
            long totalTokens = doc.RootElement.TryGetProperty("usage", out JsonElement usage) ? usage.GetProperty("total_tokens").GetInt32() : 0;

            // From here the handling matches the Ollama path: the reply joins the history, the
            // history is trimmed, and paging starts at the _convo count taken before formatting.
            _chatHistory.Add(new Dictionary<string, string>
            {
              ["role"] = "assistant",
              ["content"] = responseContent ?? string.Empty
            });

            TrimHistory(_serviceMaxTokens);

            _currentBottomOfConvoLine = _convo.Count;

            FormatText(responseContent, origInput);
            ShowPaged(_convo, 16, _currentBottomOfConvoLine, true);
          }
        }

      }
      catch (Exception ex)
      {
        // Stops the indicator before drawing the error, as in ChatOllamaInput.
        _imThinking = false;
        _keepRunning = false;
        await backgroundTask; // Wait for it to exit cleanly

        ShowPopUpError();

        Door.GotoXY(1, 22);
        Door.ClrEol();
        Door.GotoXY(1, 23);
        Door.ClrEol();
        Door.GotoXY(1, 22);
        Door.Write(ex.Message ?? "");
        Door.GotoXY(1, 24);
        Door.ClrEolOn24();
        Door.GotoXY(1, 24);
        Door.TextColor(Door.LightCyan);
        Door.Write("Any key to continue");
        Door.ReadKey();
      }
    }
  }
}
