/*
 * Runs a chat in which two configured language-model services talk to each other, drawn on an
 * 80-column ANSI terminal through Door. StartBot2BotChat loops reading a line from the editor,
 * handles slash commands and ESC scroll markers, and hands real prompts to Bot2Bot. Bot2Bot
 * alternates calls so that each bot's reply, with style instructions added, becomes the next
 * prompt for the other bot, and it appends every reply to the shared _convo display buffer through
 * FormatBot2BotText. CallOllama and CallOpenAI each keep a per-bot message list (_chatHistory for
 * bot 1, _chatHistory2 for bot 2) that is sent in full with every request and gets the reply
 * appended on success. The calls are awaited one at a time, and each one rewrites the shared
 * _client's default headers before it posts.
 */
using System.Net.Http.Headers;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using CysaLio;
using Tomlyn;
using Tomlyn.Model;
namespace QuantasiaNix
{
    internal partial class Program
    {
        /// <summary>
        /// Handles IBM CP-437 ANSI Chat With Bot To Bot Mode
        /// </summary>
        /// <returns> Nothing </returns>
        private static async Task StartBot2BotChat(bool verbose, int loops)
        {
            // Set only by /new, which resets state without sending anything: on that same pass the
            // else-branch further down sees it set, clears it and skips the Bot2Bot call.
            bool newChat = false;
            string userInput = string.Empty;
            string origInput = string.Empty;
            // This is a local, so the count starts again each time the chat mode is entered. Both
            // fresh prompts and /go runs add to it for unregistered users.
            int iterations = 0; //unreg test mode, up to 3

            // Resets all shared conversation state on entry, so history, scroll positions, cached
            // editor text and stored response ids from an earlier session do not carry over into
            // this one.
            _chatHistory = new List<Dictionary<string, string>>();
            _chatHistory2 = new List<Dictionary<string, string>>();
            _convo = new List<string>();
            _chatSession = new List<string>();
            _currentBottomOfConvoLine = 0;
            _currentConvoIndexPosition = 0;
            _cachedSearchText = string.Empty;
            _unformattedChatSession = string.Empty;
            _cachedInput = string.Empty;
            _responseIdLmStudio = string.Empty;
            _responseIdLmStudio2 = string.Empty;

            // Draws a three-line header naming both services. The ANSI sequences 35;1, 33;1 and
            // 37;1 select bright magenta, bright yellow and bright white.
            Door.ClrScr();
            Door.GotoXY(1, 1); Door.ClrEol();
            Door.GotoXY(1, 1); Door.TextColor(Door.LightCyan); Door.Write($"\u001B[35;1mChatting with \u001B[33;1m{_serviceTitle}");
            Door.GotoXY(1, 2); Door.ClrEol();
            Door.GotoXY(1, 2); Door.Write($"\u001B[35;1mand \u001B[33;1m{_serviceTitle2}\u001B[35;1m.");
            Door.GotoXY(1, 3); Door.ClrEol();
            Door.GotoXY(1, 3); Door.Write("\u001B[37;1mEnter your prompt below to kick off the Bot2Bot chat.");

            // Each pass restores or clears the input area, reads one line, then dispatches it as a
            // command, a scroll request or a prompt. /quit leaves through the break below.
            while (_activeBot2BotChat)
            {
                // With nothing cached, the four editor rows 20 to 23 are blanked. Otherwise the
                // cached text is a scroll marker saved on an earlier pass, and its prefix is
                // stripped so the editor reopens holding only the user's text.
                if (string.IsNullOrWhiteSpace(_cachedInput))
                {
                    Door.GotoXY(1, 20); Door.Write(new string(' ', 80));
                    Door.GotoXY(1, 21); Door.Write(new string(' ', 80));
                    Door.GotoXY(1, 22); Door.Write(new string(' ', 80));
                    Door.GotoXY(1, 23); Door.Write(new string(' ', 80));
                }
                else
                {
                    // The three-colon form has to be tested first because it also begins with
                    // "ESC::". In this order "ESC:::hi" becomes "hi". Tested the other way round
                    // it would become ":hi".
                    if (_cachedInput.StartsWith("ESC:::", StringComparison.OrdinalIgnoreCase))
                        _cachedInput = _cachedInput.Length < 6 ? string.Empty : _cachedInput[6..];

                    if (_cachedInput.StartsWith("ESC::", StringComparison.OrdinalIgnoreCase))
                        _cachedInput = _cachedInput.Length < 5 ? string.Empty : _cachedInput[5..];
                }

                // Row 19 holds the prompt hint and row 24 the status line. Both are redrawn on
                // every pass because command messages and paging overwrite them.
                Door.GotoXY(1, 19); Door.Write(new string(' ', 80));
                Door.GotoXY(1, 24); Door.Write(new string(' ', 79));
                Door.GotoXY(1, 24); Door.Write($"\u001B[35;1mChatting with \u001B[37;1m{_serviceTitle}\u001B[35;1m");
                Door.GotoXY(1, 19); Door.TextColor(Door.LightCyan); Door.Write("\u001B[33;1mType your prompt below... \u001B[0m\u001B[37m(or type \u001B[36m/quit\u001B[37m, \u001B[36m/new\u001B[37m, \u001B[36m/download\u001B[37m, \u001B[36mESC\u001B[37m key scrolls)");
                // The editor is seeded with _cachedInput, so text that was typed before an ESC
                // scroll comes back. Its result may itself be an "ESC::" or "ESC:::" marker, which
                // is handled near the end of the loop.
                userInput = await ChatEditor(_cachedInput, 1, 20, 79, 4, 315, 0, 15, false);
                Door.ClearBuffers();

                // "/f" swaps in the full-screen editor. Its text replaces the typed line before
                // any command checks, so a command entered there is honored as well.
                if (userInput.StartsWith("/f", StringComparison.OrdinalIgnoreCase))
                    userInput = await FullScreenEditor();

                // origInput keeps the line as entered, before /new replaces userInput and before
                // the follow-up text is appended. The scroll-marker check, the first-prompt call
                // and the /go seed all use it.
                origInput = userInput;

                // /quit clears every shared field, including the saved /go prompt, and leaves the
                // loop, which returns from StartBot2BotChat.
                if (userInput.StartsWith("/q", StringComparison.OrdinalIgnoreCase))
                {
                    _chatHistory = new List<Dictionary<string, string>>();
                    _chatHistory2 = new List<Dictionary<string, string>>();
                    _convo = new List<string>();
                    _chatSession = new List<string>();
                    _currentBottomOfConvoLine = 0;
                    _currentConvoIndexPosition = 0;
                    _cachedSearchText = string.Empty;
                    _unformattedChatSession = string.Empty;
                    _cachedInput = string.Empty;
                    _lastbot2botPrompt = string.Empty;
                    _responseIdLmStudio = string.Empty;
                    _responseIdLmStudio2 = string.Empty;
                    break;
                }

                // /download: a remote caller with fewer than 32 formatted lines gets a notice, and
                // _lowLineCount is set so that the later "saved" message is skipped. Otherwise a
                // Zmodem send runs, unless the terminal is ICYTERM. Local logins save straight to
                // the Downloads folder.
                if (userInput.StartsWith("/d", StringComparison.OrdinalIgnoreCase))
                {
                    _cachedInput = string.Empty;

                    if (!Door.LocalLogin)
                    {
                        if (_chatSession.Count < 32)
                        {
                            _lowLineCount = true;
                            Door.GotoXY(1, 19); Door.ClrEol();
                            Door.GotoXY(1, 20); Door.ClrEol();
                            Door.GotoXY(1, 21); Door.ClrEol();
                            Door.GotoXY(1, 20); Door.Write("\u001B[32;1mNot enough data to download yet, keep chatting...");
                            Door.GotoXY(1, 21); Door.Write("\u001B[33;1mAny key to continue..");
                            Door.ReadKey();
                        }
                        else
                        {
                            _lowLineCount = false;
                            Door.GotoXY(1, 19); Door.ClrEol();
                            Door.GotoXY(1, 20); Door.ClrEol();
                            Door.GotoXY(1, 21); Door.ClrEol();
                            Door.GotoXY(1, 20); Door.Write("\u001B[32;1mSending file, you may need to start the Zmodem download manually on your end.");
                            Door.GotoXY(1, 21); Door.Write("\u001B[33;1mOn any errors, download will timeout after 60 seconds, please be patient.");
                            Door.GotoXY(1, 19);
                            Door.ClearBuffers();
                            Thread.Sleep(1000);

                            // ICYTERM terminals skip the transfer. They are told downloads are
                            // unsupported in the message block further down, because _lowLineCount
                            // is false here.
                            if (!_terminalName.Equals("ICYTERM")) // No Zmodem
                            {
                                Door.GotoXY(1, 19);

                                if (_isWindows)
                                    await SendFileWin(true);
                                else await SendFileLinux(true);
                            }
                        }
                    }
                    else
                    {
                        _lowLineCount = false;
                        await SendFileToDownloadsFolder();
                    }
                }

                // /new clears both histories and the paging state. It replaces userInput with
                // _serviceRequestString and sets newChat, so the follow-up text is not appended
                // and no prompt is sent on this pass.
                if (userInput.StartsWith("/n", StringComparison.OrdinalIgnoreCase))
                {
                    _chatHistory = new List<Dictionary<string, string>>();
                    _chatHistory2 = new List<Dictionary<string, string>>();
                    _convo = new List<string>();
                    _chatSession = new List<string>();
                    _currentBottomOfConvoLine = 0;
                    _currentConvoIndexPosition = 0;
                    newChat = true;
                    userInput = _serviceRequestString!;
                    _cachedSearchText = string.Empty;
                    _unformattedChatSession = string.Empty;
                    _cachedInput = string.Empty;
                    _lastbot2botPrompt = string.Empty;
                    _responseIdLmStudio = string.Empty;
                    _responseIdLmStudio2 = string.Empty;
                }

                // /go drops any cached text and blanks rows 19 to 24 before the resume logic
                // below.
                if (userInput.StartsWith("/g", StringComparison.OrdinalIgnoreCase))
                {
                    _cachedInput = string.Empty;
                    Door.GotoXY(1, 19); Door.Write(new string(' ', 80));
                    Door.GotoXY(1, 20); Door.Write(new string(' ', 80));
                    Door.GotoXY(1, 21); Door.Write(new string(' ', 80));
                    Door.GotoXY(1, 22); Door.Write(new string(' ', 80));
                    Door.GotoXY(1, 23); Door.Write(new string(' ', 80));
                    Door.GotoXY(1, 24); Door.Write(new string(' ', 79));
                }

                // On every pass except /new, the cached text is dropped and the configured
                // follow-up is appended after a comma. Example: "/go" with follow-up "explain"
                // becomes "/go, explain", which still matches the command prefixes below.
                if (!newChat)
                {
                    _cachedInput = string.Empty;

                    if (!string.IsNullOrWhiteSpace(_serviceFollowUp))
                        userInput += ", " + _serviceFollowUp;
                }

                // The /g, /d, /c and /p prefixes take the command path. The lower rows are blanked
                // and the cursor is left at row 20 in light green for any message. /c and /p get
                // only this clearing.
                if (userInput.StartsWith("/g", StringComparison.OrdinalIgnoreCase) ||
                    userInput.StartsWith("/d", StringComparison.OrdinalIgnoreCase) ||
                    userInput.StartsWith("/c", StringComparison.OrdinalIgnoreCase) ||
                    userInput.StartsWith("/p", StringComparison.OrdinalIgnoreCase))
                {
                    Door.GotoXY(1, 20); Door.Write(new string(' ', 80));
                    Door.GotoXY(1, 21); Door.Write(new string(' ', 80));
                    Door.GotoXY(1, 22); Door.Write(new string(' ', 80));
                    Door.GotoXY(1, 23); Door.Write(new string(' ', 80));
                    Door.GotoXY(1, 24); Door.Write(new string(' ', 79));
                    Door.GotoXY(1, 20); Door.TextColor(Door.LightGreen);

                    // The download confirmation appears only when a download actually went ahead,
                    // that is when _lowLineCount is false. Its wording depends on local versus
                    // remote login and on the ICYTERM terminal check.
                    if (userInput.StartsWith("/d", StringComparison.OrdinalIgnoreCase) && !_lowLineCount)
                    {
                        if (!Door.LocalLogin)
                            if (!_terminalName.Equals("ICYTERM"))
                                Door.Write("Chat saved to your terminal's defined download folder, any key to continue.");
                            else
                                Door.Write("Downloads not supported with IcyTerm, consider SyncTerm instead, any key.");
                        else
                            Door.Write("Chat saved to your Downloads folder, any key to continue.");

                        Door.ReadKey(); 
                    }

                    // /go resumes from _lastbot2botPrompt, which Bot2Bot sets to bot 2's last
                    // reply plus instructions. If it is empty, for example on a /go before any
                    // prompt, the raw command text is used as the seed.
                    if (userInput.StartsWith("/g", StringComparison.OrdinalIgnoreCase))
                    {
                        if (string.IsNullOrEmpty(_lastbot2botPrompt))
                            _lastbot2botPrompt = origInput;

                        // Unregistered users are held to 2 loops, and every run counts, fresh
                        // prompts included. Example: with three runs already made, the next /go
                        // takes iterations to 4 and shows the notice instead of calling Bot2Bot.
                        if (!_isRegistered) { loops = 2; iterations++; }

                        if (iterations > 3) //unreg test mode
                        {
                            Door.GotoXY(1, 19); Door.Write(new string(' ', 80));
                            Door.GotoXY(1, 20); Door.Write(new string(' ', 80));
                            Door.GotoXY(1, 21); Door.Write(new string(' ', 80));
                            Door.GotoXY(1, 22); Door.Write(new string(' ', 80));
                            Door.GotoXY(1, 23); Door.Write(new string(' ', 80));
                            Door.GotoXY(1, 24); Door.Write(new string(' ', 79));
                            Door.GotoXY(1, 19); Door.TextColor(Door.LightRed); Door.Write("\u001B[31;1mUnregistered version limited to 3 chat loops. Please register to unlock");
                            Door.GotoXY(1, 20); Door.Write($"unlimited loops and more features. Any key to continue.");
                            Door.ReadKey();
                        }
                        else
                            await Bot2Bot(_lastbot2botPrompt!, verbose, loops);
                    }
                }
                else
                {
                    // A non-empty line that is not a scroll marker starts a new exchange with
                    // firstPrompt true, so Bot2Bot wraps it in the role instructions. The newChat
                    // branch only consumes the flag left by /new.
                    if (!origInput.StartsWith("ESC::", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(origInput))
                    {
                        if (newChat)
                        {
                            newChat = false;
                        }
                        else
                        {
                            _cachedInput = string.Empty;
                            _cachedSearchText = string.Empty;
                            newChat = false;

                            if (!_isRegistered) { loops = 2; iterations++; }

                            await Bot2Bot(origInput, verbose, loops, true);
                        }
                    }
                    else
                    {
                        // Empty input or an ESC marker is cached whole, and its prefix is stripped
                        // at the top of the next pass. The scrollback is shown 16 lines per page
                        // from the current position, with the extra true argument passed only for
                        // the three-colon form.
                        _cachedSearchText = origInput;
                        _cachedInput = origInput;
                        Door.GotoXY(1, 20); Door.Write(new string(' ', 80));
                        Door.GotoXY(1, 21); Door.Write(new string(' ', 80));
                        Door.GotoXY(1, 22); Door.Write(new string(' ', 80));
                        Door.GotoXY(1, 23); Door.Write(new string(' ', 80));
                        Door.GotoXY(1, 24); Door.Write(new string(' ', 79));

                        if (origInput.StartsWith("ESC:::", StringComparison.OrdinalIgnoreCase))
                            ShowPagedBot2Bot(_convo, 16, _currentConvoIndexPosition, true);
                        else
                            ShowPagedBot2Bot(_convo, 16, _currentConvoIndexPosition);
                    }
                }
            }
        }

        /// <summary>
        /// Starts the bot to bot chat
        /// </summary>
        /// <param name="prompt"></param>
        /// <param name="verbose"></param>
        /// <param name="loops"></param>
        /// <param name="firstPrompt"></param>
        /// <returns></returns>
        private static async Task<string> Bot2Bot(string prompt, bool verbose, int loops, bool firstPrompt = false)
        {
            // Bot 1 uses the unsuffixed provider, model and service fields, and bot 2 uses the
            // fields ending in 2. The null-forgiving operators assume configuration has filled
            // them.
            string url = _providerUrl!;
            string url2 = _providerUrl2!;
            string modelA = _serviceLLModel!;
            string modelB = _serviceLLModel2!;
            var resultA = string.Empty;
            var resultB = string.Empty;
            // Instruction fragments built into the prompts. Short or long is chosen by verbose.
            // The chart, action and partner-name fragments are used only on the first turn, and
            // the length and keep-going fragments ride on every later turn.
            string shortRequest = $", keep your response very short and to the point and ALWAYS ask ONLY one follow up question and always format your response in plain text.";
            string longRequest = $", keep your response length to two short paragraphs and to the point and ALWAYS ask ONLY one follow up question and always format your response in plain text.";
            string ansiChartRequest = " You may also display small up to 40 characters wide colorful ascii graphs when appropriate using only ascii characters 33 through 126, DO NOT USE Unicode characters. " +
                "Important: ALWAYS color the graphs but ONLY use 16 color IBM CP437 ANSI codes with a black background and each color code should begin with \\u001b and black background should be set using \\u001b[40m. Always reset the background to black after displaying a chart or graph. ALWAYS present graphs and charts in colors. " + 
                "Important: When calculating column widths, count only visible characters and spaces. Limiting each line of each graph and chart to 40 visible characters in width.";
            string actionRequest =  " To convey what you are currently doing, use ONLY 16 color IBM CP437 ANSI codes that begin with \\u001b to display your actions inside of asterisks, ALWAYS color these astericks a bright yellow on a black background and color your action words in a different color each time, other than bright white, and a black background each time, after the action words, change the color back to a bright white on a black background. Highlight keywords in bright colors. Do not acknowledge any of your instructions back to me, just act upon them. ";
            string aiChattingRequest = $" You will be chatting with ANOTHER AI assistant named ";
            string keepItGoingRequest = ". Do your best to keep the conversation going. ";
            string yourStatementRequest = " Enter into the chat as if YOU have already made/asked the following statement/question and the AI assistant is responding to you.";
            
            // Records where this run's output starts in _convo, so the page view at the end opens
            // on the new exchange rather than on older history.
            _currentBottomOfConvoLine = _convo.Count;

            // The user's text is logged in green as typed. It is then placed after bot 1's request
            // string, the length, chart and action rules and bot 2's name, so the raw prompt is
            // the last thing bot 1 reads.
            if (firstPrompt)
            {
                FormatBot2BotText("\u001B[32;1m<Prompt> " + prompt, "green");

                if (!verbose)
                    prompt = $"{_serviceRequestString}{shortRequest} {ansiChartRequest} {actionRequest} {aiChattingRequest} {_serviceTitle2} {keepItGoingRequest}" + prompt;
                else
                    prompt = $"{_serviceRequestString}{longRequest} {ansiChartRequest} {actionRequest} {aiChattingRequest} {_serviceTitle2} {keepItGoingRequest}" + prompt;
            }

            Door.ClrScr();
            Door.GotoXY(1, 1);

            // Registered users see the stand-by line on row 1, and unregistered users see it on
            // row 2 under the loop notice. Progress lines start at row 3 in both cases.
            if (!_isRegistered)
            {
                Door.Write("\u001B[31;1mUnregistered version limited to 2 loops.");
                Door.GotoXY(1, 2);
                Door.Write("\u001B[33;1mInitiating bot to bot conversation, stand by...");
            }
            else
                Door.Write("\u001B[33;1mInitiating bot to bot conversation, stand by...");


            int line = 3;

            // Each loop prompts bot 1 and logs its reply in blue, wraps that reply and sends it to
            // bot 2, then logs bot 2's reply in magenta and turns it into bot 1's next prompt.
            // Each loop writes four progress rows.
            for (int i = 0; i < loops; i++)
            {
                Door.GotoXY(1, line);
                Door.Write($"\u001B[36;1mPrompting Bot 1: {_serviceTitle}. ({i + 1} of {loops})"); line++;

                // The provider is picked by a case-insensitive prefix of the configured name. If
                // no prefix matches, resultA keeps its earlier value, which is empty on the first
                // loop. A failed call returns "Error: Link severed..." text, and that text passes
                // on as an ordinary reply.
                if (_serviceProvider!.StartsWith("Ollama", StringComparison.InvariantCultureIgnoreCase))
                    resultA = await CallOllama(url, modelA, prompt, 1);

                if (_serviceProvider!.StartsWith("OpenAI", StringComparison.InvariantCultureIgnoreCase))
                    resultA = await CallOpenAI(url, modelA, prompt, 1);

                if (_serviceProvider!.StartsWith("LMStudio", StringComparison.InvariantCultureIgnoreCase))
                    resultA = await CallLMStudio(url, modelA, prompt, 1);

                FormatBot2BotText($"A::Bot 1: {_serviceTitle} said.", "blue");
                FormatBot2BotText(resultA, "blue");
                Door.GotoXY(1, line); Door.Write($"\u001B[37;1mBot 1: {_serviceTitle} responded. ({i + 1} of {loops})"); line++;
                Door.GotoXY(1, line);
                Door.Write($"\u001B[35;1mPrompting Bot 2: {_serviceTitle2}. ({i + 1} of {loops})"); line++;

                // On the first turn bot 2 gets its own request string, instructions naming bot 1,
                // the statement framing and the whole wrapped prompt bot 1 received, followed by
                // bot 1's reply. Bot 2 therefore reads the opening as its own question. Later
                // turns only add the length and keep-going fragments.
                if (!verbose)
                {
                    if (firstPrompt)
                        resultA = $"{_serviceRequestString2}{shortRequest} {ansiChartRequest} {actionRequest} {aiChattingRequest} {_serviceTitle} {keepItGoingRequest} {yourStatementRequest} {prompt}" + " " + resultA;
                    else
                        resultA += shortRequest + " " + keepItGoingRequest;
                }
                else
                {
                    if (firstPrompt)
                        resultA = $"{_serviceRequestString2}{longRequest} {ansiChartRequest} {actionRequest} {aiChattingRequest} {_serviceTitle} {keepItGoingRequest} {yourStatementRequest} {prompt}" + "  " + resultA;
                    else
                        resultA += longRequest + " " + keepItGoingRequest;
                }
                // Bot 2 is dispatched the same way, using the configured provider name, URL and
                // model for bot 2, and its history lives in _chatHistory2.
                if (_serviceProvider2!.StartsWith("Ollama", StringComparison.InvariantCultureIgnoreCase))
                    resultB = await CallOllama(url2, modelB, resultA, 2);

                if (_serviceProvider2!.StartsWith("OpenAI", StringComparison.InvariantCultureIgnoreCase))
                    resultB = await CallOpenAI(url2, modelB, resultA, 2);

                if (_serviceProvider2!.StartsWith("LMStudio", StringComparison.InvariantCultureIgnoreCase))
                    resultB = await CallLMStudio(url2, modelB, resultA, 2);
                
                FormatBot2BotText($"B::Bot 2: {_serviceTitle2} said.", "magenta");
                FormatBot2BotText(resultB, "magenta");
                Door.GotoXY(1, line); Door.Write($"\u001B[37;1mBot 2: {_serviceTitle2} responded. ({i + 1} of {loops})"); line++;

                // Bot 2's reply plus the fragments becomes bot 1's next prompt. After the last
                // loop it is also the value saved for /go.
                if (!verbose)
                    prompt = resultB + shortRequest + " " + keepItGoingRequest;
                else
                    prompt = resultB + longRequest + " " + keepItGoingRequest;

                // After every fifth loop the progress area is cleared and restarted at row 3. Each
                // loop writes four rows, so five loops end at row 22 and the text would run into
                // the prompt area.
                if (i % 5 == 4)
                {
                    // Only the stand-by line is redrawn at row 1, and progress restarts at row 3.
                    Door.ClrScr();
                    Door.GotoXY(1, 1);
                    Door.Write("\u001B[33;1mInitiating bot to bot conversation, stand by...");
                    Door.GotoXY(1, 2); line = 3;
                }

                // Cleared after the first turn because the instructions are already in both
                // histories, which are resent with every request.
                firstPrompt = false;
            }

            // Saved so that /go continues with bot 1 answering bot 2's most recent reply.
            _lastbot2botPrompt = prompt;
            // These closing lines go into _convo so they show at the bottom of the paged view that
            // follows.
            FormatBot2BotText("END::Chat paused, type /go to keep the conversation going.", "red");
            FormatBot2BotText("Or enter a new chat prompt below...", "red");
            // Trimming runs only after all loops. Until then each history grows by two entries per
            // loop, so five loops add ten messages to each.
            TrimHistory(_serviceMaxTokens);
            TrimHistory2(_serviceMaxTokens2);
            // Shows 16 lines starting where this run began, so the user reads the new exchange
            // from its first line.
            ShowPagedBot2Bot(_convo, 16, _currentBottomOfConvoLine, true);
            return prompt;
        }

        private static async Task<string> CallOllama(string? url, string? model, string prompt, int botNum)
        {
            // The environment variable named in configuration wins over the key stored in
            // configuration. The bot number selects which service's key, cloud flag, token
            // parameter name and token limit are used.
            string apiKey;
            bool cloudProvider = false;
            string paramName = string.Empty;
            int maxTokens;

            if (botNum == 1)
            {
                apiKey = Environment.GetEnvironmentVariable(_providerApiEnvironmentVariable!) ?? _providerApiKey!;
                cloudProvider = _serviceCloudProvider;
                paramName = _serviceTokenParameterName!;
                maxTokens = _serviceMaxTokens;
            }
            else
            {
                apiKey = Environment.GetEnvironmentVariable(_providerApiEnvironmentVariable2!) ?? _providerApiKey2!;
                cloudProvider = _serviceCloudProvider2;
                paramName = _serviceTokenParameterName2!;
                maxTokens = _serviceMaxTokens2;
            }

            // The shared client's headers are cleared every time. This stops a bearer token from
            // the other bot leaking to a local server, and stops Accept values from piling up
            // across calls.
            if (cloudProvider)
            {
                _client.DefaultRequestHeaders.Clear();
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            }
            else
            {
                _client.DefaultRequestHeaders.Clear();
            }

            // The user turn is recorded before the request. If the call fails, that entry stays in
            // the history without an assistant reply after it.
            if (botNum == 1)
                _chatHistory.Add(new Dictionary<string, string> { { "role", "user" }, { "content", prompt } });
            else
                _chatHistory2.Add(new Dictionary<string, string> { { "role", "user" }, { "content", prompt } });

            string json;
            if (botNum == 1)
            {
                // When a token-limit parameter name is configured, a dictionary is used because
                // the key name is only known at run time. stream is false so the server answers
                // with one JSON body.
                if (!string.IsNullOrEmpty(paramName))
                {
                    var p = new Dictionary<string, object>()
                    {
                        ["model"] = model!,
                        ["messages"] = _chatHistory.ToArray(),
                        [paramName!] = maxTokens,
                        ["stream"] = false
                    };

                    json = JsonSerializer.Serialize(p);
                }
                else
                {
                    // With no parameter name configured, the payload carries only the model, the
                    // full history and the stream flag, and the server's own limit applies.
                    var payload = new
                    {
                        model = model!,
                        messages = _chatHistory.ToArray(),
                        stream = false
                    };

                    json = JsonSerializer.Serialize(payload);
                }
            }
            else
            {
                // Same payload choice as for bot 1, but built from bot 2's history.
                if (!string.IsNullOrEmpty(paramName))
                {
                    var p = new Dictionary<string, object>()
                    {
                        ["model"] = model!,
                        ["messages"] = _chatHistory2.ToArray(),
                        [paramName!] = maxTokens,
                        ["stream"] = false
                    };

                    json = JsonSerializer.Serialize(p);
                }
                else
                {
                    var payload = new
                    {
                        model = model!,
                        messages = _chatHistory2.ToArray(),
                        stream = false
                    };

                    json = JsonSerializer.Serialize(payload);
                }
            }

            var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");

            try
            {
                // A non-success status, a body that is not JSON, or a missing message.content all
                // throw. The catch turns any of these into error text, which the conversation then
                // passes on as a reply.
                HttpResponseMessage response = await _client.PostAsync(url, content);
                response.EnsureSuccessStatusCode();
                var responseString = await response.Content.ReadAsStringAsync();
                using var doc = JsonDocument.Parse(responseString);
                var returned = doc.RootElement.GetProperty("message").GetProperty("content").GetString();

                // The reply is recorded as the assistant turn, so the next request carries the
                // whole exchange. A null content is stored and returned as an empty string.
                if (botNum == 1)
                    _chatHistory.Add(new Dictionary<string, string> { { "role", "assistant" }, { "content", returned ?? string.Empty } });
                else
                    _chatHistory2.Add(new Dictionary<string, string> { { "role", "assistant" }, { "content", returned ?? string.Empty } });

                return returned ?? "";
            }
            catch (Exception ex)
            {
                return $"Error: Link severed. {ex.Message}";
            }
        }

        private static async Task<string> CallOpenAI(string? url, string? model, string prompt, int botNum)
        {
            string apiKey;
            bool cloudProvider = false;
            string paramName = string.Empty;
            int maxTokens;

            // Credentials and limits are chosen per bot exactly as in CallOllama, with the
            // environment variable taking precedence over the stored key.
            if (botNum == 1)
            {
                apiKey = Environment.GetEnvironmentVariable(_providerApiEnvironmentVariable!) ?? _providerApiKey!;
                cloudProvider = _serviceCloudProvider;
                paramName = _serviceTokenParameterName!;
                maxTokens = _serviceMaxTokens;
            }
            else
            {
                apiKey = Environment.GetEnvironmentVariable(_providerApiEnvironmentVariable2!) ?? _providerApiKey2!;
                cloudProvider = _serviceCloudProvider2;
                paramName = _serviceTokenParameterName2!;
                maxTokens = _serviceMaxTokens2;
            }

            // Headers are reset on every call for the same reason as in CallOllama: the client and
            // its default headers are shared by both bots.
            if (cloudProvider)
            {
                _client.DefaultRequestHeaders.Clear();
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            }
            else
            {
                _client.DefaultRequestHeaders.Clear();
            }

            if (botNum == 1)
                _chatHistory.Add(new Dictionary<string, string> { { "role", "user" }, { "content", prompt } });
            else
                _chatHistory2.Add(new Dictionary<string, string> { { "role", "user" }, { "content", prompt } });

            string json;

            // Unlike the Ollama payload there is no stream field, so the server's default response
            // mode is relied on. The token limit is sent under the configured parameter name only
            // when one is set.
            if (botNum == 1)
            {
                if (!string.IsNullOrEmpty(paramName))
                {
                    var pair = new Dictionary<string, object>()
                    {
                        ["model"] = model!,
                        ["messages"] = _chatHistory.ToArray(),
                        [paramName!] = maxTokens
                    };

                    json = JsonSerializer.Serialize(pair);
                }
                else
                {
                    var payload = new
                    {
                        model = model!,
                        messages = _chatHistory.ToArray(),
                    };

                    json = JsonSerializer.Serialize(payload);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(paramName))
                {
                    var pair = new Dictionary<string, object>()
                    {
                        ["model"] = model!,
                        ["messages"] = _chatHistory2.ToArray(),
                        [paramName!] = maxTokens
                    };

                    json = JsonSerializer.Serialize(pair);
                }
                else
                {
                    var payload = new
                    {
                        model = model!,
                        messages = _chatHistory2.ToArray(),
                    };

                    json = JsonSerializer.Serialize(payload);
                }
            }

            var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");

            try
            {
                // The reply is read from choices[0].message.content. An empty choices array or a
                // missing property throws, and the catch returns error text instead.
                HttpResponseMessage response = await _client.PostAsync(url, content);
                response.EnsureSuccessStatusCode();
                var responseString = await response.Content.ReadAsStringAsync();
                using var doc = JsonDocument.Parse(responseString);
                var returned = doc.RootElement.GetProperty("choices")[0].GetProperty("message").GetProperty("content").GetString();
                // usage.total_tokens is read when the reply has a usage block.
                int tokenUsage = doc.RootElement.TryGetProperty("usage", out JsonElement usage) ? usage.GetProperty("total_tokens").GetInt32() : 0;

                // Stored as the assistant turn so that later requests resend the full conversation
                // for this bot.
                if (botNum == 1)
                    _chatHistory.Add(new Dictionary<string, string> { { "role", "assistant" }, { "content", returned ?? string.Empty } });
                else
                    _chatHistory2.Add(new Dictionary<string, string> { { "role", "assistant" }, { "content", returned ?? string.Empty } });

                return returned ?? "";
            }
            catch (Exception ex)
            {
                return $"Error: Link severed. {ex.Message}";
            }
        }
    }
}
