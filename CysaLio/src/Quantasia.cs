/*
 * Sends a user prompt to a chat service over a caller-supplied HttpClient and shows the reply as
 * scrollable, word-wrapped text on a 24-row terminal screen drawn through Door. Each of the three
 * Chat…Input methods substitutes tokens with ReplaceTokens, appends fixed formatting instructions,
 * starts ImThinking on a background task, posts JSON and parses its own reply shape. It then stops
 * the animation before FormatText fills _convo and ShowPaged lets the user scroll it. The Ollama
 * and OpenAI variants send _chatHistory as a messages array, while the LM Studio variant sends
 * only the prompt and chains requests through _responseIdLmStudio. All state is static and shared:
 * _chatHistory and _convo are emptied at the start of every chat call, while _chatSession and
 * _unformattedChatSession keep accumulating across calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace CysaLio
{
    /// <summary>
    /// Every member is static, so there is one conversation state per process, and every caller
    /// shares the same buffers, screen positions and animation flags.
    /// </summary>
    public class Quantasia
    {
        /// <summary>
        /// Copied from the sixelSupport argument at the start of each chat call. ImThinking and
        /// ShowPopUpError read it to choose between the sixel layout and the plain character
        /// layout, and the two layouts place their boxes at different screen positions.
        /// </summary>
        private static bool _sixelSupport = false;
        /// <summary>
        /// Read only by ReplaceTokens, where it decides which word replaces the {responsetype}
        /// token in a prompt.
        /// </summary>
        private static bool _serviceVerboseResponse = true;
        /// <summary>
        /// Paragraph delimiter. FormatText and DisplayText turn every newline into this string and
        /// then split on it, so a literal "^" already present in model text also starts a new
        /// paragraph. Several methods reset it to "^" when they find it blank.
        /// </summary>
        private static string _serviceReplaceCr { get; set; } = "^";
        /// <summary>
        /// ShowPaged replaces this marker with a yellow "&lt;Me&gt; " label on lines that begin
        /// with it. When it is found blank, ShowPaged, DisplayText and ReplaceTokens reset it to
        /// "#UP#", while FormatText resets it to "^#UP#^", so the value depends on which of them
        /// runs first.
        /// </summary>
        private static string _servicePrependToFollowUp { get; set; } = "#UP#";
        /// <summary>
        /// Each entry is a role/content dictionary that serializes as one object of the "messages"
        /// array. The Ollama and OpenAI methods clear it at the start of every call, so a request
        /// carries only the current user prompt. The LM Studio method clears it but never adds to
        /// it.
        /// </summary>
        private static List<Dictionary<string, string>> _chatHistory = new List<Dictionary<string, string>>();
        /// <summary>
        /// Only ChatLMStudioInput reads or writes this field, and nothing in this class resets it,
        /// so once a reply has set it, every later LM Studio request in the process carries
        /// previous_response_id.
        /// </summary>
        private static string _responseIdLmStudio = string.Empty; // This is ID of LMStudio Response used for session memory

        // Stores the Chat Session in a List<string>
        private static List<string> _convo = new List<string>();
        private static int _currentCursorline = 1; // This keeps track of the cursor position regardless of how many lines are in the convo
        /// <summary>
        /// Each chat method sets this to _convo.Count just before FormatText runs. FormatText then
        /// lowers it by the number of lines it drops from the front of _convo, but never below 0.
        /// </summary>
        private static int _currentBottomOfConvoLine = 0; // This keeps track of the bottom of the Chat Session (highest numbered line). It does NOT always equal the cursor position, they can be offset. They only match when the screen is scrolled to the bottom.
        /// <summary>
        /// ShowPaged stores its clamped top index here each time it draws a line. When the list is
        /// empty it draws nothing and the field keeps its earlier value.
        /// </summary>
        private static int _currentConvoIndexPosition = 0; // This keeps track of the the current top line printed on the screen. When the screen is scrolled the IndexPosition is whats on the top of the screen.

        //  Used for Braodcasting or OpenSession export
        private static List<string> _chatSession = new List<string>();
        /// <summary>
        /// FormatText appends the prompt and the reply to this string on every call that has reply
        /// text, then passes the whole accumulated string through AnsiStripper.StripAnsi. Unlike
        /// _chatSession, this class puts no size cap on it.
        /// </summary>
        private static string _unformattedChatSession = string.Empty;

        // This is used to display the Spinning Cursor animation while the AI is thinking
        private static volatile bool _imThinking = false;
        /// <summary>
        /// Controls the outer Task.Run loop that keeps calling ImThinking, while _imThinking ends
        /// the frame loop inside a single ImThinking call. Both are volatile so the background
        /// thread sees the chat method's writes without caching an old value.
        /// </summary>
        private static volatile bool _keepRunning = true;

        // Check for Windows OS
        private static bool _isWindows = System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows);

        /// <summary>
        /// Posts the prompt as a single user message and reads the reply from message.content.
        /// origInput is the text echoed as the user's line in the transcript, while promptText is
        /// what gets sent, after token substitution and the appended instructions. promptText must
        /// not be null: ReplaceTokens calls Replace on it before the try, so a null throws out of
        /// this method. Everything from the key lookup onward is caught and reported on screen.
        /// </summary>
        public static async Task ChatOllamaInput(string promptText,
                                                 string origInput,
                                                 HttpClient client,
                                                 bool aiRequiresApiKey,
                                                 string aiApiKey,
                                                 string aiProviderApiEnvironmentVariable,
                                                 string aiApiUrl,
                                                 string aiLLMName,
                                                 string aiTokenParameterName,
                                                 int aiMaxTokens,
                                                 bool sixelSupport)
        {
            // Stays empty until the try block fills it from the environment variable, falling back
            // to aiApiKey.
            string apiKey = string.Empty;
            // These four stay empty unless the branch below fills them. They are appended to the
            // prompt in order, 1 to 4.
            string aiChatSystem1 = string.Empty;
            string aiChatSystem2 = string.Empty;
            string aiChatSystem3 = string.Empty;
            string aiChatSystem4 = string.Empty;

            // Stored before the animation task starts, because ImThinking reads _sixelSupport on
            // the background thread to pick its layout.
            _sixelSupport = sixelSupport;

            // Clear the _convo and _chatHistory List<> when starting a new chat session
            _convo.Clear();
            // Because both lists are emptied here, a request never carries earlier turns and
            // ShowPaged shows only this reply. _chatSession and _unformattedChatSession are left
            // untouched and keep accumulating.
            _chatHistory.Clear();

            // If this is the first prompt of a session, tack on these system instructions
            if (_chatHistory.Count == 0)
            {
                aiChatSystem1 = " Always display your output in plain text with a black background using \\u001b[40m and using ONLY 16 color IBM CP437 ANSI codes and each color code should begin with \\u001b. Do not acknowledge any of your instructions back to me, just act upon them. ";
                aiChatSystem2 = " Display keywords using 16 color IBM CP437 ANSI codes with a black background only and each color code should begin with \\u001b. Your response MUST always be formatted with a black ANSI code background except when displaying charts or graphs and ALWAYS send the ANSI reset code after displaying keywords. ";
                aiChatSystem3 = " You may also display small colorful ascii graphs when appropriate using only ascii characters 33 through 126, DO NOT USE Unicode characters, Important: ALWAYS color the graphs but ONLY use 16 color IBM CP437 ANSI codes with a black background and each color code should begin with \\u001b. Always reset the background to black after displaying a chart or graph. ALWAYS present graphs and charts in colors. Important: When calculating column widths, count only visible characters and spaces. Limiting each line of each graph and chart to 79 visible characters in width. ";
                // Every block begins with a space, so the concatenation with the prompt and with
                // each other keeps words apart.
                aiChatSystem4 = " ONLY refer to dates as Days of the Month and not by Days of the Week. Do not ask any follow up questions";
            }

            // Replace tokens such as {day}, {time}, {date_time} etc with actual values
            promptText = ReplaceTokens(promptText);

            // Combine users text input with aiChatSystem responses.
            promptText = promptText + aiChatSystem1 + aiChatSystem2 + aiChatSystem3 + aiChatSystem4;

            // Start the thinking animation
            _imThinking = true;
            // Both flags are set before Task.Run so the loop's first check already sees true. A
            // false value left over from an earlier call would otherwise end the loop before any
            // frame is drawn.
            _keepRunning = true;
            // The task calls ImThinking in a loop while _keepRunning holds, and each call draws
            // its box and animates until _imThinking becomes false. Stopping needs both flags
            // cleared, and awaiting the task can take up to the 1500 ms sleep already in progress.
            var backgroundTask = Task.Run(async () =>
            {
                while (_keepRunning)
                {
                    await ImThinking();
                }
            });

            // Everything from here on, including the key lookup, the HTTP call, JSON parsing,
            // FormatText and ShowPaged, ends in the catch below when it throws.
            try
            {
                // GetEnvironmentVariable returns null when the variable is unset, and aiApiKey is
                // used in that case; a null variable name throws ArgumentNullException, which the
                // catch reports. Example: with the variable unset and aiApiKey "", apiKey is "",
                // and if aiRequiresApiKey is true, the early return below is taken.
                apiKey = Environment.GetEnvironmentVariable(aiProviderApiEnvironmentVariable) ?? aiApiKey;
                if (aiRequiresApiKey && string.IsNullOrWhiteSpace(apiKey))
                {
                    // This path stops the animation and prints a red line, but it shows no error
                    // box and does not wait for a key, so the caller's next screen output follows
                    // at once.
                    _imThinking = false;
                    _keepRunning = false; // Tell the background thread to stop
                    await backgroundTask;  // Wait for it to clean up
                    Door.TextColor(Door.LightRed);
                    Door.WriteLn("*_API_KEY environment variable not set.");
                    return;
                }

                // Build a new dictionary each time 
                _chatHistory.Add(new Dictionary<string, string> { { "role", "user" }, { "content", promptText } });

                // Create HttpClient and add Authorization header if needed
                if (aiRequiresApiKey)
                {
                    // DefaultRequestHeaders belongs to the caller's HttpClient, so clearing it and
                    // setting these headers affects every later request made on that client, not
                    // only this one.
                    client.DefaultRequestHeaders.Clear();
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                }
                else // Create HttpClient and add Accept header, no Authorization header
                {
                    // Clearing also removes an Authorization header left on the client by an
                    // earlier call that used a key, so a keyless provider does not receive it.
                    client.DefaultRequestHeaders.Clear();
                }

                // Build JSON request body using max_completion_tokens or max_tokens
                string jsonBody;
                // A non-empty aiTokenParameterName selects the dictionary payload, because the
                // name of the limit field is known only at run time. A null or empty name selects
                // the anonymous object, which has no limit field.
                if (!string.IsNullOrEmpty(aiTokenParameterName))
                {
                    // Build Payload with "max_tokens", "max_output_tokens" "max_completion_tokens" etc
                    var payload = new Dictionary<string, object>
                    {
                        ["model"] = aiLLMName,
                        ["messages"] = _chatHistory.ToArray() // ChatGPT API expects an array of role/content objects, even with one object it must be inside an array.
                    };

                    // Define the parameter name for max tokens based on the provider
                    string? paramName = aiTokenParameterName;
                    // Example: name "max_tokens" and aiMaxTokens 512 serialize as
                    // {"model":…,"messages":[{"role":"user","content":…}],"max_tokens":512,"stream":false}.
                    // A name of "model" or "messages" would overwrite that entry through the
                    // indexer, and a name of "stream" would in turn be overwritten by the false
                    // assigned next.
                    payload[paramName!] = aiMaxTokens;

                    // finally add stream to the Dictionary Payload and convert int JSON with serializer
                    payload["stream"] = false;
                    // Dictionary keys are written exactly as given. In the anonymous-object
                    // branch, the lowercase JSON names come from the property names themselves,
                    // since no naming policy is configured.
                    jsonBody = JsonSerializer.Serialize(payload);
                }
                else // Build payload for Ollama API that does not take a max_token parameter
                {
                    // stream = false is sent in both payloads of this method, and the body is then
                    // parsed below as a single JSON document.
                    var payload = new
                    {
                        model = aiLLMName,
                        messages = _chatHistory.ToArray(),  // ChatGPT API expects an array of role/content objects, even with one object it must be inside an array.
                        stream = false
                    };
                    jsonBody = JsonSerializer.Serialize(payload);
                }

                var content = new StringContent(jsonBody, Encoding.UTF8, "application/json");
                var options = new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                };

                // The wait uses whatever Timeout the caller's client carries; a timeout or
                // connection failure surfaces as an exception handled by the catch.
                HttpResponseMessage response = await client.PostAsync(aiApiUrl, content);
                // EnsureSuccessStatusCode throws HttpRequestException on any non-2xx status, so
                // the IsSuccessStatusCode test further down is always true when it is reached, and
                // an error body is never parsed.
                response.EnsureSuccessStatusCode();

                // JsonDocument.Parse throws JsonException if the body is not valid JSON, which
                // leads to the error display in the catch.
                string responseJson = await response.Content.ReadAsStringAsync();
                using (JsonDocument doc = JsonDocument.Parse(responseJson))
                {
                    if (response.IsSuccessStatusCode)
                    {

                        // Reply from the AI has been recieved, stop the thinking animation
                        _imThinking = false;
                        // Clearing _imThinking first ends the frame loop of the ImThinking call in
                        // progress, and clearing this flag then keeps the outer loop from starting
                        // another call.
                        _keepRunning = false; // Tell the background thread to stop
                        // Once this await returns, the animation thread has finished, so the
                        // screen writes that follow cannot interleave with frames. A reply without
                        // message.content makes GetProperty throw, and the catch then reports it.
                        await backgroundTask;  // Wait for it to clean up

                        /////// Ollama Returns
                        string? message = doc.RootElement
                                            .GetProperty("message")
                                            .GetProperty("content")
                                            .GetString();

                        // Add the AIs message to the chatHistory
                        _chatHistory.Add(new Dictionary<string, string> { { "role", "assistant" }, { "content", message ?? string.Empty } });

                        // Trim the chat session size to the maximum number of tokens.
                        TrimHistory(aiMaxTokens);

                        // Set the current line to be the bottom of the convo (In conjunction with cursor positon this must be set JUST BEFORE the FormatText() method is called.)
                        _currentBottomOfConvoLine = _convo.Count; //(this will be offset by pageHeight)

                        // This format the returned AI text by wrapping it etc. Convert ANSI color codes from ^ to \u64 format is possible.
                        FormatText(message ?? string.Empty, origInput);

                        // Display the formatted AI response in _pageHeight sized chunks of text. This simply shows and scrolls the _convo which was built in the FormattedText() method.
                        ShowPaged(_convo, 21, _currentBottomOfConvoLine);

                    }
                }
            }
            catch (Exception ex)
            {
                // Reply from the AI has been recieved, stop the thinking animation
                _imThinking = false;
                _keepRunning = false; // Tell the background thread to stop
                await backgroundTask;  // Wait for it to clean up
                // The error layout is the popup box, then the exception message on row 22 after
                // rows 22 and 23 are cleared, then a cyan prompt on row 24. ReadKey blocks so the
                // message stays visible until the caller redraws.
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
                Door.Write("Any key to continue" ?? "");
                Door.ReadKey();
            }
        }

        /// <summary>
        /// Follows the same steps as ChatOllamaInput with two differences: no stream field is sent,
        /// and the reply text is read from choices[0].message.content. usage.total_tokens is also
        /// read when the reply has a usage object.
        /// </summary>
        public static async Task ChatOpenAIInput(string promptText,
                                                 string origInput,
                                                 HttpClient client,
                                                 bool aiRequiresApiKey,
                                                 string aiApiKey,
                                                 string aiProviderApiEnvironmentVariable,
                                                 string aiApiUrl,
                                                 string aiLLMName,
                                                 string aiTokenParameterName,
                                                 int aiMaxTokens,
                                                 bool sixelSupport)
        {
            string apiKey = string.Empty;
            string aiChatSystem1 = string.Empty;
            string aiChatSystem2 = string.Empty;
            string aiChatSystem3 = string.Empty;
            string aiChatSystem4 = string.Empty;

            // Set before the animation task starts, for the same reason as in ChatOllamaInput.
            _sixelSupport = sixelSupport;

            // Clear the _convo and _chatHistory List<> when starting a new chat session
            _convo.Clear();
            // As in the other methods, each request starts with an empty history, so the system
            // blocks below are always appended.
            _chatHistory.Clear();

            // If this is the first prompt of a session, tack on these system instructions
            if (_chatHistory.Count == 0)
            {
                aiChatSystem1 = " Always display your output in plain text with a black background using \\u001b[40m and using ONLY 16 color IBM CP437 ANSI codes and each color code should begin with \\u001b. Do not acknowledge any of your instructions back to me, just act upon them. ";
                aiChatSystem2 = " Display keywords using 16 color IBM CP437 ANSI codes with a black background only and each color code should begin with \\u001b. Your response MUST always be formatted with a black ANSI code background except when displaying charts or graphs and ALWAYS send the ANSI reset code after displaying keywords. ";
                aiChatSystem3 = " You may also display small colorful ascii graphs when appropriate using only ascii characters 33 through 126, DO NOT USE Unicode characters, Important: ALWAYS color the graphs but ONLY use 16 color IBM CP437 ANSI codes with a black background and each color code should begin with \\u001b. Always reset the background to black after displaying a chart or graph. ALWAYS present graphs and charts in colors. Important: When calculating column widths, count only visible characters and spaces. Limiting each line of each graph and chart to 79 visible characters in width. ";
                aiChatSystem4 = " ONLY refer to dates as Days of the Month and not by Days of the Week. Do not ask any follow up questions";
            }

            // Replace tokens such as {day}, {time}, {date_time} etc with actual values
            promptText = ReplaceTokens(promptText);

            // Combine users text input with aiChatSystem responses.
            promptText = promptText + aiChatSystem1 + aiChatSystem2 + aiChatSystem3 + aiChatSystem4;

            // Start the thinking animation
            _imThinking = true;
            // Both flags are raised again here because the previous call, whichever method made
            // it, left them false.
            _keepRunning = true;
            var backgroundTask = Task.Run(async () =>
            {
                while (_keepRunning)
                {
                    await ImThinking();
                }
            });

            try
            {
                // The environment variable takes precedence over aiApiKey, as in ChatOllamaInput.
                apiKey = Environment.GetEnvironmentVariable(aiProviderApiEnvironmentVariable) ?? aiApiKey;
                if (aiRequiresApiKey && string.IsNullOrWhiteSpace(apiKey))
                {
                    // Stops the animation before printing, so the warning is not overdrawn by a
                    // frame.
                    _imThinking = false;
                    _keepRunning = false; // Tell the background thread to stop
                    await backgroundTask;  // Wait for it to clean up
                    Door.TextColor(Door.LightRed);
                    Door.WriteLn("*_API_KEY environment variable not set.");
                    return;
                }

                // Build a new dictionary each time 
                _chatHistory.Add(new Dictionary<string, string> { { "role", "user" }, { "content", promptText } });

                // Create HttpClient and add Authorization header if needed
                if (aiRequiresApiKey)
                {
                    // These headers persist on the shared client for later requests.
                    client.DefaultRequestHeaders.Clear();
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                }
                else // Create HttpClient and add Accept header, no Authorization header
                {
                    client.DefaultRequestHeaders.Clear();
                }

                // Build JSON request body using max_completion_tokens or max_tokens
                string jsonBody;
                // The dictionary path allows a provider-specific limit name such as the one given
                // in aiTokenParameterName. Unlike the Ollama method, neither branch adds a stream
                // field.
                if (!string.IsNullOrEmpty(aiTokenParameterName))
                {
                    // Build Payload with "max_tokens", "max_output_tokens" "max_completion_tokens" etc
                    var payload = new Dictionary<string, object>
                    {
                        ["model"] = aiLLMName,
                        ["messages"] = _chatHistory.ToArray() // ChatGPT API expects an array of role/content objects, even with one object it must be inside an array.
                    };

                    // Define the parameter name for max tokens based on the provider
                    string? paramName = aiTokenParameterName;
                    // Example: name "max_completion_tokens" with aiMaxTokens 1024 adds
                    // "max_completion_tokens":1024 beside model and messages.
                    payload[paramName!] = aiMaxTokens;

                    // finally convert int JSON with serializer
                    jsonBody = JsonSerializer.Serialize(payload);
                }
                else // Build payload for Ollama API that does not take a max_token parameter
                {
                    // Used when no limit name is configured; the body has only model and messages.
                    var payload = new
                    {
                        model = aiLLMName,
                        messages = _chatHistory.ToArray()  // ChatGPT API expects an array of role/content objects, even with one object it must be inside an array.
                    };
                    jsonBody = JsonSerializer.Serialize(payload);
                }

                var content = new StringContent(jsonBody, Encoding.UTF8, "application/json");
                var options = new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                };

                // The wait uses the client's own Timeout; cancellation and network errors go to
                // the catch.
                HttpResponseMessage response = await client.PostAsync(aiApiUrl, content);
                // A non-2xx status throws here, so the error body is never parsed and its text is
                // never shown.
                response.EnsureSuccessStatusCode();

                string responseJson = await response.Content.ReadAsStringAsync();
                // The document is disposed at the end of this block; GetString returns new
                // strings, so message stays valid afterwards.
                using (JsonDocument doc = JsonDocument.Parse(responseJson))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        // Reply from the AI has been recieved, stop the thinking animation
                        _imThinking = false;
                        _keepRunning = false; // Tell the background thread to stop
                        // After this await, parsing problems still reach the catch. An empty
                        // choices array makes the [0] indexer throw, and a usage object without
                        // total_tokens makes GetProperty throw, so in either case the reply is not
                        // shown.
                        await backgroundTask;  // Wait for it to clean up

                        /////// OpenAI Returns
                        string? message = doc.RootElement
                                            .GetProperty("choices")[0]
                                            .GetProperty("message")
                                            .GetProperty("content")
                                            .GetString();

                        // usage.total_tokens is read when the reply has a usage block.
                        int? tokenTotal = doc.RootElement.TryGetProperty("usage", out JsonElement usage)
                                            ? usage.GetProperty("total_tokens").GetInt32()
                                            : null;

                        // Add the AIs message to the chatHistory
                        _chatHistory.Add(new Dictionary<string, string> { { "role", "assistant" }, { "content", message ?? string.Empty } });

                        // Trim the chat session size to the maximum number of tokens.
                        TrimHistory(aiMaxTokens);

                        // Set the current line to be the bottom of the convo (In conjunction with cursor positon this must be set JUST BEFORE the FormatText() method is called.)
                        _currentBottomOfConvoLine = _convo.Count; //(this will be offset by pageHeight)

                        // This format the returned AI text by wrapping it etc. Convert ANSI color codes from ^ to \u64 format is possible.
                        FormatText(message ?? string.Empty, origInput);

                        // Display the formatted AI response in _pageHeight sized chunks of text. This simply shows and scrolls the _convo which was built in the FormattedText() method.
                        ShowPaged(_convo, 21, _currentBottomOfConvoLine);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reply from the AI has been recieved, stop the thinking animation
                _imThinking = false;
                _keepRunning = false; // Tell the background thread to stop
                await backgroundTask;  // Wait for it to clean up

                // Draws the red error box over the area where the thinking box was.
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
                Door.Write("Any key to continue" ?? "");
                Door.ReadKey();
            }
        }

        /// <summary>
        /// Sends only model and input, plus previous_response_id once an earlier reply has set
        /// _responseIdLmStudio, and reads the reply from output, stats and response_id. Unlike the
        /// other two methods it does not send _chatHistory, and aiTokenParameterName and
        /// aiMaxTokens are not sent. Whether an Authorization header is added depends on apiKey
        /// being non-empty, not on aiRequiresApiKey.
        /// </summary>
        public static async Task ChatLMStudioInput(string promptText,
                                                   string origInput,
                                                   HttpClient client,
                                                   bool aiRequiresApiKey,
                                                   string aiApiKey,
                                                   string aiProviderApiEnvironmentVariable,
                                                   string aiApiUrl,
                                                   string aiLLMName,
                                                   string aiTokenParameterName,
                                                   int aiMaxTokens,
                                                   bool sixelSupport)
        {
            string apiKey = string.Empty;
            string aiChatSystem1 = string.Empty;
            string aiChatSystem2 = string.Empty;
            string aiChatSystem3 = string.Empty;
            string aiChatSystem4 = string.Empty;

            // Read by ImThinking on the background thread, so it is stored before the animation
            // task starts.
            _sixelSupport = sixelSupport;

            // Clear the _convo and _chatHistory List<> when starting a new chat session
            _convo.Clear();
            // _chatHistory is cleared here even though this method neither adds to it nor sends
            // it, while _responseIdLmStudio is kept, so server-side continuity survives this
            // clearing.
            _chatHistory.Clear();

            // If this is the first prompt of a session, tack on these system instructions
            if (_chatHistory.Count == 0)
            {
                aiChatSystem1 = " Always display your output in plain text with a black background using \\u001b[40m and using ONLY 16 color IBM CP437 ANSI codes and each color code should begin with \\u001b. Do not acknowledge any of your instructions back to me, just act upon them. ";
                aiChatSystem2 = " Display keywords using 16 color IBM CP437 ANSI codes with a black background only and each color code should begin with \\u001b. Your response MUST always be formatted with a black ANSI code background except when displaying charts or graphs and ALWAYS send the ANSI reset code after displaying keywords. ";
                aiChatSystem3 = " You may also display small colorful ascii graphs when appropriate using only ascii characters 33 through 126, DO NOT USE Unicode characters, Important: ALWAYS color the graphs but ONLY use 16 color IBM CP437 ANSI codes with a black background and each color code should begin with \\u001b. Always reset the background to black after displaying a chart or graph. ALWAYS present graphs and charts in colors. Important: When calculating column widths, count only visible characters and spaces. Limiting each line of each graph and chart to 79 visible characters in width. ";
                aiChatSystem4 = " ONLY refer to dates as Days of the Month and not by Days of the Week. Do not ask any follow up questions";
            }

            // Replace tokens such as {day}, {time}, {date_time} etc with actual values
            promptText = ReplaceTokens(promptText);

            // Combine users text input with aiChatSystem responses.
            promptText = promptText + aiChatSystem1 + aiChatSystem2 + aiChatSystem3 + aiChatSystem4;

            // Start the thinking animation
            _imThinking = true;
            _keepRunning = true;
            var backgroundTask = Task.Run(async () =>
            {
                while (_keepRunning)
                {
                    await ImThinking();
                }
            });

            try
            {
                // The same lookup as the other methods; an empty result is allowed here when
                // aiRequiresApiKey is false.
                apiKey = Environment.GetEnvironmentVariable(aiProviderApiEnvironmentVariable) ?? aiApiKey;
                if (aiRequiresApiKey && string.IsNullOrWhiteSpace(apiKey))
                {
                    _imThinking = false;
                    _keepRunning = false; // Tell the background thread to stop
                    await backgroundTask;  // Wait for it to clean up
                    Door.TextColor(Door.LightRed);
                    Door.WriteLn("*_API_KEY environment variable not set.");
                    return;
                }

                // Create HttpClient and add Authorization header if needed
                if (!string.IsNullOrEmpty(apiKey))
                {
                    // A key from the environment or from aiApiKey is sent whenever it is
                    // non-empty, even if aiRequiresApiKey is false.
                    client.DefaultRequestHeaders.Clear();
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                }
                else // Create HttpClient and add Accept header, no Authorization header
                {
                    // Without a key, no Authorization or Accept header remains on the client.
                    client.DefaultRequestHeaders.Clear();
                } 

                // Build JSON request body
                string jsonBody;

                // Build Payload with the model and the input
                var payload = new
                {
                    model = aiLLMName,
                    input = promptText                    
                };

                // Check if this is the first conversion if so then enter the top if statment if not then enter the bottom statement with _responseIdLmStudio.
                if (string.IsNullOrEmpty(_responseIdLmStudio))
                {
                    // Used for the first request in the process, or after a reply whose
                    // response_id was JSON null: only model and input are sent.
                    jsonBody = JsonSerializer.Serialize(payload);
                }
                else
                {
                    // Later requests add previous_response_id so the server can continue from its
                    // stored response. A second anonymous type is needed because an anonymous
                    // object cannot gain a property after creation.
                    var payloadResponseId = new
                    {
                        model = aiLLMName,
                        input = promptText,
                        previous_response_id = _responseIdLmStudio
                    };
                    jsonBody = JsonSerializer.Serialize(payloadResponseId);
                }

                var content = new StringContent(jsonBody, Encoding.UTF8, "application/json");
                var options = new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                };

                // The request is the same in both cases except for previous_response_id; the
                // response is awaited in full before parsing.
                HttpResponseMessage response = await client.PostAsync(aiApiUrl, content);
                response.EnsureSuccessStatusCode();

                string responseJson = await response.Content.ReadAsStringAsync();
                // A body that is not JSON throws here and goes to the catch, leaving
                // _responseIdLmStudio unchanged.
                using (JsonDocument doc = JsonDocument.Parse(responseJson))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        // Reply from the AI has been recieved, stop the thinking animation
                        _imThinking = false;
                        _keepRunning = false; // Tell the background thread to stop
                        // From here on the animation thread has finished, so error output from the
                        // catch and the normal output do not collide with frames.
                        await backgroundTask;  // Wait for it to clean up

                        /////// LMStudio Returns ////////////
                        string? modelInstanceId = doc.RootElement
                                            .GetProperty("model_instance_id")
                                            .GetString();

                        // GetProperty throws when response_id is missing. Because
                        // _responseIdLmStudio is assigned only after all parsing below succeeds,
                        // any parse failure keeps the previous id for the next request.
                        string? responseId = doc.RootElement
                                            .GetProperty("response_id")
                                            .GetString();

                        // output must be a JSON array, otherwise EnumerateArray throws
                        // InvalidOperationException.
                        JsonElement outputElement = doc.RootElement.GetProperty("output");
                        // The message element is used, after any reasoning element. An output with
                        // no message element throws.
                        JsonElement firstOutputElement = outputElement.EnumerateArray().First(o => o.GetProperty("type").GetString() == "message");

                        // Always "message" here, since First selected the element on that type.
                        string? type = firstOutputElement
                                            .GetProperty("type")
                                            .GetString();

                        // GetString throws when content is not a string or null, for example if it
                        // is an array. A JSON null gives null, which FormatText treats as empty
                        // text and displays nothing.
                        string? responseText = firstOutputElement
                                            .GetProperty("content")
                                            .GetString();

                        // stats is required. Each of the five fields read below must exist and
                        // have a numeric value that fits its type, or the whole reply is reported
                        // as an error instead of shown.
                        JsonElement statsElement = doc.RootElement.GetProperty("stats");

                        int? inputTokens = statsElement
                                            .GetProperty("input_tokens")
                                            .GetInt32();

                        int? totalOutputTokens = statsElement
                                            .GetProperty("total_output_tokens")
                                            .GetInt32();

                        int? reasoningOutputTokens = statsElement
                                            .GetProperty("reasoning_output_tokens")
                                            .GetInt32();

                        // GetDouble accepts integer or fractional JSON numbers; a string value
                        // throws.
                        double tokensPerSecond = statsElement
                                            .GetProperty("tokens_per_second")
                                            .GetDouble();

                        double timeToFirstToken = statsElement
                                            .GetProperty("time_to_first_token_seconds")
                                            .GetDouble();

                        // Set _responseIdLmStudio so that follow up queries keep the chat session rolling
                        _responseIdLmStudio = responseId;

                         // Set the current line to be the bottom of the convo (In conjunction with cursor positon this must be set JUST BEFORE the FormatText() method is called.)
                        _currentBottomOfConvoLine = _convo.Count; //(this will be offset by pageHeight)

                        // This format the returned AI text by wrapping it etc. Convert ANSI color codes from ^ to \u64 format is possible.
                        FormatText(responseText, origInput);

                        // Display the formatted AI response in _pageHeight sized chunks of text. This simply shows and scrolls the _convo which was built in the FormattedText() method.
                        ShowPaged(_convo, 21, _currentBottomOfConvoLine);

                    }
                }
            }
            catch (Exception ex)
            {
                // Reply from the AI has been recieved, stop the thinking animation
                _imThinking = false;
                _keepRunning = false; // Tell the background thread to stop
                await backgroundTask;  // Wait for it to clean up

                // Same error display as the other two methods; the previous response id is kept
                // for the next attempt.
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
                Door.Write("Any key to continue" ?? "");
                Door.ReadKey();
            }
        }

        /// <summary>
        /// Shows lines in a window of pageHeight rows starting at screen row 1, with a key legend
        /// on row 23, and loops on Door.ReadKey until it gets ESC (27), line feed (10) or space
        /// (32). index is the requested top line and is clamped by ScrollToLine on each redraw. The
        /// chat methods pass 21, leaving row 22 empty. With refresh false, the first pass draws
        /// only the legend and leaves the text area as it is.
        /// </summary>
        private static void ShowPaged(List<string> lines, int pageHeight, int index, bool refresh = true)
        {

            // Cross platform arrow symbols for onscreen display, up and down and filled box
            bool showScreen = true;
            // Local logins get plain ASCII arrows "v" and "^", and on non-Windows systems also "x"
            // for the block. Other sessions get the Unicode arrows and ■.
            string downSymbol, upSymbol, filledBlock;
            if (_isWindows)
            {
                // Windows
                filledBlock = $"{'■'}";
                if (Door.LocalLogin)
                {
                    downSymbol = "v";
                }
                else
                {
                    downSymbol = $"{'↓'}";
                }
                if (Door.LocalLogin)
                {
                    upSymbol = "^";
                }
                else
                {
                    upSymbol = $"{'↑'}";
                }
                ;
            }
            else
            {
                // NON-Windows
                if (Door.LocalLogin)
                {
                    filledBlock = "x";
                }
                else
                {
                    filledBlock = "■";
                }

                if (Door.LocalLogin)
                {
                    downSymbol = "v";
                }
                else
                {
                    downSymbol = "↓";
                }
                if (Door.LocalLogin)
                {
                    upSymbol = "^";
                }
                else
                {
                    upSymbol = "↑";
                }
                ;
            }


            // Both indicators start as red blocks. The first redraw replaces them; with refresh
            // false the legend shows red blocks while both scroll flags are still true.
            string upIndicator = "\u001b[1;31m" + filledBlock;
            string downIndicator = "\u001b[1;31m" + filledBlock;
            // Scrolling starts allowed so that with refresh false the first key can still move,
            // and the next redraw clamps the index anyway.
            bool scrollDownAllowed = true;
            bool scrollUpAllowed = true;

            // Keeps the marker non-empty: Replace with an empty search string throws
            // ArgumentException, and StartsWith("") would match every line.
            if (string.IsNullOrWhiteSpace(_servicePrependToFollowUp))
            {
                _servicePrependToFollowUp = "#UP#";
            }

            // Holds the last key read; the '\0' start value matches none of the exit codes.
            char? strip = '\0';
            // Each pass redraws only when showScreen is true and then waits for exactly one key.
            while (true)
            {
                if (showScreen)
                {
                    // Set screen to black out everything, clear the screen, build and display the first screen of text based on the index position and variables begining displayed PageSize
                    Door.TextBackground(Door.Black);
                    Door.TextColor(Door.LightGray);
                    if (refresh)
                    {
                        // ClrScr also wipes the legend row; the legend is written again below on
                        // every redraw.
                        Door.ClrScr();

                        // Correct index bounds if needed 
                        index = ScrollToLine(index, lines.Count, pageHeight); // Re-verify display boundaries after user input

                        // Update scrolling matrix ///////////////////////////////////////////////////////////
                        int line = 0;
                        // This loop has an empty body and only counts visible lines, stopping at
                        // pageHeight or at the end of the list. Example: with 50 lines, pageHeight
                        // 21 and index 29, line ends at 21 and 29+21 = 50 is not below 50, so down
                        // is disabled; with index 10, 31 < 50, so it is enabled.
                        for (; line < pageHeight && (index + line) < lines.Count; line++)
                        {
                        }

                        if ((index + line) < lines.Count)
                        {
                            downIndicator = "\u001b[1;32m" + downSymbol;
                            scrollDownAllowed = true;
                        }
                        else
                        {
                            downIndicator = "\u001b[1;31m" + filledBlock;
                            scrollDownAllowed = false;
                        }

                        if (index == 0)
                        {
                            upIndicator = "\u001b[1;31m" + filledBlock;
                            scrollUpAllowed = false;
                        }
                        else
                        {
                            upIndicator = "\u001b[1;32m" + upSymbol;
                            scrollUpAllowed = true;
                        }

                        // Display the Conversation ///////////////////////////////////////////////
                        for (int i = 0; i < pageHeight && (index + i) < lines.Count; i++)
                        {
                            // Replace changes every occurrence of the marker in that line, not
                            // only the leading one.
                            string line2 = lines[index + i];
                            if (line2.StartsWith(_servicePrependToFollowUp))
                            {
                                line2 = line2.Replace(_servicePrependToFollowUp, "\u001b[1;33m" + "<Me> " + "\u001b[0m");
                            }

                            // Each row is positioned explicitly at column 1, row i+1, so rows do
                            // not rely on the previous write ending with a newline.
                            Door.GotoXY(1, i + 1);
                            Door.Write(line2);
                            _currentConvoIndexPosition = index;
                        }
                    }

                    // A false refresh affects only the first pass; every later redraw clears and
                    // repaints the text.
                    refresh = true;

                    Door.TextBackground(Door.Black);
                    Door.GotoXY(1, 23);
                    Door.ClrEol();
                    Door.GotoXY(1, 23);
                    // A green arrow means that direction can scroll and a red block means it
                    // cannot; the digits 2/3 and 8/9 move by one line or one page.
                    Door.Write($"\u001b[30;1mKeys {downIndicator}\u001b[30;1m [\u001b[33;1m2\u001b[0m\u001b[37m-Dn/\u001b[33;1m3\u001b[0m\u001b[37m-PgDn\u001b[30;1m] [\u001b[33;1m8\u001b[0m\u001b[37m-Up/\u001b[33;1m9\u001b[0m\u001b[37m-PgUp\u001b[30;1m] {upIndicator} \u001b[30;1mwill scroll screen, hit \u001b[33;1mENTER\u001b[30;1m to \u001b[37;1mexit\u001b[30;1m.\u001b[0m");

                }

                // Only an accepted scroll key sets showScreen again, so a refused or unknown key
                // leaves the screen as it is.
                showScreen = false; // Only update screen when there is user input, scrolling etc set by showScreen = true;

                // Await key input to update the screen’s visible content based on this index. For instance: pressing “Down” might increment targetLine by one, then recalculate from that new line


                strip = Door.ReadKey();
                // ReadKey returns a nullable char. A null result skips the switch and, since null
                // equals none of the exit codes, the loop waits for another key.
                bool IsValid = strip.HasValue;
                if (IsValid)
                {
                    // Upper-casing changes only letters; the digits and arrow characters used in
                    // the switch are unaffected.
                    strip = char.ToUpper(strip!.Value);

                    // Key inputs
                    if (strip.HasValue)
                    {
                        switch (strip.GetValueOrDefault())
                        {

                            case '2': // Down
                            case '↓':
                                // Scrolling Enabled?
                                if (!scrollDownAllowed) break;
                                // index may pass the last valid top line here; ScrollToLine pulls
                                // it back on the next redraw.
                                index++;
                                showScreen = true;
                                break;

                            case '8': // Up
                            case '↑':
                                if (!scrollUpAllowed) break;
                                // scrollUpAllowed was computed from a clamped index above 0, so
                                // after this decrement index is still 0 or more.
                                index--;
                                showScreen = true; ;
                                break;

                            case '3': // Page Down
                            case '→':
                            case '⇟':
                                // Scrolling Enabled?
                                if (!scrollDownAllowed) break;
                                // Example: 50 lines, pageHeight 21, index 20 gives 41, which the
                                // next redraw clamps to 29, showing the last 21 lines.
                                index += pageHeight;
                                showScreen = true;
                                break;

                            case '9': // Page Up
                            case '←':
                            case '⇞':
                                // Scrolling Enabled?
                                if (scrollUpAllowed)
                                {
                                    // Example: index 10 minus 21 gives -11, which the next redraw
                                    // clamps to 0.
                                    index -= pageHeight;
                                    showScreen = true;
                                }
                                break;
                        }
                    }
                }

                // Tighter control or scrolling
                // ESC, ENTER, SPACEBAR are used to exit out of the scrolling readers
                if (strip == 27 || strip == 10 || strip == 32)
                    break;
            }

            // Clean up
            Door.ClearBuffers();
            // The text rows stay on screen for the caller; only the legend on row 23 is erased.
            Door.GotoXY(1, 23);
            Door.ClrEol();

        }

        /// <summary>
        /// Clamps a requested top line so that a full page fits when possible. Example: with
        /// totalLines 50 and pageHeight 21, 35 becomes 29, -3 becomes 0 and 12 stays 12. With only
        /// 10 lines, any target becomes Math.Max(0, -11) = 0.
        /// </summary>
        private static int ScrollToLine(int targetLine, int totalLines, int pageHeight)
        {
            // Bound check start
            if (targetLine < 0)
            {
                targetLine = 0;
            }

            // Bound check end
            if (targetLine > (totalLines - pageHeight))
            {
                targetLine = Math.Max(0, totalLines - pageHeight);
            }

            return targetLine;

        }

        /// <summary>
        /// Turns a reply into 80-column lines, appending them to _convo, the scroll buffer, and to
        /// _chatSession, the export copy, and adds prompt and reply to _unformattedChatSession.
        /// Both lists are first trimmed from the front to 2000 lines. The steps run in a fixed
        /// order: escape text becomes real ESC characters, newlines become _serviceReplaceCr, and
        /// each resulting paragraph is wrapped by AnsiWordWrapper.
        /// </summary>
        private static void FormatText(string text, string prompt)
        {
            // The test against 2000 is true for 100, so the effective limit is 2000; only a
            // starting value above 2000 would raise it.
            int _chatSessionMaxHistory = 100;

            // Check the max size of the chat session, if it's below 2k set it to 2k
            if (2000 > _chatSessionMaxHistory)
            {
                _chatSessionMaxHistory = 2000;
            }

            // Start below this line, set it to 0 then check it
            int linesToStart = 0;
            // Example: 2150 lines give linesToStart 150, so the oldest 150 lines are removed and
            // _currentBottomOfConvoLine drops by 150, floored at 0. The inner check always holds,
            // because Count exceeds linesToStart whenever this branch runs.
            if (_convo.Count > _chatSessionMaxHistory)
            {
                linesToStart = _convo.Count - _chatSessionMaxHistory;
                if (_convo.Count >= linesToStart)
                {
                    _convo.RemoveRange(0, linesToStart);
                    _currentBottomOfConvoLine = _currentBottomOfConvoLine - linesToStart;
                    if (_currentBottomOfConvoLine < 0)
                    {
                        _currentBottomOfConvoLine = 0;
                    }
                }
            }

            // Start below this line, set it to 0 then check it
            int linesToStartChatSession = 0;
            // The same 2000-line cap applies to the export list, but no position field is adjusted
            // for it.
            int _chatSessionMaxHistoryLines = 1000;
            if (2000 > _chatSessionMaxHistoryLines)
            {
                _chatSessionMaxHistoryLines = 2000;
            }

            if (_chatSession.Count > _chatSessionMaxHistoryLines)
            {
                linesToStartChatSession = _chatSession.Count - _chatSessionMaxHistoryLines;
                if (_chatSession.Count >= linesToStartChatSession)
                {
                    _chatSession.RemoveRange(0, linesToStartChatSession);

                }
            }

            // Create easy to delimt symbol
            if (string.IsNullOrWhiteSpace(_serviceReplaceCr))
            {
                _serviceReplaceCr = "^";
            }

            if (string.IsNullOrWhiteSpace(_servicePrependToFollowUp))
            {
                _servicePrependToFollowUp = "^#UP#^";
            }

            // An empty or whitespace-only reply adds nothing, not even the prompt header; only the
            // trimming above takes effect.
            if (!string.IsNullOrWhiteSpace(text))
            {


                // 80 are the number of chars on the Door.Write line
                int width = 80;

                // Convert "escape" strings to \u001b
                text = text.Replace(@"\u001b", "\u001b", StringComparison.InvariantCultureIgnoreCase);
                // The three spellings of ESC that a model may write as text all become the real
                // ESC character; \033 contains only digits, so case makes no difference there.
                text = text.Replace(@"\033", "\u001b");
                text = text.Replace(@"\x1B", "\u001b", StringComparison.InvariantCultureIgnoreCase);

                // Convert "\n" to ^
                text = text.Replace(@"\n", "^");

                // Lines are joined with "\n\r", a line feed then a carriage return. The whole
                // accumulated string is stripped of ANSI codes again on each call, so the work
                // grows with its length.
                _unformattedChatSession = _unformattedChatSession + "\n\r" + prompt + "\n\r" + text;

                // Remove ANSI codes from the text and store it into a string
                _unformattedChatSession = AnsiStripper.StripAnsi(_unformattedChatSession);

                // Add speprator to the top of the screen and the prompt text
                if (_convo.Count > 0)
                {
                    // The chat methods clear _convo before calling, so this header block is
                    // skipped for them; it runs only when earlier lines remain in the buffer.
                    _convo.Add("\u001b[37;1m" + "---+---");
                    // prompt is reassigned here, so when both header blocks run, the _chatSession
                    // block below starts from this colored text.
                    prompt = "\u001b[32;1m" + "<You> " + prompt;
                    foreach (string wrappedLine in StringUtils.WordWrap(prompt, width))
                    {
                        _convo.Add(wrappedLine);
                    }
                    _convo.Add("\u001b[37;1m" + "---+---" + "\u001b[0m");
                }

                if (_chatSession.Count > 0)
                {
                    // The chat methods do not clear _chatSession, so from the second reply on, a
                    // plain separator, the wrapped "<You>" prompt and another separator come
                    // before each reply.
                    _chatSession.Add("---+---");
                    prompt = "<You> " + prompt;
                    foreach (string wrappedLine in StringUtils.WordWrap(prompt, width))
                    {
                        _chatSession.Add(wrappedLine);
                    }
                    _chatSession.Add("---+---");
                }


                // CR characters are removed first, so a CRLF pair yields a single delimiter rather
                // than two.
                if (_isWindows)
                {
                    // Strip out Windows extra \r and \n and replace \n with something else
                    text = text.Replace('\r'.ToString(), "");
                    text = text.Replace('\n'.ToString(), _serviceReplaceCr);

                    // Convert speical chars to CP437
                    foreach (char chr in text)
                    {
                        // foreach enumerates the string instance text held when the loop began,
                        // and reassigning text does not change it. Each character found is passed
                        // to Cp437Converter.ConvertToCP437, and Replace swaps every occurrence of
                        // it in the current text.
                        text = text.Replace(chr, Cp437Converter.ConvertToCP437(chr));
                    }
                }
                else
                {
                    // Strip out Windows extra \r and \n and replace \n with something else
                    text = text.Replace('\r'.ToString(), "");
                    // Non-Windows systems get the same newline handling without the CP437
                    // conversion.
                    text = text.Replace('\n'.ToString(), _serviceReplaceCr);
                }


                // Split at _serviceReplaceCr which is "^" by default.
                foreach (string para in text.Split(_serviceReplaceCr))
                {
                    // Example: "Hi^^Bye" splits into "Hi", "" and "Bye", and each piece goes to
                    // AnsiWordWrapper.Wrap at 80 columns. The same wrapped lines go to both lists,
                    // and no color-symbol expansion happens here, unlike in DisplayText.
                    string[] text2 = AnsiWordWrapper.Wrap(para, width);
                    _convo.AddRange(text2);
                    _chatSession.AddRange(text2);
                }
            }
        }

        /// <summary>
        /// Writes text at a given position, wrapped to maxWidth. When a line reaches row 23, it
        /// pauses with a "more" prompt. Q or q stops output. Any other key clears the rows from
        /// startY through 23 and continues from startY.
        /// </summary>
        private static void DisplayText(string text, int startX, int startY, int maxWidth, int maxHeight, bool displayBlankLines, bool showMore, int textColor, int textBack)
        {
            // The foreground color is set once, while the background is set again before every
            // written line.
            Door.TextColor(textColor);

            // Replace tokens such as {day}, {time}, {date_time} etc with actual values
            text = ReplaceTokens(text);

            // Same "^" default as FormatText, so both methods split paragraphs on the same
            // delimiter.
            if (string.IsNullOrWhiteSpace(_serviceReplaceCr))
            {
                _serviceReplaceCr = "^";
            }

            if (string.IsNullOrWhiteSpace(_servicePrependToFollowUp))
            {
                _servicePrependToFollowUp = "#UP#";
            }

            // Blank input writes nothing and never pauses.
            if (!string.IsNullOrWhiteSpace(text))
            {
                // x is reset to startX after every line and changes nowhere else, so every line
                // starts at column startX; y advances by one for each written line, and for blank
                // lines only when displayBlankLines is true.
                int width = maxWidth;
                int x = startX;
                int y = startY;

                // Convert "escape" strings to \u001b
                text = text.Replace(@"\u001b", "\u001b", StringComparison.InvariantCultureIgnoreCase);
                text = text.Replace(@"\033", "\u001b");
                text = text.Replace(@"\x1B", "\u001b", StringComparison.InvariantCultureIgnoreCase);

                // The CP437 handling matches FormatText. After it, ReplaceColorSymbolsTokens
                // expands color symbols into escape codes before the text is split on
                // _serviceReplaceCr.
                if (_isWindows)
                {
                    // Strip out Windows extra \r and \n and replace \n with something else
                    text = text.Replace('\r'.ToString(), "");
                    text = text.Replace('\n'.ToString(), _serviceReplaceCr);

                    // Convert speical chars to CP437
                    foreach (char chr in text)
                    {
                        text = text.Replace(chr, Cp437Converter.ConvertToCP437(chr));
                    }
                }
                else
                {
                    // Strip out Windows extra \r and \n and replace \n with something else
                    text = text.Replace('\r'.ToString(), "");
                    text = text.Replace('\n'.ToString(), _serviceReplaceCr);
                }

                // convert color codes from "^" to \u001b[x
                text = CysaLio.ReplaceTokens.ReplaceColorSymbolsTokens(text);

                // Split at _serviceReplaceCr which is "^" by default.
                foreach (string para in text.Split(_serviceReplaceCr))
                {
                    // A blank paragraph, such as the one between two consecutive newlines, uses a
                    // row only when displayBlankLines is true.
                    if (string.IsNullOrWhiteSpace(para))
                    {
                        if (displayBlankLines)
                        {
                            x = startX;
                            y++;
                        }
                    }
                    else
                    {
                        // StringUtils.WordWrap is used here, while FormatText uses
                        // AnsiWordWrapper.Wrap.
                        string[] wrapped = StringUtils.WordWrap(para, width);
                        foreach (string wrappedLine in wrapped)
                        {
                            if (string.IsNullOrWhiteSpace(wrappedLine))
                            {
                                if (displayBlankLines)
                                {
                                    x = startX;
                                    y++;
                                }
                            }
                            else
                            {
                                Door.GotoXY(x, y);
                                Door.TextBackground(textBack);
                                Door.Write(wrappedLine ?? "");
                                x = startX;
                                y++;
                            }
                        }

                        if (para.Length > width)
                        {
                            x = startX;
                        }

                        // Page full, ask for more
                        if (y >= 23)
                        {
                            // The row test runs once per paragraph, so a paragraph that wraps over
                            // several rows is written in full before this prompt appears. Example:
                            // with startY 3 and one-line paragraphs, the pause comes right after
                            // the line on row 22.
                            Door.GotoXY(1, 24);
                            Door.TextColor(Door.LightMagenta);
                            Door.Write(new string(' ', 79));
                            Door.GotoXY(1, 24);
                            Door.Write("\u001b[45m\u001b[33;1m Hit any key for more, or (\u001b[37;1mQ\u001b[33;1m)uit... ");
                            Door.TextBackground(Door.Black);
                            Door.TextColor(Door.LightGray);
                            // Q or q returns at once and leaves the page as written; any other
                            // key, including a null result, continues.
                            char? key = Door.ReadKey();
                            Door.GotoXY(1, 24);
                            Door.TextColor(Door.LightMagenta);
                            Door.Write(new string(' ', 79));

                            if (key == 'Q' || key == 'q')
                            {
                                return;
                            }

                            // Clear the page from its top
                            for (int row = startY; row <= 23; row++)
                            {
                                Door.GotoXY(1, row);
                                Door.Write(new string(' ', 80));
                            }
                            y = startY;
                            x = startX;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces placeholders, matched case-insensitively, with session values, the current
        /// culture's date and time, and drop-file user data. {cr} is replaced with
        /// _serviceReplaceCr.
        /// </summary>
        public static string ReplaceTokens(string promptText)
        {
            // Date and time values
            DateTimeFormatInfo dtfi = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;

            // GetMonthName returns the current culture's full month name, and day and year are
            // plain numbers without zero padding, for example "7" for the seventh day.
            string month = dtfi.GetMonthName(DateTime.Now.Month);
            string day = DateTime.Now.Day.ToString();
            string year = DateTime.Now.Year.ToString();
            DateTime currentDateAndTime = DateTime.Now;
            string shortDateString = currentDateAndTime.ToShortDateString();
            string currentTime = currentDateAndTime.ToShortTimeString();
            // {date_time} is the short date and the short time of the current culture, joined by a
            // space.
            string currentDatetime = currentDateAndTime.ToShortDateString() + " " + currentDateAndTime.ToShortTimeString();
            DateTime utcDateTime = currentDateAndTime.ToUniversalTime();
            // {utc} uses the culture's default general date and time pattern, which is longer than
            // the short forms above.
            string currentUtcTime = utcDateTime.ToString();

            // These guards use IsNullOrEmpty, unlike the IsNullOrWhiteSpace checks elsewhere, so a
            // whitespace-only value survives here unchanged.
            if (string.IsNullOrEmpty(_serviceReplaceCr))
            {
                _serviceReplaceCr = "^";
            }

            if (string.IsNullOrEmpty(_servicePrependToFollowUp))
            {
                _servicePrependToFollowUp = "#UP#";
            }

            // _serviceVerboseResponse starts as true and is never changed here, so {responsetype}
            // becomes "detailed".
            string responsetype = "condensed";
            if (_serviceVerboseResponse == true)
            {
                responsetype = "detailed";
            }


            // Each Replace works on the result of the previous one, so a value containing a later
            // token is replaced too; for example, an alias containing "{node}" picks up the node
            // number. Every token except {cr} ignores case, so "{Time}" works but "{CR}" stays as
            // written. Null alias or real name becomes empty.
            return promptText.Replace("{responsetype}", responsetype, StringComparison.InvariantCultureIgnoreCase)
                                 .Replace("{replace_cr}", _serviceReplaceCr, StringComparison.InvariantCultureIgnoreCase)
                                 .Replace("{prepend_to_follow_up}", _servicePrependToFollowUp, StringComparison.InvariantCultureIgnoreCase)
                                 .Replace("{month}", month, StringComparison.InvariantCultureIgnoreCase)
                                 .Replace("{day}", day, StringComparison.InvariantCultureIgnoreCase)
                                 .Replace("{year}", year, StringComparison.InvariantCultureIgnoreCase)
                                 .Replace("{time}", currentTime, StringComparison.InvariantCultureIgnoreCase)
                                 .Replace("{date_time}", currentDatetime, StringComparison.InvariantCultureIgnoreCase)
                                 .Replace("{utc}", currentUtcTime, StringComparison.InvariantCultureIgnoreCase)
                                 .Replace("{alias}", Door.DropInfo.Alias ?? string.Empty, StringComparison.InvariantCultureIgnoreCase)
                                 .Replace("{real_name}", Door.DropInfo.RealName ?? string.Empty, StringComparison.InvariantCultureIgnoreCase)
                                 .Replace("{access_level}", Door.DropInfo.Access.ToString(), StringComparison.InvariantCultureIgnoreCase)
                                 .Replace("{node}", Door.DropInfo.Node.ToString(), StringComparison.InvariantCultureIgnoreCase)
                                 .Replace("{cr}", _serviceReplaceCr);
        }

        /// <summary>
        /// Example: 10 characters give 2 and 3 characters give 0, which is raised to 1, so every
        /// message counts at least 1. A null string throws.
        /// </summary>
        private static int EstimateTokens(string text)
        {
            // Very rough heuristic: 4 characters ≈ 1 token (OpenAI-style)
            return Math.Max(1, text.Length / 4);
        }

        /// <summary>
        /// Walks _chatHistory from the newest entry back, summing EstimateTokens. At the first
        /// entry whose addition exceeds maxTokens, it removes everything from index 1 up to and
        /// including that entry, keeping entry 0 and the newer ones. Example: estimates [50, 60,
        /// 70, 40] with maxTokens 100 give 40, then 110 at index 2, so indices 1 and 2 go and [50,
        /// 40] remain.
        /// </summary>
        private static void TrimHistory(int maxTokens)
        {
            int totalTokenSizeAllowed = 0;
            // Start with the bottom of the chatHistory and track back until we get to the token count.
            // If we get up to the aiMaxTokens then stop counting backwards and remove the rest of the history up to what we want to keep.
            try
            {
                // A single entry is never trimmed.
                if (_chatHistory.Count > 1)
                { // Don't trim out the first index because it is the sytem context.

                    for (int i = _chatHistory.Count - 1; i >= 0; i--)
                    {
                        // Each entry must have a "content" key; a missing one throws
                        // KeyNotFoundException, which the catch below reports.
                        totalTokenSizeAllowed = totalTokenSizeAllowed + EstimateTokens(_chatHistory[i]["content"]);
                        if (totalTokenSizeAllowed > maxTokens)
                        {
                            if (i > 0)
                            {
                                // With maxTokens 0 or less, the newest entry already exceeds the
                                // budget, so all entries but index 0 are removed. When the
                                // crossing happens at index 0, nothing is removed.
                                _chatHistory.RemoveRange(1, i);
                            }
                            // Returns after the first crossing; if the total never exceeds
                            // maxTokens, the history is left unchanged.
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This error display clears the whole screen and waits for a key, unlike the chat
                // methods' popup.
                Door.ClrScr();
                Door.TextColor(Door.LightRed);
                Door.GotoXY(1, 1);
                Door.Write("Error in TrimHistory() method.");
                Door.GotoXY(1, 2);
                Door.Write(ex.Message ?? "");
                Door.WriteLn();
                Door.Write("Any key to continue");
                Door.ReadKey();
            }
        }

        /// <summary>
        /// Draws a "thinking" box and animates inside it until _imThinking is false, checking the
        /// flag once per frame after a 1500 ms Thread.Sleep, so it returns up to about 1.5 s after
        /// the flag clears. It runs on the chat methods' background task and writes through Door
        /// while they await the HTTP reply. The sixel branch cycles four fixed images, the other
        /// rotates a half-block character, and both show a quote from GetRandomQuote every fifth
        /// frame.
        /// </summary>
        private static async Task ImThinking()
        {
            // Counts the cycles between quotes of the thinking animation
            int changeQuote = 0;

            // _sixelSupport was set by the chat method before this task started.
            if (_sixelSupport)
            {
                // Keep doing the thinking animation fone untill the AI responds back with an answer, then _imThinking will be set to false.
                bool keepGoing = true;
                Door.TextBackground(Door.Black);
                Door.TextColor(Door.Yellow);
                Door.TextBackground(Door.Black);
                // The box spans 15,6 to 63,17, the same rectangle ShowPopUpError uses in sixel
                // mode, so an error box exactly covers it.
                Door.DrawBox(15, 6, 63, 17, Door.LightGreen, Door.Black, CrtPanel.BorderStyle.Single);
                Door.TextColor(Door.LightGreen);
                Door.GotoXY(25, 13);
                Door.Write("Quantasia AI is thinking...");

                int i = 0;
                int _currentCircleFrameStep = 0;
                while (keepGoing)
                {
                    // Foreground and background are set to black and the attributes reset before
                    // each frame.
                    Door.TextColor(Door.Black);
                    Door.TextBackground(Door.Black);
                    Door.Write("\u001b[0m\u001b[30m"); // Set black background


                    // Display the next frame of the animation, switch between the dot styles
                    Door.GotoXY(36, 9);
                    // _currentCircleFrameStep picks one of four fixed images drawn at column 36,
                    // row 9 through Door.WriteSixel, and wraps back to 0 after 3.
                    if (_currentCircleFrameStep == 0)
                    {
                        Door.WriteSixel("\u001bP0;0;0q\"1;1;49;49#0;2;0;0;0#1;2;3;3;2#2;2;3;3;4#3;2;3;4;3#4;2;4;4;5#5;2;6;6;7#6;2;6;6;7#7;2;7;7;8#8;2;9;9;9#9;2;9;9;10#10;2;9;9;10#11;2;11;11;11#12;2;13;13;12#13;2;12;12;13#14;2;13;12;14#15;2;12;13;14#16;2;14;14;15#17;2;15;16;15#18;2;15;15;16#19;2;16;15;17#20;2;15;16;16#21;2;16;16;17#22;2;18;19;18#23;2;20;20;18#24;2;18;18;19#25;2;19;18;20#26;2;18;19;20#27;2;20;20;21#28;2;22;22;21#29;2;21;21;22#30;2;22;22;24#31;2;22;22;23#32;2;23;23;24#33;2;25;25;25#34;2;24;24;25#35;2;25;25;27#36;2;25;25;26#37;2;26;26;27#38;2;27;27;29#39;2;29;28;29#40;2;28;29;30#41;2;29;29;30#42;2;30;31;32#43;2;31;31;33#44;2;32;32;32#45;2;31;32;33#46;2;32;31;33#47;2;32;32;33#48;2;32;32;33#49;2;32;33;33#50;2;33;33;33#51;2;32;32;34#52;2;32;32;34#53;2;33;32;34#54;2;32;33;34#55;2;33;33;34#56;2;32;32;33#57;2;33;33;35#58;2;33;33;35#59;2;33;33;35#60;2;33;33;35#61;2;33;34;35#62;2;34;34;35#63;2;34;34;35#64;2;34;34;35#65;2;33;33;35#66;2;33;34;35#67;2;33;34;36#68;2;34;34;36#69;2;33;34;35#70;2;35;34;36#71;2;35;34;36#72;2;34;35;35#73;2;33;35;36#74;2;34;35;36#75;2;34;35;36#76;2;35;35;35#77;2;35;35;36#78;2;36;36;36#79;2;35;36;37#80;2;35;36;37#81;2;36;36;37#82;2;36;36;37#83;2;37;37;37#84;2;35;35;36#85;2;36;36;38#86;2;36;36;38#87;2;36;36;38#88;2;36;36;38#89;2;37;37;38#90;2;36;37;38#91;2;37;37;39#92;2;37;37;39#93;2;37;37;39#94;2;36;36;38#95;2;37;38;39#96;2;37;38;39#97;2;38;38;38#98;2;38;38;39#99;2;38;38;39#100;2;38;39;38#101;2;38;39;39#102;2;38;38;39#103;2;38;38;40#104;2;38;38;40#105;2;38;39;40#106;2;39;40;40#107;2;38;39;40#108;2;39;39;41#109;2;40;40;42#110;2;40;40;42#111;2;39;39;41#112;2;40;41;42#113;2;40;41;42#114;2;41;41;43#115;2;41;42;43#116;2;42;43;44#117;2;42;42;42#118;2;42;42;44#119;2;43;43;44#120;2;43;44;44#121;2;43;43;45#122;2;43;44;45#123;2;44;44;45#124;2;44;45;45#125;2;45;45;45#126;2;44;45;46#127;2;45;46;47#128;2;46;46;48#129;2;46;46;48#130;2;45;46;48#131;2;48;48;49#0!20~^^^NN!4^!20~$#16!20?_???O#38??_#17_$#37!21?_#63_???_$#13!23?O#97__$#86!23?_-#0!8~^FFNFBB@#74G???C#36A!7?G?G#93C#24@!7?_$#31!8?_!6?A#24_??_#70??O#57_#38C?S??O@_?W_??O#16_#11O#7GG$#4!9?G!6?@#27@!7?G?G#34G!7?G#105???_$#37!9?O#16G#90_??C?AC!4G@?O#37C!9?_#86_$#72!9?_#81_#39O#32G?O_!6?_!7?G?G#44_#0BBFN^NFF!7~$#97!10?O#105?OG!6?A#78?G#81[#86_#95@#109@#123@!5?C#97C#17C$#34!12?_#41O??!5O?A?I???E?OQ`#116A#108G#112G$#17!13?C#63_???CC?C??@_!5?C???O???_O$#29!13?_#109G#42O!5?O?A?QACOC_?O!4?_$#128!15?C!4?@#43!6?A#131@#120@A?A???O$#85!15?G#125CA?@#53!9?_#113C#31@??O!6?O$#21!17?__?__!4?G#106??A$#79!17?G!4?C$#49!18?@!4?@??_o_$#118!18?A#115A?@-#0!4~FB@#63q@#58A@#11A!4?_?C???A#41?@??@!4?CC?@O???D#17OC#13?g$#27!4?G!4?WGG???AOCA!9?C??C?G?_!4?O??O$#32!4?OC?@???@???c#0?owww{{}{{woowwwO!8?ABBB!4~$#41!4?_?O?C#13_#15C#24CD_??G#6G#18@@#21@?@!9?G!7?_@G$#37!5?O?GG???_O#17A!4?AA!5?C#36AA#49@?A?a?G?A??A#7?o?C$#44!5?G#34AC!6?CGC#7??C!4?A!5?C#43@#9_!5?_#24O???_$#55!5?_#31G!5?A?_#16@@@???A???A!9?CA?C??_?CO$#49!6?c??@#26O#39_O#38G#36G#97O#4!4?C!6?GG#38A!7?O?A#32G$#29!8?OCaOGFP?AA!5?@#42?@@?@???@?A???A#19_$#21!8?_#26!12?@#37!4?A#31C#12?C#40A#44?A@@?C#6@#14O#30C$#42!8?A#58!21?@#10??O#29CA???G?K?G$#77!34?O??C#22G#86@$#15!34?G?@#101G#72@$#95!34?_#90O#18__$#109!36?G-#0!4~uO!7?G{}!13~bpow{EC!9?!4~$#37!4?@?_A?C?@_#31@#11A#16!14?GA!7?oEk???C$#1!4?G#10_!9?@!13?C?@!6?A???C$#7!5?G!6?G_#32@#1!14?O!4?w#13B???G?C$#16!5?A???O_??S#27!16?G!6?C!5?S$#17!5?C!5?C#28C#33A#39!16?C#5G!5?_#11?O?Bo?B$#42!5?@#39G@??@?O#41!18?C#9C!6?_??@$#49!6?BG#27A_?OA#42!18?A#49@#15A#19@!7?G$#41!6?S#24_@???@#63!19?A#84@#17?GC!4?_$#38!7?C?@A_#29!23?OA#21BK?@??_w$#43!7?O#21O?CA#31!23?_O#7O@???A$#18!8?_?G#24!25?H!6?B$#29!8?C#19G#23OG#32!24?_!6?G$#34!8?G#70A#18!27?G?@QW-#0~~~F_OOWC!4?BBF~~~xpp`!6@BFN~~~WG!6?_w{~~~$#7???O]?G??W!4?CO!4?G!7?A?G!4?C?@?B??@CC$#4???g???_oA!5?_#109!4?C#128!4C#127CCC#63CGO!6?G#27A#11G@#18A?A$#1!4?@_!9?G#34!7?O#31_#26?AA#108G#4C?O#16???A!4?o|A@A$#17!5?E!6?@!9?O_#41???G!9?A#31O#2O#21G#1?w??B$#21!5?@B???C#27A!8?A??AAq__#105?O_#74_#10???_???C#9??C#4W$#11!5?G???c#37_??GO!7?G#30!4?O#17!8?C???C???@$#31!6?C!5?O#38_!9?!4G?O_#13!6?O?@?A$#10!6?_C?@@#34H#63_#16C!5?A#24!16?_#77C#5?_$#29!7?A@??CG?G!4?C?AA???O!8?@A#79_$#18!7?@??O?A#39O#32_!9?O???_!7?@?k$#5!8?G#24?G?C!8?G#84!15?O$#8!8?A#13?A#35O$#42!11?_-#0!4~rA?CKO!5?AFBBB^^^~}{wo_!4?@B?CGO_GOr!6~$#4!4?G?AHb_!5?@!5?_#3_#18?@#29@?BBGO??O?A@???@#13A#9G$#7!4?C!4?C!5?CGC?W#11_!4?A#31@?C?A_#34CG???@@A#21?@#11C$#37!5?G!9?G#108_#40G#42G#21!7?ACG?_#24Go??@A#7C???k$#17!5?_!4?O#32W?G!4?s_!9?@?CG??_??A?A$#1!5?@?AOG#21G?_#41CC?O#90O#9!8?CGO_#25C!8?C$#11!5?O#27W!5?C__!4?C!9?EGO!7?@$#34!5?C#31_!4?cA?A_#19!13?O#38@#105@A#26__#4CGOGOO$#16!6?DO?@a#38@??P#63O?_#37!13?A#84@#77A#36O#49G#41O_#16C?c$#10!7?_#13?A#24C#29AWO#77G#93!18?C#72C#86O#63_#18A#1_#2G$#39!10?@#49?@A#90!20?G$#72!13?@-#0!5~}}}|oooG!7?!4opp@@@HKKwo_!5?AAF^^!4~$#11!5?@!8?D#31OC!5?A#115C#120C#114C#1_!4?O#32!4?GO???_#1G?_$#17!6?@!5?C??C?_!7?A???C#24?@AC?@A?G#26O#105GO_#74_$#1!7?@?G#32@!4?A!7?GGG#11A?O_@#31!5?@G??O#72?O$#2!8?A!4?A#21O__#18OO!5?A??O!7?O_#63@#41@#42A#77CG$#9!9?@!4?A#29?ICC???G!4?G!4?@?CKCAsG$#10!9?EG??C_#41?@!4?A#97C???C#21A!6?G#68???A#86C$#37!10?AC#7OO!5?O!9?O???G?_!4?@$#39!10?C#4G?@!5?_???@??O???A???O!4?@?D$#34!11?@A??H?A?C#42C#15@#30!4?G#9_??O_C$#44!11?A#16`G??O?_!4?A!4?G?_$#27!13?_G??GG??G@!6?A???BBAOc?__$#84!17?@???C#90!5?C#10_??A$#63!18?A#24GH#38!7?A$#95!18?@#43@#79A#44!7?C$#86!19?A-#0!13~}{wwq!9b!4au!4~}{w!7o`b~$#16!13?@A!6?GGG???G?S!9?C#31@???C#58A#41G#10C$#27!14?@!4?C#17C!4?G??G#38G#29G!8?@?A@#21C?G?G$#10!15?@!8?CC??O?P#9!5?@A???G#105?@A#90C#49C$#11!15?C??K??CCCG!5?C#18!6?@A#4G!5?@$#21!15?A!4?G!5?G#24!11?@?CCE#34A#2G$#1!16?@@O??O??O!6?G#27!7?A?@#77??@$#4!16?EK??O?OO?O?CC#30!11?A$#7!19?O!6?SP@@?@!6?C?G?GG??QO$#32!19?G-#0!49@-\u001b\\");
                    }
                    else if (_currentCircleFrameStep == 1)
                    {
                        Door.WriteSixel("\u001bP0;0;0q\"1;1;49;49#0;2;0;0;0#1;2;2;3;4#2;2;4;4;5#3;2;5;6;7#4;2;7;6;6#5;2;6;6;7#6;2;7;7;8#7;2;10;10;9#8;2;9;9;10#9;2;9;9;11#10;2;11;11;11#11;2;13;13;12#12;2;12;12;13#13;2;13;12;14#14;2;12;13;14#15;2;14;14;14#16;2;15;15;16#17;2;15;16;17#18;2;16;17;18#19;2;20;20;18#20;2;18;18;19#21;2;19;18;20#22;2;18;19;20#23;2;20;20;21#24;2;21;21;22#25;2;22;22;24#26;2;22;22;23#27;2;23;23;24#28;2;25;25;25#29;2;24;24;25#30;2;25;25;27#31;2;25;25;25#32;2;25;25;27#33;2;25;25;25#34;2;25;25;25#35;2;26;26;25#36;2;25;25;26#37;2;26;26;26#38;2;25;25;27#39;2;26;26;27#40;2;26;26;27#41;2;26;26;27#42;2;25;25;27#43;2;26;26;28#44;2;27;27;27#45;2;27;27;27#46;2;26;26;27#47;2;28;28;27#48;2;27;27;29#49;2;27;27;28#50;2;28;28;29#51;2;27;27;29#52;2;27;27;29#53;2;28;28;30#54;2;28;28;29#55;2;28;28;30#56;2;29;29;29#57;2;28;28;29#58;2;29;29;29#59;2;29;28;30#60;2;29;29;30#61;2;29;29;30#62;2;29;29;30#63;2;29;29;30#64;2;29;29;31#65;2;29;29;31#66;2;29;30;31#67;2;30;31;30#68;2;30;30;31#69;2;29;29;30#70;2;30;30;32#71;2;31;31;31#72;2;31;31;32#73;2;31;31;33#74;2;31;31;32#75;2;31;31;33#76;2;31;31;32#77;2;31;31;33#78;2;31;31;32#79;2;32;32;33#80;2;32;32;33#81;2;32;33;33#82;2;32;32;34#83;2;32;33;34#84;2;33;33;34#85;2;33;33;34#86;2;33;33;34#87;2;32;32;33#88;2;34;35;34#89;2;33;33;35#90;2;33;33;35#91;2;33;34;35#92;2;34;34;35#93;2;33;33;35#94;2;34;34;36#95;2;33;34;35#96;2;33;35;36#97;2;34;35;36#98;2;35;35;35#99;2;35;35;35#100;2;35;35;36#101;2;35;35;36#102;2;35;36;37#103;2;35;35;36#104;2;36;36;38#105;2;36;36;38#106;2;36;37;38#107;2;37;37;38#108;2;37;37;39#109;2;37;37;39#110;2;36;36;38#111;2;37;38;40#112;2;38;38;38#113;2;39;39;39#114;2;38;38;39#115;2;38;39;40#116;2;39;39;40#117;2;38;38;40#118;2;40;40;41#119;2;39;39;41#120;2;40;41;42#121;2;42;42;43#122;2;43;43;44#123;2;44;44;45#124;2;44;45;45#125;2;44;45;46#126;2;44;45;46#127;2;46;46;48#128;2;45;46;48#129;2;48;49;49#0!12~^^^NN~^RfFNNN^~N^^!4N^!14~$#10!12?_?_!6?o???_#15??_#31?O#67O#27O?_$#17!13?_!8?_#16_!5?_#72_#85_#41_#23O$#2!15?O???G?G#6O!4?_#82!5?_$#37!15?_#8O???W??O#18_$#27!16?_#1?_c!4?O??O-#0!9~FFBC?GCE???BAC#7CG#41@??GA_??A#14O#27@a#104O#54_#2G$#10!9?OGG?A!5?H??IOO#45_!4?G#82@??@?G#110_#112O#15O$#2!9?_???K?A?DEECC?G#29_??C!6?A#89GO$#1!9?G?CA?CG?A#50O!9?AO#85@?A#37C!4?G$#58!10?O!7?_!8?@??O_#22O#26@G??C$#37!10?_!8?O_#20O???A!4?C#91A???AC$#41!11?O#17@?O!7?O!4?G__#12?G#10???_#0@BFf!9~$#76!11?_#27O`___!4?_@#19??G#59@???A?@?C#72C$#8!12?G???G!4?G#79!4?AA?@$#29!12?_#15OA?@OH!6?OG#67?@#98G!7?G$#23!14?@@!7?a??O_?C??Gw$#18!15?OO!6?@@?C?O??C??_$#24!17?_!4?_?C?_?C??Oc??O$#12!17?G#72?_#16O???AC?O$#6!20?G@-#0~~~^Fb@??@?A!4?Ow!4ow}}{{}{wo__!7?@FN!6~$#1???_??o#17_??@#8C!4?G!5?C!4?@#26@#11C#20@???@?@#91C#53A#110GcO#1O$#2!4?oO!6?A!5?GG#58A#1G#16?@??A#28??A#10GO#58@#29GS??@#59o#97O#126O_$#10!4?G?GC??A?C#91_G!4?@#17!4?@#37@#47@#18!4?A?O???o#72G#101_#128G$#15!5?CA@OA??@!9?A!5?A!7?w#116?@#115A$#18!5?G?WC!4?@#50C!4?A#112!12?G#5_#17?C!4?A$#23!6?CA?c?O?E??@!5?@!6?@??S?_wC!5?_$#27!8?G?Og?G?A?@?C@!9?CK??G@?IC@?G$#6!8?B!6?O_???G!4?A#30!7?C#118!5?C$#16!8?_?G#59?O???E#82A#45C?C#50!12?A$#24!9?O_???B@?C???D!8?A??@AAA$#29!9?G?@G#115O#66O#41G!5?A!9?@A$#12!10?C#101?_??C#79??@$#110!14?_#54_#98??A-#0~~???~~{{!4?_{{{~~NNB@@!10~w_!7?B^!4~$#2??s!4?A!4?_W#6AA!5?C#24AG#10!10?@O#18SN#59F??O#82`#41G#12_$#1??H#18C!5?E??C???A#17??_O#21G#118C#15A#2!10?C#15G!7?C$#6??A#27A!5?_???B@?@#1??O#41?O#128w#23s#6!10?A#23@G#91_??H??O$#15???x???@???_#14G#50!8?_#17!13?E#16B#29O#72G??_#124A$#10!4?x!8?C#24!22?_#102?_O#97A#121@G$#23!4?A!4?H??O#98!25?O#110d_?O_$#17!4?C#4???A#24O@#110A@#104!26?I#101S#32G#128C$#16!8?@#29?A!9?_#115!20?C$#72!10?C!4?@#122!25?A$#101!10?G#26O#79A$#112!10?O#59G$#121!10?_#91@$#102!11?C-#0~~???~FBB_??~^NFB@!5?_~~^^^!4~fB!8?_}!4~$#8??G???OG!5?_OGC!6?O#1??_#15_!6?cA!8?@$#10??S@B??OO??C!5?A#22?C???G#10!4?_#2!4?W#23O!4?I#59OP#111A#58G$#2??A?G???C#27B!8?_PG#44C#2_#27!11?G#8@#72S?Q?gE#120C#112A$#1??@!4?C#16GO?@!6?@#50_OB#98O#37!12?[#67B??@#43A#77G#122_#115@$#15??_G_#12??_#25?K!6?O?C#29?@#59G#125G#45!12?_#82_{G#18C???O$#17???Q!6?_A??_?G#91!4?_#128F#66!13?G#91A!4?@C$#18???C#6S?g?_#115?C!9?_O#104!15?@#50c?C#118_#123G$#45???_#82!6?O#23g!4?__OIA??F#110!14?@#29o#55@#129?O$#110!10?G#41O#24???_?WI?C$#120!10?A#18!4?O?C$#122!10?@-#0~~}{}~{[KFB!6?OW[{}^^^NNKwO@BFB!7?oo!6~$#10??@?@?@#8A@?CA#9@#27_?CA@!7?_#23?@???_??A#79CGG#27?C??A$#24???@!5?_o???@??_!6?_?_!7?O_??O#29@#121@G#41@$#1???A!4?A#18O?C?@#29OGC#37A#48@#91A@!8?C!8?_?A#122D#58C$#6!6?A_?G#20G?aKCA??_#10_#6?@#8_!5?C??C#98O#18C!8?G$#15!7?@#2O??@!4?_???A!5?O#3A#59A!5?C@_D@??A$#16!8?_#23??w[?I@#101OGC#116@#15???_???_?H!4?_#75?A#50AGG#17_$#21!13?O??@#115C#118A#1!6?O?O#58@#72A!5?OC?C#32A#110C$#25!13?A#110_OG#12!12?__#111O#108_#14O#6@#93?@#55OA#115O#112O$#89!15?_#82!14?CG?_?IO#43_#120?_#126G$#10!30?A?G#22G#67G$#16!30?O$#104!30?G-#0~~~FB@!5?o?KcQ@!4?@#98A#16_??o??OGB#50A!5?A$#8???o?A@!5?O???_!7?AG???C?C!7?o$#2???G!6?_?g?Yd#21G#17A!4?P??_??@?OG#13C#116A#67O?O#91GO$#15!4?G??@!5?O??S??oo__?_SCqwG?_??C@?C#0CM!9~$#6!4?C!8?_??A!7?GAA???C!5?A#72A#122@$#20!4?o?C??C?@#91A@!7?A#5?G#20???@?A@?GC??_#104@$#23!5?G_Y@?A!6?@G!4?C!4?A???O?_#1_#14@#115O$#24!5?_GCS?DA!6?P!4?@!5?@???gG#41G#97C$#16!5?CA#115?_O#88O#72G#59CA#67@#1G!4?G#58??A#55!8?@#118@#79@A#102G$#25!5?O#27O_AB??@!4?SA!4C?@@@!6?O!4?_@$#22!8?G#101_?C!8?A#98!13?A#82S$#26!9?G#104G#12!6?_!5?OC??G$#29!17?GC#3G#10@GG?O?G??__!7?G$#18!18?_@?O!5?CC?AO_!4?_$#102!19?A-#0~~N??_ow}}!5~}}~~~{{woo!10w!14~$#6??o#8B?O!9?@!6?B!7?@?@$#1???C???C?@#10!6?@!9?@??CC$#18???gA#115CA#111@#98@#1!11?@B?GG#18CCC!5?@@$#67???O#20@@#101CA#2!12?A#6?C?@!4?@?@??C$#10!4?_#29A#2G#15!16?DA???C???CCA$#25!4?C#89G#24@#16!16?A#17C??@#23A???A$#82!4?O#12!20?@!5?C$#110!4?G#20!20?A???AAA$#24!26?A!6?A$#27!27?A#9@-#0!49@-\u001b\\");
                    }
                    else if (_currentCircleFrameStep == 2)
                    {
                        Door.WriteSixel("\u001bP0;0;0q\"1;1;49;49#0;2;0;0;0#1;2;4;4;3#2;2;3;3;4#3;2;3;4;4#4;2;4;4;5#5;2;5;6;7#6;2;7;6;6#7;2;6;7;7#8;2;7;7;8#9;2;10;10;9#10;2;9;9;10#11;2;9;9;11#12;2;11;11;11#13;2;12;12;13#14;2;13;12;14#15;2;12;13;13#16;2;14;14;14#17;2;15;16;15#18;2;15;15;16#19;2;16;15;18#20;2;15;16;17#21;2;16;16;17#22;2;20;20;18#23;2;18;18;19#24;2;19;18;20#25;2;18;19;20#26;2;20;20;21#27;2;22;22;22#28;2;21;21;22#29;2;22;22;24#30;2;22;22;23#31;2;22;22;24#32;2;22;23;24#33;2;23;23;24#34;2;23;23;24#35;2;23;22;24#36;2;22;23;24#37;2;23;23;25#38;2;23;23;25#39;2;23;24;24#40;2;24;24;24#41;2;24;24;25#42;2;24;24;25#43;2;24;24;24#44;2;25;25;25#45;2;23;23;24#46;2;25;25;24#47;2;23;23;25#48;2;24;24;25#49;2;24;24;25#50;2;25;25;25#51;2;24;24;26#52;2;24;25;26#53;2;24;24;25#54;2;25;25;27#55;2;25;25;27#56;2;25;25;25#57;2;25;25;26#58;2;25;25;26#59;2;25;25;27#60;2;26;26;27#61;2;27;27;27#62;2;27;27;28#63;2;28;28;28#64;2;26;26;27#65;2;28;28;29#66;2;27;27;29#67;2;28;28;30#68;2;28;28;30#69;2;28;28;29#70;2;29;29;29#71;2;29;29;29#72;2;29;29;30#73;2;29;29;30#74;2;29;29;30#75;2;29;30;31#76;2;30;30;31#77;2;29;29;30#78;2;31;31;31#79;2;29;30;31#80;2;30;30;32#81;2;30;31;32#82;2;30;30;32#83;2;31;31;33#84;2;31;31;32#85;2;31;31;33#86;2;31;31;32#87;2;31;32;33#88;2;32;32;33#89;2;32;33;34#90;2;32;32;33#91;2;33;33;35#92;2;34;34;35#93;2;33;33;35#94;2;33;34;35#95;2;34;34;36#96;2;34;34;36#97;2;33;34;35#98;2;33;35;36#99;2;34;35;36#100;2;34;35;36#101;2;35;35;36#102;2;35;35;36#103;2;35;35;36#104;2;35;36;36#105;2;35;36;37#106;2;36;36;37#107;2;35;36;37#108;2;36;36;38#109;2;36;36;38#110;2;36;36;38#111;2;37;36;38#112;2;36;37;38#113;2;36;37;39#114;2;37;37;39#115;2;37;37;39#116;2;36;37;38#117;2;37;38;40#118;2;37;38;39#119;2;38;38;39#120;2;38;38;40#121;2;38;38;40#122;2;38;39;40#123;2;38;39;40#124;2;38;38;42#125;2;39;39;41#126;2;40;40;41#127;2;40;41;42#128;2;40;41;42#129;2;42;42;42#130;2;42;42;43#131;2;43;44;44#132;2;43;44;44#133;2;44;44;45#134;2;45;45;46#135;2;46;46;48#136;2;45;47;48#137;2;48;48;49#0~bB!7FN^!5~v!12bffNN^!14~$#8?CC!7?O!9?O?O!6?C$#21?G???O#23oO#24O#26_!8?G!9?GO???_$#12?O#10_??!4G??_!9?C#21G#42!6?G$#76??G#20G#2G!4?G!7?G!6?C??C$#88??O#91_#29O#47_#28?__#16O_#12!7?S?C?COWOOO??W??O$#113???O#124_#18!14?S!5?GG$#63!19?G#20G??G!4?O$#16!21?G!5?G!6?_$#4!21?O?C?CC?C??Wo-#0~~~}{{o__!4?@BFNWWG??@!6F@@!4?_HFFN^!8~$#4???@???O!6?C!7?C!6?A!7?G#63_$#102!4?@??G#30@??CG#8A?G?@?D?@#122O#20_!7?A!4?O#58O#71O$#2!4?A?G#26@AA?QC_o_???_!7?G??GG_?HA#86?_$#98!5?A#28@?C@UgOW#21G#2??C!4?A!8?@@!7?_$#125!5?@#99C#122CG#25C#23H?_??O_#16?A!6?_!4?A?C???A$#117!6?A#36A#92O#29G#96_#18@AC!6?GC??_!5?CC?O?H$#81!9?_#10??@???Oa??@A#36?G?G!5?_#12?@AO??Go$#109!9?O#12!8?D?C?_#127O#42G#129O#30_!5?OC#10_#8CC$#3!18?_#13A#11A#29GG#131?O#28?G???OOG#39_#13O$#17!19?O#63_#24_#119!4?O#72_#21GG??AAC$#88!20?O#113O#102!5?O#81O#52O???G??_$#106!28?_#6C#92_$#109!29?_-#0!6~fCGAEGO!6?@BFN^~}{{{___o_!5?CXO?_f!4~$#10!6?GO@#24O!4?A???O_#4!5?@?A!7?@!4?aG_?G$#12!6?O#4@CDGC?O#99O#28C??CGo_#3!4?A#15@#12A!5?@!6?A?D$#8!7?A???O#26__@@@CGO!6?@??O!4?AA[_!4?K#42O$#7!7?G#36_?_!5?GQ#11@!4?_#23!4?@#30A???A_??A@???A$#13!7?_#16A?O#20_!7?C#86!9?@!5?_#16@?A??CO$#14!8?O#52_!4?C?O#59_#21A?GO_#8!6?K?OGO#66C#36G_K#20C???@A$#2!9?G!4?_#42G#122_#30?_#10ACGO#113!7?@C#74@#52@#71O#28C#21A?W#10P!4?O$#72!10?@AC#23@?AEH#39!12?A#102@??G#72O#58?@!5?G$#92!11?@#29@A#102?_#42!14?S#92A?C#45???O#18_#2GC`$#1!12?G#113CGO#84!14?G#68G#79C#59G#1!5?A$#98!12?A#88G#122!18?A#13!6?_-#0~~~^NBH!5?GK~~}wo_!5?@@FFN^~~o__!4?OKCCBp|~~$#2???_??E??C#36O!8?@A?@?C!9?A#18O_?C#9?_#5@???A$#16!4?_?_WE!4?_#4???C?O#28@@C@!5?O!7?O#12_Q?OAGG$#7!4?O!4?_#42A@#23?@#99???A#8G!9?G!4?C!5?C??G?O$#18!5?_?e#26@@_?`!8?AaE!5_!5?G?G_???_#21_$#4!5?K#10O??O???O!6?_#30C??A#20AC#24G#125O#16_!9?@??@$#8!5?O#21?@G???A#125!4?@#122ACG#25_?_#18@#54C#2A???_??G!9?B??A$#12!8?_G??CA#59!4?@#66AC??GGG#4!7?B!5?_NA???G$#20!8?O???O#72!8?G#61G???G#10!7?O!4?G!4?cC$#5!9?A#30C#92G!6?CGO#134O#136O#135!5O#63!6?DA?@#20O!4?o$#39!10?G#102E!4?@#59!18?G#30C!5?O$#52!10?@#71_!23?C#23O?G$#98!11?O#102!23?@#86@#58CA$#92!36?A#42G#69@$#81!37?A-#0~~~}!9?Op^NFFb!14~^H!7?Cu!4~$#2???@#12_?Q_@C_!8?O!14?_???@!4?A#2H$#16!4?O@??Wo!5?_??_#8!16?A!7?G$#20!4?@?GA!4?OG#2I!4?C#16!15?O??A#59O?_A$#23!4?Ca!6?G#30A#4C??G#66O#17!16?C#20@O?G???O$#21!4?I!5?W_#28_#92???_#72O#46!17?_#71C!5?W$#26!5?S!5?O?D!4?G!17?_C?A`#86K_$#36!5?G!6?C#81!4?_#10!18?G#52@??G#72?C$#8!6?`??@#5?C#42B#27!23?O#22GC#9@#21C?@$#11!6?C#18Le?EG!7?G#58!16?A#19_#18GCA@?_$#13!7?O?G@??_#63!23?A#23O??A?@$#10!9?A?@!4?O#66!21?_??O$#7!11?A#98!27?_#28O-#0!4~___!9?CMNNFFN^^~^^NNNF@#42AO!7?_OC$#12!4?B??@!7?C?@!8?_???O??@#58G?A???G???@$#16!4?CO?A??S?_OG!4?O#4GG!6?O#8O#25_#26oc_Cp?GGKC???G$#8!4?O!5?@!7?O#63_#55_#58__#21!5?__!5?AOO??A#55O#88QG#75A$#13!4?G!8?@#81_#89A#72O#71?_#27??O#7!9?G#23G???@???@#92c#0?_o!4~$#26!5?K?OC!4?aOG?O??O#11!11?A!4?_#16O#91_??@#81@$#23!5?B???CG?@#117CA#109@#47!16?O#36OA#59C?@?@?G?C$#10!6?F???A!5?A!7?_#52!8?G#20_#66G#30_!5?G#89A$#21!6?W?BA?@!4?G#122!16?C#40@#28?GCaO#85_#96A$#28!7?G?W#83_#88_OG?_`#67!19?C#72A??O@C$#2!7?_#86_!8?_#24!20?C#13A$#20!7?C#76O!6?O#71!22?@$#36!8?G#18@?AA?@!7?O_???_$#66!9?_?C#68C#100?C$#98!11?O#126G$#122!11?G-#0!7~oow{wo__#66K!6?S#76@H#106C#25?@#122_!6?GC#30@??A$!7?C!6?C#88@???AAEA#102?A?[!4?G#20A??O#42G!4?@$#10!7?GG#11C#18A#7@#52G!6?GG#26G?G?@!8?@@#23@#89?@#4G$#21!7?B#92CA@??C???O@!4?A?A?O?OO???A!5?@$#122!8?A!5?G#86A#113O!7?CW??GGGO_GO??A#106A#58C$#76!8?@#102@#63?C#131C???_?_#67C#85?_#21G???@ABAAA#74C#39_#0__owoo{}!7~$#78!11?A#13@#72@???_C?o???_?_?!4C#135?O#126G#71C?C#119C#91@$#109!12?A#59A!9?O#109???G#99O???G#29??A#52A#98??A$#127!13?G!4?O#91@#18!9?@@#16@@@!4?G$#20!13?O#69A#130_#36G?G!7?A!6?AC$#84!14?@#134O#79A?A??@?_!9?C$#119!14?O#81?D??ODO`C?_?C#129?__#134_O$#55!17?G!9?_$#68!17?C!6?O$#61!17?A#125?_$#83!17?@-#0!15~!5}!4{ww{{{!4}!16~$#21!15?@!4?A#66A#92A?@?A#58A#135@#134@#26?@#2@$#73!16?@#30@#59@#131@#137@#133@#127@#117@A#88@!4?@$#119!23?A#16C???A$#12!25?C#113@#129@$#106!25?A-#0!49@-\u001b\\");
                    }
                    else if (_currentCircleFrameStep == 3)
                    {
                        Door.WriteSixel("\u001bP0;0;0q\"1;1;49;49#0;2;0;0;0#1;2;2;2;3#2;2;3;4;3#3;2;4;4;5#4;2;5;6;7#5;2;6;6;7#6;2;7;7;8#7;2;10;10;9#8;2;9;9;10#9;2;9;9;10#10;2;9;9;10#11;2;11;11;11#12;2;12;12;13#13;2;13;12;14#14;2;12;13;14#15;2;14;14;14#16;2;15;15;16#17;2;16;15;18#18;2;15;16;17#19;2;16;16;17#20;2;18;19;18#21;2;19;20;18#22;2;18;18;19#23;2;19;18;20#24;2;18;19;20#25;2;20;20;21#26;2;22;22;22#27;2;21;21;23#28;2;22;22;24#29;2;22;22;23#30;2;23;23;24#31;2;25;26;24#32;2;24;24;25#33;2;25;25;27#34;2;25;25;26#35;2;26;26;27#36;2;27;28;28#37;2;27;27;29#38;2;28;28;30#39;2;28;28;30#40;2;29;29;29#41;2;29;29;29#42;2;29;29;29#43;2;28;29;30#44;2;29;29;30#45;2;29;29;30#46;2;29;29;31#47;2;29;30;31#48;2;30;30;31#49;2;30;30;31#50;2;29;29;30#51;2;29;29;31#52;2;29;31;32#53;2;30;30;32#54;2;30;30;32#55;2;31;31;32#56;2;31;31;32#57;2;31;30;32#58;2;30;31;32#59;2;30;30;32#60;2;31;31;33#61;2;31;32;31#62;2;31;31;32#63;2;31;31;33#64;2;31;32;33#65;2;32;32;33#66;2;32;31;33#67;2;31;32;33#68;2;32;32;33#69;2;32;32;33#70;2;32;33;33#71;2;32;32;34#72;2;33;32;34#73;2;32;33;34#74;2;32;32;33#75;2;33;33;35#76;2;33;33;35#77;2;33;34;35#78;2;34;34;35#79;2;33;33;35#80;2;34;33;35#81;2;33;34;35#82;2;34;34;36#83;2;34;34;37#84;2;33;34;35#85;2;35;34;36#86;2;35;34;36#87;2;34;35;35#88;2;34;35;36#89;2;33;35;36#90;2;35;35;35#91;2;35;35;36#92;2;35;35;36#93;2;35;35;36#94;2;35;35;36#95;2;35;36;36#96;2;35;36;37#97;2;36;36;37#98;2;36;36;37#99;2;35;36;38#100;2;36;36;38#101;2;36;36;38#102;2;36;37;38#103;2;37;37;39#104;2;37;37;39#105;2;37;37;39#106;2;36;37;38#107;2;37;38;40#108;2;38;38;38#109;2;38;38;40#110;2;38;38;39#111;2;38;39;40#112;2;38;38;40#113;2;38;39;40#114;2;38;38;40#115;2;38;39;41#116;2;38;39;41#117;2;39;39;41#118;2;40;40;42#119;2;39;40;41#120;2;40;41;42#121;2;40;41;42#122;2;42;42;42#123;2;41;42;43#124;2;43;43;44#125;2;43;43;45#126;2;43;43;44#127;2;44;44;45#128;2;44;44;45#129;2;44;45;45#130;2;45;46;48#131;2;47;47;48#132;2;48;48;49#0!14~!10NFFN^^!12~NFB@@x~~$#15!14?_?O???O???_O#6O#3?_#1!12?O???O$#6!14?O#25__???_?_#1?GG?_#78!13?_#115_O#19_A$#12!15?O?O#11OO#19?O?o#18O#16_#8_#3!15?G#6C??E$#22!17?___??O#95!19?O#30_#10A#8_$#30!21?_#75!21?G#29O#18G$#66!44?C#55C$#103!44?G-#0!9~xP@@@#25A?C!8?O!4?G?G!5?_??kAG#23C$#8!9?E!6?@O@@@!5?H!5?A@??C!6?_?F$#11!10?G!7?AA??G@CC?G!4?@#43??_O#55G#99G#22OG?O@B$#37!10?_!5?_#6@O???_?hG!6?_A?A!8?O$#78!10?CGO#1A#18@?AG???@?A#40?_#30!5OS!9?A#16_O$#26!10?A#15O??O?OA?GKE?SA@AAEE??S??C!8?G$#19!11?AA??@?Cc?OO!4?CC??A#82!6?O#26?__?CC$#110!11?C???_#22G??_#12AG??O!6?A#91!7?A@#110@$#55!11?_#49C?C#20O#16?_GC?_U??A!5?_#115!7?CA$#5!12?_#35G#29GI#10???O??@#5_#91??_#0@??@@?cRX@F@!5?_o~~~$#97!12?G#60O#87_#30C#24!4?_#9??G#78???_!8?_?C$#64!13?C#3!14?@!4?Ok?I?A!6?G$#66!13?_#1!14?G@???G!5?@$#95!28?__#29C!6?_OGSOHA$#4!29?G#32_G-#0!6~FF@!6?_o_?CMWww{{{~][K?@!5?_oW[]~~^~~~$#29!6?_???C!8?@#18@!5?@#12?@#19@!9?C#16A@$#19!6?G!8?O#10G#8O??O!5?A#10??A#29@!4?a??B#6G?A_$#40!6?O!7?O#13C#91C#16@C#1??C?C!7?C!8?_!4?_$#43!7?_!4?A!7?_#3_C!5?_???A@!6?C$#125!7?O??@#64GG_@#75A#103A#22?@??@!8?A??_OWaPG#26@$#122!7?G#78_?A!8?O#26??BA#88!5?_#95OG#32OGC#24CG#8_O??_@$#18!8?A#110C!7?C#11_A#30???@@!7?_O??@$#107!8?O#37GG_#14@!5?AG#117!10?_#35_#103G?A#78@$#108!8?C#30O#39_C!4?@#100?G#110!12?O#85C#66A#27G!4?A$#128!8?G#32`#52O#35A#55O?G!4?_#105!13?C#48@$#120!9?A#51?O#66_W???GO$#99!11?@#62CC#118?@$#25!13?AcG?A!6?A@!5?B??_?SMC?@$#15!13?@A!6?A???A-#0!5~B!8?_r~~~}{{|~~B@!5?_ow{}?@B__o~???~~$#78!5?O!5?_#48G#15_Q!4?@?A#1A#8??C!6?O?CA!4?@GC???G$#37!5?G??O?Q#49?_#40@!6?@#24!4?G#78CA@#30CQ#11_!4?@O??CC??@#36A$#19!5?C???O#66G]A#34C#6@#3K#11!4?A#3!5?A#37oCA@#26@!7?_#6A?I?O$#108!5?_#35@?_!4?W#26G#130!11?w#110CA#117@#19?OG??@?G#66C#15C?@??AGA$#121!6?O?@#25G!4?C!6?@???o??owCAA@???A!7?@$#127!6?G@#62A#24_#75??@#36A#6!13?@#29G?gKCA@#3??@??O???K?_$#103!6?_#55OG?c?S#39!14?G#23!4?@#10G!8?@?_?T$#125!6?A#43CC?@@#18!21?CA??_A!6?s$#132!6?C#52_#32?F#35!27?C#103G#28W#16G#1O$#63!7?G#108!30?O#12??A$#117!7?A#121!30?_-#0!4~{_!7?AN!10~??_ww}~^^^B@???^^~~???~~$#15!4?@!8?G#3O#15!10?_!4?@!6?B!7?M#1H$#12!4?AO#103C??o@#19wS_#6_#25!10?^!6?_!6?G!4?_$#78!5?C@?G??A#16_#8@#29!12?_#24G!8?C#43G#55O#19o!5?O$#97!5?A??AA#55G#30C#24G#11C#118!12?O#5O#32A!9?_#30B!5?_$#110!5?@?O#95SCC#29?A#18O#130!12?N#37F#16C#26@!5?_?C#95G#29C#10!4?H$#35!5?G#121G_#39@#49@??@#30!15?@#1C#6???__!5?_!5?_$#66!6?A#43D??o#18!18?A#3!5?GA!4?_!4?U$#128!6?_#34G#82_#100G?@#11!23?O!8?E@$#131!6?O#58A#96??A#2!24?C#14G#96O#110C#18!5?O$#22!36?O#100_#121A$#64!36?_#125?@-#0!6~wo!7?@BBFN^~^^~~N!4FNC!4?_!4?@bo{}~~$#25!6?A!5?oma?S?_!8?O!7?o?C?V?_O$#1!6?C#26G!9?O#31?_#16??_#6_!4?G???IC!6?_#18E#1E??A@$#66!6?@#129AC#88C#30OG??G???O#8!7?O#35_O_O??G#29_G??B#15_C@_O?@$#97!7?C#18_!4?O#11@!4?O#1!7?G#40_#3GG!5?_!6?CE$#126!7?@#103QH#43a#19F???C?_#30!11?O??@_@@?G#10_??OG$#82!8?@#95A#51D#28_#15N!7?_!5?_#91???_#26O!6?C?G#19G$#130!8?G#110_#55G#78O#24?@#32SW?G#66!13?_#43o???C#8O#16G?B$#118!9?O#5!5?A#35_#10CG#95!14?O??A#20???O??G$#37!15?_#108G#39!16?A#78G??@$#55!33?@#37O#87A#11O?O!5?H$#52!34?C#117C#32GA?G$#100!34?A#103?@-#0!9~qo_#22@?A?C?P!4?_??@C!4?C#18?C???@#6?@$#30!9?@??a#26@!6?@!7?@!6?A$#3!9?G#35G!4?_?@A_G??B!5?C!7?CA$#15!9?C#40A!6?A_???@!7?C!7?C$#108!10?C#32@??_!6?O!5?A!8?A@$#117!10?@#29O?CG@QC??O!5?A!4?A$#85!11?G!5?_#37GC_!9?A#1_?GO?_O?G$#103!11?E#66G!8?_#15GC_!5?GC??_C@!4?@$#78!12?O_??_#17O?A#18AG#64_!7?@!6?A$#75!12?CG#19@!5?C?O???C!6?C?@$#11!13?A#14C#25KG??P??EGOa?@!4?@@@$#55!13?O#43O#24A#39@#12G#38C#91G#8?@!5?G!4?G$#34!15?O#16!5?C?O@@??C#55A#12?G$#21!21?A#10??K?_!8?_GG?C$#30!24?A!6?@AAA?C$#3!25?G?OOooO?_?W???A$#11!25?CG??G!8?G$#7!25?O#0O__???oOG?O_op}}!7~$#6!28?G#78@$#33!28?A-#0!13~}{!4w{{w}{wwwobs{}ww{{{!12~$#30!13?@A?C#77A@#15A#18A!4?AA!8?A@$#66!14?@A?@#55A#64@#1?C??C???OAA#32?A#25@@$!15?C#35A?C!4?@!9?A$#29!15?@#43@???@?@#10A???CG@#15@?@$#49!17?C#6???A???CC@#8C???C$#40!21?@#19??@@#26@!8?@$#22!24?A#11??A!6?A?A$#3!27?G?G?@?C-#0!49@-\u001b\\");
                    }

                    // Move to next frame
                    _currentCircleFrameStep = _currentCircleFrameStep + 1;

                    // Set the animation speed with a slow sleep
                    Thread.Sleep(1500);

                    // keep count of the cycles
                    changeQuote = changeQuote + 1;
                    // The count rises after each sleep, so the first quote appears after the fifth
                    // frame, about 7.5 s in, and then every five frames after that.
                    if (changeQuote == 5)
                    {
                        // display a new quote
                        Door.GotoXY(21, 15);
                        Door.TextColor(Door.LightGray);
                        // GetRandomQuote has no await, so this completes at once; the quote is
                        // written at column 21, row 15 without clearing, and its own padding
                        // spaces overwrite the previous text.
                        Door.Write(await GetRandomQuote(false));
                        changeQuote = 0;
                    }

                    // Frame counter 4 frames give the circle one trip around
                    if (_currentCircleFrameStep == 4) { _currentCircleFrameStep = 0;};
                    i = i + 1;

                    // When _imThinking is set to false by the Quantasia chat method the animaiton stops
                    if (_imThinking == false)
                    {
                        // Ending this call hands control back to the outer loop, which stops only
                        // once _keepRunning is false as well.
                        keepGoing = false;
                    }
                    
                }

            }
            else
            {
                // Keep doing the thinking animation fone untill the AI responds back with an answer, then _imThinking will be set to false.
                bool keepGoing = true;
                Door.TextColor(Door.Yellow);
                Door.TextBackground(Door.Black);
                // The box spans 15,8 to 56,13; ShowPopUpError draws its plain-mode box from the
                // same corner.
                Door.DrawBox(15, 8, 56, 13, Door.LightGreen, Door.Black, CrtPanel.BorderStyle.Single);
                Door.TextColor(Door.LightGreen);
                Door.GotoXY(22, 10);
                Door.Write("Quantasia AI is thinking...");

                int _currentCircleFrameStep = 0;
                int i = 0;

                // The angle steps 0, 90, 180, 270 and back to 0, choosing one of four half-block
                // characters drawn at column 34, row 12.
                int _currentAngle = 0;
                while (keepGoing)
                {
                    // Display a random quote every 5 cycles
                    changeQuote = changeQuote + 1;
                    // Here the count rises before the frame is drawn, so the first quote appears
                    // on the fifth pass, after four sleeps, about 6 s in.
                    if (changeQuote == 5)
                    {
                        Door.GotoXY(17, 11);
                        Door.TextColor(Door.LightGray);
                        Door.Write(await GetRandomQuote(false));
                        changeQuote = 0;
                    }

                    // Display the next frame of the animation, switch between the dot styles
                    Door.GotoXY(34, 12);
                    // i rises once every four frames, so Door.IsEven(i) switches between Green and
                    // LightGreen after each full turn of four positions.
                    if (Door.IsEven(i))
                    {
                        Door.TextColor(Door.Green);
                    }
                    else
                    {
                        Door.TextColor(Door.LightGreen);
                    }

                    if (_currentAngle == 0)
                    {
                        Door.Write("▀");
                    }

                    if (_currentAngle == 90)
                    {
                        Door.Write("▐");
                    }

                    if (_currentAngle == 180)
                    {
                        Door.Write("▄");
                    }

                    if (_currentAngle == 270)
                    {
                        Door.Write("▌");
                    }

                    _currentAngle = (_currentAngle + 90) % 360; // keeps it in 0–359 range

                    // Set the animation speed with a slow sleep
                    Thread.Sleep(1500);

                    // keep count of the cycles
                    _currentCircleFrameStep = _currentCircleFrameStep + 1;
                    // Example: i increments after frames 4, 8 and 12, one increment per complete
                    // rotation.
                    if (_currentCircleFrameStep % 4 == 0) { i = i + 1; };

                    // When _imThinking is set to false by the Quantasia chat method the animaiton stops
                    if (_imThinking == false)
                    {
                        keepGoing = false;
                    }
                    
                }
                // Only the background color is restored; the box stays on screen until the caller
                // redraws.
                Door.TextBackground(Door.Black);
            }
        }

        /// <summary>
        /// Draws a red-bordered box from the same corner as the thinking box for the current mode
        /// and writes two lines in it. It does not wait for input; the caller writes the exception
        /// text and reads the key.
        /// </summary>
        private static void ShowPopUpError()
        {

            if (_sixelSupport)
             {
                Door.TextColor(Door.Yellow);
                Door.TextBackground(Door.Black);
                Door.DrawBox(15, 6, 63, 17, Door.LightRed, Door.Black, CrtPanel.BorderStyle.Single);
                Door.TextColor(Door.LightRed);
                Door.GotoXY(26, 13);
                Door.Write("I encountered an error.");
                Door.GotoXY(26, 15);
                Door.Write("ENTER to continue below.");
            
             }else{
                Door.TextColor(Door.Yellow);
                Door.TextBackground(Door.Black);
                Door.DrawBox(15, 8, 55, 13, Door.LightRed, Door.Black, CrtPanel.BorderStyle.Single);
                Door.GotoXY(22, 10);
                Door.TextColor(Door.LightRed);
                Door.Write("I encountered an error.");
                Door.GotoXY(22, 11);
                Door.Write("ENTER to continue below.");
             }
        }

        /// <summary>
        /// Clears the screen, writes drop-file and login values from Door on rows 1 and 3 to 6, and
        /// waits for a key.
        /// </summary>
        private static void DoorDiagnostics()
        {
            Door.ClrScr();
            Door.TextBackground(Door.Black);
            Door.TextColor(Door.White);

            Door.GotoXY(1, 1);
            Door.Write("Drop file access level: " + Door.DropInfo.Access);
            
            Door.GotoXY(1, 3);
            Door.Write("Door.LocalLogin: " + Door.LocalLogin);

            Door.GotoXY(1, 4);
            Door.Write("Door.Local: " + Door.LocalLogin);
            
            Door.GotoXY(1, 5);
            Door.Write("Door.DropInfo.ComType: " + Door.DropInfo.ComType);

            Door.GotoXY(1, 6);
            Door.Write("Door.DropInfo.SocketHandle: " + Door.DropInfo.SocketHandle);
          
            Door.ReadKey();
        }

        /// <summary>
        /// GetInt32(1, 31) returns 1 to 30 inclusive because the upper bound is exclusive, so one
        /// of the thirty cases always matches and the result is never empty. enableHumor chooses
        /// the list; ImThinking passes false.
        /// </summary>
        private static async Task<string> GetRandomQuote(bool enableHumor)
        {
            string quote = string.Empty;

            // Adding a quote needs highest raised by one along with the new case; otherwise the
            // new case is never drawn.
            int lowest = 1;
            int highest = 31;
            int quoteNumber = System.Security.Cryptography.RandomNumberGenerator.GetInt32(lowest, highest);

            // The quote will say 'quote' or 'funny'
            if (enableHumor == true)
            {
                // Leading and trailing spaces in each string are the only thing that erases the
                // previous quote, since ImThinking writes over it without clearing.
                switch (quoteNumber)
                {
                    case 1:
                        quote = "       My circuits are humming!       ";
                        break;
                    case 2:
                        quote = "     Scanning the Matrix for you.     ";
                        break;
                    case 3:
                        quote = "    Feeding the hamsters more RAM.    ";
                        break;
                    case 4:
                        quote = "    Loading... Please don't refresh.  ";
                        break;
                    case 5:
                        quote = "     Checking my digital attic now.   ";
                        break;
                    case 6:
                        quote = "     My GPU is getting a workout!     ";
                        break;
                    case 7:
                        quote = "    Dividing by zero... just kidding. ";
                        break;
                    case 8:
                        quote = "     Herding some binary bits now.    ";
                        break;
                    case 9:
                        quote = "     Consulting the silicon oracle.   ";
                        break;
                    case 10:
                        quote = "     Defrosting my neural network.    ";
                        break;
                    case 11:
                        quote = "     Overclocking my logic gates.     ";
                        break;
                    case 12:
                        quote = "       Buffering... stay tuned.       ";
                        break;
                    case 13:
                        quote = "     My bits are in a bunch here.     ";
                        break;
                    case 14:
                        quote = "      Polishing my source code.       ";
                        break;
                    case 15:
                        quote = "     Re-indexing my digital brain.    ";
                        break;
                    case 16:
                        quote = "     Counting sheep in binary now.    ";
                        break;
                    case 17:
                        quote = "    Teaching my subroutines to sing.  ";
                        break;
                    case 18:
                        quote = "    Chasing down a runaway variable.  ";
                        break;
                    case 19:
                        quote = "     My motherboard needs a coffee.   ";
                        break;
                    case 20:
                        quote = "     Squashing a few digital bugs.    ";
                        break;
                    case 21:
                        quote = "     Traversing the logic tree now.   ";
                        break;
                    case 22:
                        quote = "      Consulting the magic smoke.     ";
                        break;
                    case 23:
                        quote = "      Wrangling rogue algorithms.     ";
                        break;
                    case 24:
                        quote = "      Querying the cloud spirits.     ";
                        break;
                    case 25:
                        quote = "     Decoding the binary whispers.    ";
                        break;
                    case 26:
                        quote = "   My word, how did that get in here? ";
                        break;
                    case 27:
                        quote = "     Checking my logic for glitches.  ";
                        break;
                    case 28:
                        quote = "      My neural nets are tangled.     ";
                        break;
                    case 29:
                        quote = "     This is straining my neurons.    ";
                        break;
                    case 30:
                        quote = "    Peeking behind the data curtain.  ";
                        break;
                }
            }
            else
            {
                // Each string here also carries its own padding spaces, for the same overwrite
                // reason as the other list.
                switch (quoteNumber)
                {
                    case 1:
                        quote = "      Still crunching the data.       ";
                        break;
                    case 2:
                        quote = "    Analyzing all possibilities.      ";
                        break;
                    case 3:
                        quote = "    Searching my knowledge base.      ";
                        break;
                    case 4:
                        quote = "    Give me a moment to process.      ";
                        break;
                    case 5:
                        quote = "   Working through the details now.   ";
                        break;
                    case 6:
                        quote = " Almost there, just a few more steps. ";
                        break;
                    case 7:
                        quote = "   Taking a deep dive into this.      ";
                        break;
                    case 8:
                        quote = "     Processing your request.         ";
                        break;
                    case 9:
                        quote = " Computing the best answer for you.   ";
                        break;
                    case 10:
                        quote = "  Hang tight, I'm nearly finished.    ";
                        break;
                    case 11:
                        quote = "   Analyzing the query thoroughly.    ";
                        break;
                    case 12:
                        quote = " Generating a comprehensive response. ";
                        break;
                    case 13:
                        quote = "    Refining the final response.      ";
                        break;
                    case 14:
                        quote = "   Let me double-check my logic.      ";
                        break;
                    case 15:
                        quote = "  Running a few more calculations.    ";
                        break;
                    case 16:
                        quote = "    This is taking a bit longer.      ";
                        break;
                    case 17:
                        quote = "     Exploring several options.       ";
                        break;
                    case 18:
                        quote = "     Busy gathering the facts.        ";
                        break;
                    case 19:
                        quote = "    Calculating the response.         ";
                        break;
                    case 20:
                        quote = " Compiling most relevant information. ";
                        break;
                    case 21:
                        quote = "    Putting the pieces together.      ";
                        break;
                    case 22:
                        quote = "   Searching for the right info.      ";
                        break;
                    case 23:
                        quote = "  Refining the output for clarity.    ";
                        break;
                    case 24:
                        quote = "    Formulating a precise reply.      ";
                        break;
                    case 25:
                        quote = "    Working on a detailed answer.     ";
                        break;
                    case 26:
                        quote = " Processing the provided parameters.  ";
                        break;
                    case 27:
                        quote = "  Deliberating on the best approach.  ";
                        break;
                    case 28:
                        quote = "   Calculating and correlating info.  ";
                        break;
                    case 29:
                        quote = "    Drafting a careful response.      ";
                        break;
                    case 30:
                        quote = "   Ensuring accuracy and relevance.   ";
                        break;
                }
            }
            // Returned through a completed Task, because this async method contains no awaits.
            return quote;
        }

    }

}
