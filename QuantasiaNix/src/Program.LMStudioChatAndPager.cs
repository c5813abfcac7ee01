/*
 * Sends a chat prompt to a model server, adds the reply to the scrollback lists and shows it in a
 * paged terminal view. It also holds the placeholder expander, a boxed text writer and the
 * registration check. ChatLMStudioInput expands tokens with ReplaceTokens and adds formatting
 * instructions on the first turn only. It posts the JSON with a "thinking" animation running in a
 * background task, then keeps the returned response id so the next turn chains from it. FormatText
 * trims and appends to the shared _convo and _chatSession lists, and ShowPaged then shows 16 lines
 * from where the new reply begins. The static fields _responseIdLmStudio, _convo, _chatSession,
 * _currentBottomOfConvoLine and the _imThinking/_keepRunning pair are shared across these methods.
 */
using CysaLio;
using System.Globalization;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace QuantasiaNix
{

    internal partial class Program
    {
        /// <summary>
        /// promptText is what is sent to the model, while origInput is what goes into scrollback
        /// after "&lt;You&gt; ". Every exception from the request, the status check or the JSON
        /// reading is caught here and shown on screen, so callers never see a throw.
        /// </summary>
        async static Task ChatLMStudioInput(string promptText, string origInput)
        {
            string requestToken = string.Empty;
            string coreInstructions = string.Empty;
            string cannedGraphicsInstructions = string.Empty;
            string overflowSafety = string.Empty;

            #region Core Instructions

            // The instruction text is built only when no previous response id is held, which is
            // the first turn of a conversation. Later turns send previous_response_id instead, and
            // these three strings stay empty.
            if (string.IsNullOrEmpty(_responseIdLmStudio))
            {
                coreInstructions = " Display keywords using 16 color IBM CP437 ANSI codes with a black background only and each color code should begin with \\u001b. Your response MUST always be formatted with a black ANSI code background except when displaying charts or graphs and ALWAYS send the ANSI reset code after displaying keywords. ";

                cannedGraphicsInstructions = " You may also display small colorful ascii graphs when appropriate using only ascii characters 33 through 126, DO NOT USE Unicode characters, Important: ALWAYS color the graphs but ONLY use 16 color IBM CP437 ANSI codes with a black background and each color code should begin with \\u001b. Always reset the background to black after displaying a chart or graph. ALWAYS present graphs and charts in colors. Important: When calculating column widths, count only visible characters and spaces. Limiting each line of each graph and chart to 80 visible characters in width. ";

                overflowSafety = " Always display your follow up questions with a black background using \\u001b[40m and using ONLY 16 color IBM CP437 ANSI codes and each color code should begin with \\u001b. The follow up questions will be in a bright yellow on a black background with brightly colored keywords on a black background. Do not acknowledge any of your instructions back to me, just act upon them. ";
            }
            #endregion

            // Tokens are expanded before the instructions are appended, so the instruction text
            // itself never passes through ReplaceTokens.
            promptText = ReplaceTokens(promptText);

            // On later turns the three instruction strings are empty, so in plain-text mode only
            // _servicePlainTextPrompt is appended.
            if (_serviceAlwaysPlainText)
            { 
                promptText += coreInstructions + cannedGraphicsInstructions + $" {_servicePlainTextPrompt}"+overflowSafety;
            }
            else
                promptText += coreInstructions + cannedGraphicsInstructions + overflowSafety;

            #region Thinking animation
            // Both flags are set before the loop starts. Every exit path below clears _keepRunning
            // and awaits backgroundTask before writing, so the animation loop has ended before
            // other output reaches the screen.
            _imThinking = true;
            _keepRunning = true;
            var backgroundTask = Task.Run(async () =>
            {
                while (_keepRunning)
                    await ImThinking();
            });
            #endregion

            try
            {
                // The environment variable named by _providerApiEnvironmentVariable wins, and the
                // configured _providerApiKey is used only when that variable is not set.
                requestToken = Environment.GetEnvironmentVariable(_providerApiEnvironmentVariable) ?? _providerApiKey;

                // A cloud provider with a blank key stops here with a message. A local provider
                // with a blank key goes on and sends no Authorization header.
                if (_serviceCloudProvider && string.IsNullOrWhiteSpace(requestToken))
                {
                    _imThinking = false;
                    _keepRunning = false;
                    await backgroundTask;
                    Door.TextColor(Door.LightRed);
                    Door.WriteLn("*_API_KEY environment variable not set.");
                    return;
                }

                if (!string.IsNullOrEmpty(requestToken))
                {
                    // _client is shared and keeps its default headers between calls, so they are
                    // cleared first. Without the clear, each call would add another Accept entry.
                    _client.DefaultRequestHeaders.Clear();
                    _client.DefaultRequestHeaders.Authorization =
                        new AuthenticationHeaderValue("Bearer", requestToken);
                    _client.DefaultRequestHeaders.Accept.Add(
                        new MediaTypeWithQualityHeaderValue("application/json"));
                }
                else
                {
                    _client.DefaultRequestHeaders.Clear();
                }

                string json;
                // The first turn has no previous_response_id field at all, and later turns name
                // the id saved from the last good reply.
                if (string.IsNullOrEmpty(_responseIdLmStudio))
                    json = JsonSerializer.Serialize(new { model = _serviceLLModel, input = promptText });
                else
                    json = JsonSerializer.Serialize(new { model = _serviceLLModel, input = promptText, previous_response_id = _responseIdLmStudio });

                var content = new StringContent(json, Encoding.UTF8, "application/json");

                var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                var response = await _client.PostAsync(_providerUrl, content);
                // A non-success status throws HttpRequestException here, and its message is what
                // the catch block prints on row 22.
                response.EnsureSuccessStatusCode();
                string jsonString = await response.Content.ReadAsStringAsync();
                using (JsonDocument doc = JsonDocument.Parse(jsonString))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        _imThinking = false;
                        _keepRunning = false;
                        await backgroundTask;

                        JsonElement root = doc.RootElement;

                        // GetProperty throws when a property is absent, so a reply missing any of
                        // these fields goes to the error path, and _responseIdLmStudio keeps its
                        // old value.
                        var modelInstanceId = root.GetProperty("model_instance_id").GetString();
                        var responseId = root.GetProperty("response_id").GetString();

                        // Access the output array and its first element
                        JsonElement outputArray = root.GetProperty("output");
                        // The message item is read, after any reasoning item. An output with no
                        // message item throws and ends in the error path.
                        JsonElement firstOutput = outputArray.EnumerateArray().First(o => o.GetProperty("type").GetString() == "message");

                        var outputType = firstOutput.GetProperty("type").GetString();
                        // GetString throws if content is not a JSON string or null, which also
                        // ends in the catch block.
                        var outputContent = firstOutput.GetProperty("content").GetString();

                        // Access the stats object
                        JsonElement statsElement = root.GetProperty("stats");
                        // Each stats field must be present and numeric, or GetProperty or GetInt32
                        // throws into the error path before the reply is stored.
                        var inputTokens = statsElement.GetProperty("input_tokens").GetInt32();
                        var totalOutputTokens = statsElement.GetProperty("total_output_tokens").GetInt32();
                        var reasoningOutputTokens = statsElement.GetProperty("reasoning_output_tokens").GetInt32();
                        var tokensPerSecond = statsElement.GetProperty("tokens_per_second").GetDouble();
                        var timeToFirstToken = statsElement.GetProperty("time_to_first_token_seconds").GetDouble();

                        // The id is saved only after the whole reply has parsed, so a failed turn
                        // leaves the earlier id in place for the next call to chain from.
                        _responseIdLmStudio = responseId;

                        // The count is taken before FormatText appends, so it marks the first line
                        // of the new exchange. For example, with 120 lines and a limit of 100,
                        // FormatText drops 20 and lowers this value to 100, where the new lines
                        // then begin.
                        _currentBottomOfConvoLine = _convo.Count;

                        FormatText(outputContent, origInput);

                        // ScrollToLine clamps the start, so a short reply still fills the page
                        // with earlier lines. For example, with 105 lines and a start of 100, the
                        // page begins at 89.
                        ShowPaged(_convo, 16, _currentBottomOfConvoLine);
                    }
                }
            }
            catch (Exception ex)
            {
                // The animation is stopped and awaited first, so the error text is not overwritten
                // by the thinking loop.
                _imThinking = false;
                _keepRunning = false;
                await backgroundTask;
                ShowPopUpError();
                Door.GotoXY(1, 22);
                Door.ClrEol();
                Door.GotoXY(1, 23);
                Door.ClrEol();
                Door.GotoXY(1, 22);
                // The exception message goes on row 22, after rows 22 and 23 have been blanked,
                // and the prompt goes on row 24. Nothing returns until a key is read.
                Door.Write($"{ex.Message??""}");

                Door.GotoXY(1, 24);
                Door.ClrEolOn24();
                Door.GotoXY(1, 24);
                Door.TextColor(Door.LightCyan);
                Door.Write("Any key to continue");
                Door.ReadKey();
            }
        }

        /// <summary>
        /// index is the first line shown. refresh set to false skips the clear and the line drawing
        /// on the first pass only, so just the key bar is redrawn over what is already on screen.
        /// Later passes always redraw. The loop ends on character codes 27, 10 or 32 (escape, line
        /// feed, space).
        /// </summary>
        static void ShowPaged(List<string> lines, int pageHeight, int index, bool refresh = true)
        {
            int i = 0;
            string downIndicator;
            string filledBlock;
            string downSymbol;
            string upSymbol;
            string upIndicator;
            bool forwardable = true;
            bool backwardable = true;
            string? aline;

            #region Handle Unicode versus CP437
            // A local login gets plain ASCII letters for the block and arrows, and a remote caller
            // gets the Unicode symbols.
            if (_isWindows)
            {
                if (Door.LocalLogin)
                    filledBlock = "x";
                else
                    filledBlock = "■";

                filledBlock = "■";

                if (Door.LocalLogin)
                    downSymbol = "v";
                else
                    downSymbol = "↓";

                if (Door.LocalLogin)
                    upSymbol = "^";
                else
                    upSymbol = "↑";
            }
            else
            {
                if (Door.LocalLogin)
                    filledBlock = "x";
                else
                    filledBlock = "■";

                if (Door.LocalLogin)
                    downSymbol = "v";
                else
                    downSymbol = "↓";

                if (Door.LocalLogin)
                    upSymbol = "^";
                else
                    upSymbol = "↑";
            }
            #endregion

            // Both indicators start as a red block, meaning no scroll in that direction. They turn
            // into green arrows once the redraw finds lines above or below.
            downIndicator = $"\x1B[1;31m{filledBlock}";
            upIndicator = $"\x1B[1;31m{filledBlock}";

            // This marker is how user lines are recognised in _convo when they are drawn below.
            if (string.IsNullOrWhiteSpace(_servicePrependToFollowUp))
                _servicePrependToFollowUp = "#UP#";

            // The last char pressed
            char? ch = '\0';

            do
            {
                // i is 0 only when a redraw is due. Each key sets it back to 0 only when the view
                // actually moves, so ignored or blocked keys don't redraw the page.
                if (i==0)
                {
                    Door.TextBackground(Door.Black);
                    Door.TextColor(Door.LightGray); // Ensure text starts with white text on black background
                    // Clear screen when page changes
                    if (refresh)
                    {
                        Door.ClrScr();
                        // index may have been pushed past either end by the key handling below, so
                        // it is clamped here. For example, with 30 lines, a page of 16 and index
                        // 25, it becomes 14.
                        index = ScrollToLine(index, lines.Count, pageHeight);
                        // Paging linear forward
                        int j = 0;
                        // j counts the lines that fit on this page, and a line left at index + j
                        // means more lines lie below. With 30 lines and index 14, j is 16 and 30 <
                        // 30 fails, so forward scrolling is off.
                        while (j < pageHeight && (index + j) < lines.Count)
                            j++;
                        if ((index + j) < lines.Count)
                        {
                            downIndicator = $"\x1B[1;32m{downSymbol}";
                            forwardable = true;
                        }
                        else
                        {
                            downIndicator = $"\x1B[1;31m{filledBlock}";
                            forwardable = false;
                        }

                        // Paging linear backward
                        if (index == 0)
                        {
                            upIndicator = $"\x1B[1;31m{filledBlock}";
                            backwardable = false;
                        }
                        else
                        {
                            upIndicator = $"\x1B[1;32m{upSymbol}";
                            backwardable = true;
                        }

                        for (int lineHolder = 0; (lineHolder < pageHeight) && ((index + lineHolder) < lines.Count); lineHolder++)
                        {
                            aline = lines[index + lineHolder];

                            // Lines that start with the follow-up marker show a yellow "<Me> "
                            // instead. Replace changes every copy of the marker in the line, not
                            // only the leading one.
                            if (aline.StartsWith(_servicePrependToFollowUp))
                                aline = aline.Replace(_servicePrependToFollowUp, "\u001B[1;33m<Me> \u001B[0m");

                            Door.GotoXY(1, lineHolder + 1);
                            Door.Write($"{aline}");
                            // The top-of-page index is recorded only when at least one line is
                            // drawn.
                            _currentConvoIndexPosition = index;
                        }
                    }

                    // After the first pass every redraw clears the screen and draws the lines
                    // again.
                    refresh = true;

                    Door.TextBackground(Door.Black);
                    Door.GotoXY(1, 24);
                    Door.Write(new string(' ', 79));
                    Door.GotoXY(1, 24);
                    Door.Write("\x1B[35m* = \x1B[37mAction phrases\x1B[0m");
                    Door.GotoXY(1, 19);
                    Door.ClrEol();
                    Door.GotoXY(1, 19);
                    // Row 19 holds the key bar with both indicators, and row 24 holds the
                    // action-phrase legend.
                    Door.Write($"\x1B[0m\x1B[37mKeys {downIndicator}\x1B[0m\x1B[37m [\x1B[33;1m2\x1B[0m\x1B[37m-Dn/\x1B[33;1m3\x1B[0m\x1B[37m-PgDn\x1B[0m\x1B[37m] [\x1B[33;1m8\x1B[0m\x1B[37m-Up/\x1B[33;1m9\x1B[0m\x1B[37m-PgUp\x1B[0m\x1B[37m] {upIndicator} \x1B[0m\x1B[37mwill scroll screen, hit \x1B[33;1mENTER\x1B[0m\x1B[37m to \x1B[37;1mchat\x1B[0m\x1B[37m.\x1B[0m");
                }

                i = 1;
                ch = Door.ReadKey();

                if (ch.HasValue)
                {
                    // ToUpper leaves digits and arrow symbols as they are, so the cases below
                    // match either case of a letter key.
                    ch = char.ToUpper(ch.Value);

                    switch (ch)
                    {
                        case '2':
                        case '↓':
                            if (!(forwardable))
                                break;
                            // One-line steps can move index out of range. The next redraw clamps
                            // it with ScrollToLine.
                            index++;
                            i = 0;
                            break;
                        case '8':
                        case '↑':
                            if (!(backwardable))
                                break;
                            index--;
                            i = 0;
                            break;
                        case '3':
                        case '→':
                        case '⇟':
                            if (!(forwardable))
                                break;
                            // A page forward can overshoot the end, and ScrollToLine then pulls
                            // the page back so the last pageHeight lines are shown.
                            index = index + pageHeight;
                            i = 0;
                            break;
                        case '9':
                        case '←':
                        case '⇞':
                            if (backwardable)
                            {
                                // A page back can go negative, and ScrollToLine then raises it to
                                // 0 on the redraw.
                                index = index - pageHeight;
                                i = 0;
                            }
                            break;
                    }
                }
            } while (!(ch == 27 | ch == 10 | ch == 32));

            // Leftover keys are cleared after the loop, and row 19 is blanked so the key bar
            // doesn't stay on screen.
            Door.ClearBuffers();
            Door.GotoXY(1, 19);
            Door.ClrEol();
        }

        /// <summary>
        /// Clamps targetLine into the range from 0 to Math.Max(0, totalLines - pageHeight). For
        /// example, with 10 lines and a page of 16, the upper bound is 0, so any target gives 0.
        /// </summary>
        private static int ScrollToLine(int targetLine, int totalLines, int pageHeight)
        {
            if (targetLine < 0) targetLine = 0;
            if (targetLine > totalLines - pageHeight)
                targetLine = Math.Max(0, totalLines - pageHeight);
            return targetLine;
        }

        /// <summary>
        /// Trims both scrollback lists to their limits, then appends a separator-framed
        /// "&lt;You&gt;" prompt and the wrapped reply. _convo keeps colour codes, and _chatSession
        /// gets the prompt without them.
        /// </summary>
        static void FormatText(string text, string prompt)
        {
            // Clears the convo text after scrollback max
            int defaultLimit = 100;

            // The convo limit is the larger of 100 and ScrollbackBufferLines.
            if (_config.ScrollbackBufferLines>defaultLimit)
                defaultLimit = _config.ScrollbackBufferLines;

            int convoOverage = 0;
            int Max = defaultLimit; // or whatever hard limit you want
            // Trimming happens before this call appends anything, so either list can exceed its
            // limit by this call's new lines until the next call.
            if (_convo.Count > Max)
            {
                convoOverage = _convo.Count - Max;
                if (_convo.Count >= convoOverage)
                {
                    _convo.RemoveRange(0, convoOverage);
                    // The oldest lines are removed from the front, so the new-exchange marker
                    // moves down by the same amount and stops at 0.
                    _currentBottomOfConvoLine = _currentBottomOfConvoLine-convoOverage;
                    if (_currentBottomOfConvoLine < 0) _currentBottomOfConvoLine = 0;
                }
            }

            // Clears the chatsession text after scrollback max
            int chatOverage = 0;
            // The chat-session limit is the larger of 1000 and ScrollbackBufferLines.
            int MaxSession=1000;
            if (_config.ScrollbackBufferLines > MaxSession)
                MaxSession = _config.ScrollbackBufferLines;
            if (_chatSession.Count > MaxSession)
            {
                chatOverage = _chatSession.Count - MaxSession;
                if (_chatSession.Count >= chatOverage)
                {
                    _chatSession.RemoveRange(0, chatOverage);
                }
            }

            if (string.IsNullOrWhiteSpace(_serviceReplaceCr))
                _serviceReplaceCr = "^";

            if (string.IsNullOrWhiteSpace(_servicePrependToFollowUp))
                _servicePrependToFollowUp = "^#UP#^";

            if (!(string.IsNullOrWhiteSpace(text)))
            {
                int wordwrap = 80;

                text = text.Replace(@"\u001b", '\u001B'.ToString(), StringComparison.InvariantCultureIgnoreCase);
                text = text.Replace(@"\033", $"{'\u001B'}");
                text = text.Replace(@"\x1B", '\u001B'.ToString(), StringComparison.InvariantCultureIgnoreCase);
                text = text.Replace($@"\n", $"^");

                // Each exchange is joined to the running plain transcript with LF then CR, and the
                // whole transcript is stripped of ANSI codes again on every call.
                _unformattedChatSession = _unformattedChatSession + '\n' + '\r' + prompt + '\n' + '\r' + text;
                _unformattedChatSession = AnsiStripper.StripAnsi(_unformattedChatSession);

                // The separators and the "<You>" prompt are added only when the list already has
                // lines. For an empty list the first exchange holds only reply lines.
                if (_convo.Count > 0)
                {
                     _convo.Add('\u001B'.ToString() + "[37;1m" + "---+---");
                    prompt = '\u001B'.ToString() + "[32;1m" + "<You> " + prompt;
                    foreach (string wordWrap in prompt.WordWrap(wordwrap))
                    {
                        _convo.Add(wordWrap);
                    }
                     _convo.Add('\u001B'.ToString() + "[37;1m" + "---+---" + '\u001B'.ToString() + "[0m");
                }

                if (_chatSession.Count > 0)
                {
                    _chatSession.Add("---+---");
                    // prompt already carries "<You> " from the _convo step above; its colour is
                    // left out here.
                    foreach (string wordWrap in AnsiStripper.StripAnsi(prompt).WordWrap(wordwrap))
                    {
                        _chatSession.Add(wordWrap);
                    }
                    _chatSession.Add("---+---");
                }

                // Carriage returns are dropped and newlines become _serviceReplaceCr on both
                // platforms, so the split below cuts the text into source lines.
                if (_isWindows)
                {
                    text = text.Replace('\r'.ToString(), "");
                    text = text.Replace('\n'.ToString(), _serviceReplaceCr);

                    // Each character is mapped with ConvertToCP437, and all its copies are
                    // replaced in text. foreach walks the string as it was when the loop began,
                    // because reassigning text doesn't change what it enumerates.
                    foreach (char str in text)
                    {
                        text = text.Replace(str, str.ConvertToCP437());
                    }
                }
                else
                {
                    text = text.Replace('\r'.ToString(), "");
                    text = text.Replace('\n'.ToString(), _serviceReplaceCr);
                }

                // Each source line is wrapped at 80 by AnsiWordWrapper, and the same wrapped lines
                // go to both lists, so the reply keeps its colour codes in _chatSession as well.
                foreach (string line in text.Split(_serviceReplaceCr))
                {
                    string[] wrapped = AnsiWordWrapper.Wrap(line, wordwrap);

                    _convo.AddRange(wrapped);
                    _chatSession.AddRange(wrapped);
                }
            }
        }

        /// <summary>
        /// Collapses a leading or trailing run of spaces to one space when the run is longer than
        /// threshold. For example, with threshold 2, "     hi " becomes " hi ". A string of only
        /// spaces is counted once, as leading.
        /// </summary>
        public static string NormalizeEdgeSpaces(string input, int threshold)
        {
            // Null and empty input is returned unchanged.
            if (string.IsNullOrEmpty(input))
                return input;

            // Count leading spaces
            int leading = 0;
            while (leading < input.Length && input[leading] == ' ')
                leading++;

            // Count trailing spaces
            int trailing = 0;
            int end= input.Length - 1;
            // The trailing count stops at the leading run, so an all-space string is counted only
            // as leading. For example, four spaces with threshold 2 give leading 4 and trailing 0,
            // and the result is one space.
            while (end>=leading && input[end]==' ')
            {
                trailing++;
                end--;
            }

            // Trim once
            string trimmed = input.Trim();

            // Normalize leading spaces
            string leadingSpaces =
                leading > threshold
                    ? " "                          // collapse to one space
                    : new string(' ', leading);    // preserve as-is

            // Normalize trailing spaces
            string trailingSpaces =
                trailing > threshold
                    ? " "                          // collapse to one space
                    : new string(' ', trailing);   // preserve as-is

            // Trim also removes tabs and line breaks, which are not counted above. For example,
            // with threshold 2, "  hi   " keeps its two leading spaces and collapses its three
            // trailing spaces, giving "  hi ".
            return leadingSpaces + trimmed + trailingSpaces;
        }

        /// <summary>
        /// Writes text in a box that starts at startX,startY and stops to prompt once row 23 is
        /// reached. When displayBlankLines is false, blank lines take no row.
        /// </summary>
        private static void DisplayText(string text, int startX, int startY, int maxWidth, int maxHeight, bool displayBlankLines, bool showMore, int textColor, int textBack)
        {
            // Only the foreground is set here. The background is set again before each row is
            // written.
            Door.TextColor(textColor);

            // Placeholders are expanded first, so a {cr} in the text becomes _serviceReplaceCr and
            // splits lines below.
            text = ReplaceTokens(text);

            if (string.IsNullOrWhiteSpace(_serviceReplaceCr))
                _serviceReplaceCr = "^";

            if (string.IsNullOrWhiteSpace(_servicePrependToFollowUp))
                _servicePrependToFollowUp = "#UP#";

            if (!(string.IsNullOrWhiteSpace(text)))
            {
                int wordwrap = maxWidth;
                int newX = startX;
                int newY = startY;

                // Literal escape spellings become the real escape character, as in FormatText.
                text = text.Replace(@"\u001b", '\u001B'.ToString(), StringComparison.InvariantCultureIgnoreCase);
                text = text.Replace(@"\033", $"{'\u001B'}");
                text = text.Replace(@"\x1B", '\u001B'.ToString(), StringComparison.InvariantCultureIgnoreCase);
               
                if (_isWindows)
                {
                    text = text.Replace('\r'.ToString(), "");
                    text = text.Replace('\n'.ToString(), _serviceReplaceCr);

                    foreach (char str in text)
                    {
                        text = text.Replace(str, str.ConvertToCP437());
                    }
                }
                else
                {
                    text = text.Replace('\r'.ToString(), "");
                    text = text.Replace('\n'.ToString(), _serviceReplaceCr);
                }

                // Colour symbol tokens are turned into codes after the CP437 mapping, so the
                // mapping doesn't touch the codes they produce.
                text = text.ReplaceColorSymbolsTokens();

                foreach (string line in text.Split(_serviceReplaceCr))
                {
                    // Blank source lines move down one row only when displayBlankLines is true.
                    // Otherwise they take no row.
                    if (string.IsNullOrWhiteSpace(line))
                    {
                        if (displayBlankLines)
                        {
                            newX = startX;
                            newY++;
                        }
                    }
                    else
                    { 
                        string[] wrapped = line
                         .WordWrap(wordwrap);

                        foreach (string txt in wrapped)
                        {
                            if (string.IsNullOrWhiteSpace(txt))
                            {
                                if (displayBlankLines)
                                {
                                    newX = startX;
                                    newY++;
                                }
                            }
                            else
                            {
                                // Each row starts at startX and the next row, so newX never
                                // changes from startX.
                                Door.GotoXY(newX, newY);
                                Door.TextBackground(textBack);
                                Door.Write($"{txt}");
                                newX = startX;
                                newY++;
                            }
                        }

                        if (line.Length > wordwrap)
                        {
                            newX = startX;
                        }

                        // The page check runs only after all wrapped rows of a source line are
                        // written. A long line can write rows past 22 before the prompt shows.
                        if (newY >= 23)
                        {
                            Door.GotoXY(1, 24);
                            Door.TextColor(Door.LightMagenta);
                            Door.Write(new string(' ', 79));
                            Door.GotoXY(1, 24);
                            Door.Write("\x1B[45m" + '\u001B'.ToString() + "[33;1m Hit any key for more, or (\x1B[37;1mQ\x1B[33;1m)uit... ");
                            Door.TextBackground(Door.Black);
                            Door.TextColor(Door.LightGray); // Force white text color after showing prompt
                            char? c = Door.ReadKey();

                            Door.GotoXY(1, 24);
                            Door.TextColor(Door.LightMagenta);
                            Door.Write(new string(' ', 79));
                            // 81 and 113 are 'Q' and 'q'. Any other key clears the box and starts
                            // again at the top of the box.
                            if (!(c.HasValue && new[] { 81, 113 }.Contains(c.Value)))
                                for (int clearScreen = startY; clearScreen <= 23; clearScreen++)
                                {
                                    Door.GotoXY(1, clearScreen);
                                    Door.Write(new string(' ', 80));
                                }
                            else
                                return;

                            // After the box is cleared, writing starts again at the box's top-left
                            // corner.
                            newY = startY;
                            newX = startX;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expands the {…} placeholders using the current culture and the caller's drop file. Every
        /// replacement except {cr} ignores case, and {cr} becomes _serviceReplaceCr.
        /// </summary>
        public static string ReplaceTokens(string promptText)
        {
            // The month name and the date and time formats follow the current culture.
            DateTimeFormatInfo dayOne = CultureInfo.CurrentCulture.DateTimeFormat;
            string month;
            string day;
            string year;
            string date;
            string time;
            string shortDateTime;
            string utc;
            string responsetype;

            // Get current month name
            month = dayOne.GetMonthName(DateTime.Now.Month);

            day = DateTime.Now.Day.ToString();

            year = DateTime.Now.Year.ToString();

            date = DateTime.Now.ToShortDateString();

            time = DateTime.Now.ToShortTimeString();

            shortDateTime = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();

            // The UTC time is formatted with the current culture's default DateTime format.
            utc = DateTime.Now.ToUniversalTime().ToString();

            // Empty values get the same defaults used in DisplayText, so the tokens below never
            // expand to an empty string.
            if (string.IsNullOrEmpty(_serviceReplaceCr))
                _serviceReplaceCr = "^";

            if (string.IsNullOrEmpty(_servicePrependToFollowUp))
                _servicePrependToFollowUp = "#UP#";

            responsetype = "condensed";

            if (_serviceVerboseResponse)
                responsetype = "detailed";

            // Replacements run in this order, so a value inserted by one step that contains a
            // later token is expanded by that later step.
            return promptText.Replace("{responsetype}", responsetype, StringComparison.InvariantCultureIgnoreCase)
               .Replace("{replace_cr}", _serviceReplaceCr, StringComparison.InvariantCultureIgnoreCase)
               .Replace("{prepend_to_follow_up}", _servicePrependToFollowUp, StringComparison.InvariantCultureIgnoreCase)
               .Replace("{month}", month, StringComparison.InvariantCultureIgnoreCase)
               .Replace("{day}", day, StringComparison.InvariantCultureIgnoreCase)
               .Replace("{year}", year, StringComparison.InvariantCultureIgnoreCase)
               .Replace("{time}", time, StringComparison.InvariantCultureIgnoreCase)
               .Replace("{date_time}", shortDateTime, StringComparison.InvariantCultureIgnoreCase)
               .Replace("{utc}", utc, StringComparison.InvariantCultureIgnoreCase)
               .Replace("{alias}", Door.DropInfo.Alias ?? string.Empty, StringComparison.InvariantCultureIgnoreCase)
               .Replace("{real_name}", Door.DropInfo.RealName ?? string.Empty, StringComparison.InvariantCultureIgnoreCase)
               .Replace("{access_level}", Door.DropInfo.Access.ToString(), StringComparison.InvariantCultureIgnoreCase)
               .Replace("{node}", Door.DropInfo.Node.ToString(), StringComparison.InvariantCultureIgnoreCase)
               .Replace("{cr}", _serviceReplaceCr)
               .Replace("{bbsname}", _bbsName, StringComparison.InvariantCultureIgnoreCase)
               .Replace("{productname}", _productName, StringComparison.InvariantCultureIgnoreCase)
               ;          
        }

        /// <summary>
        /// Derives a key and IV from _seedKey and builds the expected registration key from the
        /// product name and the configured BBS name. It then checks the configured RegKey against
        /// it. An empty RegKey leaves _isRegistered unchanged.
        /// </summary>
        static void CheckRegistration()
        {
            var (key, iv) = EncryptionHelper.GenerateIV(_seedKey);

            // ───── Registration ─────

            // Setup the feature unlocker
            FeatureUnlocker unlock = new FeatureUnlocker(
                RegistrationKeyGenerator.GenerateAndEncryptKey(
                    _productName,
                    _filteredConfig.BbsName,
                    key,
                    iv
                ),
                key, iv
            );

            // Check input .key value
            if (_filteredConfig.RegKey.Length > 0)
                _isRegistered = unlock.CheckKeyAndUnlock(_filteredConfig.RegKey);
        }
    }
}
