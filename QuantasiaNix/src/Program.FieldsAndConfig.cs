/*
 * Holds the shared static state of the Program partial class, along with the screens that read or
 * change its configuration. The state includes the two provider and service slots, chat histories,
 * sysop-menu cursor positions and two copies of config.toml. _config keeps every service, while
 * _filteredConfig keeps only the enabled ones. ImportModelsFromProviderList fetches a provider's
 * model list, pages it on screen, takes the sysop's numbers, hands them to ImportServiceTemplate
 * and reloads the filtered copy. SaveConfig writes one service back to disk and reloads both
 * copies, so any write must be followed by both reloads. Intro and ExitDoor draw the opening and
 * closing screens.
 */
using CysaLio;
using CysaLio.ReturnModels;
using QuantasiaNix.Models;
using QuantasiaNix.Utils;
using System.Text.Json;

namespace QuantasiaNix
{
    internal partial class Program
    {
        static bool _isBeta = false;
        static string _expireDate = "2026-03-09 00:01";
        static string _bbsName = string.Empty;
        static string _apiToken = string.Empty;
        static string PROG_VER = "1.81";
        static string _productName = "Quantasia AI Assistant";

        //Quantasia API
        static string _regKey = string.Empty;
        private static string _seedKey = "SEED_KEY_PLACEHOLDER";

        //Determines if we can see the SYSOP menu from the Quantasia BBS menu.
        static bool _isRegistered = false;

        //Determine if we skip the ascii screen with ANSI art.
        static bool _skipPromoScreens = false;

        //Show service provider name and response received.
        static bool _debugMode = false;

        //Enable/Disable SIXEL Images
        static bool _enableSixel = false;
        static bool _sixelSupport = false;
        static string _sixelResponse1 = string.Empty;
        static string _sixelResponse2 = string.Empty;

        //Provider
        static string _providerName = string.Empty;
        static string _providerApiKey = string.Empty;
        static string _providerUrl = string.Empty;
        /// <summary>
        /// Name of an environment variable whose value, when set, is used in place of
        /// _providerApiKey.
        /// </summary>
        static string _providerApiEnvironmentVariable = string.Empty;
        /// <summary>
        /// URL that ImportModelsFromProviderList fetches to list the provider's models.
        /// </summary>
        static string _providerPullListUrl = string.Empty;


        //Service 1
        static string _serviceName = string.Empty;
        static string _serviceProvider = string.Empty;
        static bool _serviceCloudProvider = false;
        static int _serviceMaxTokens = 2000;
        static string _serviceLLModel = string.Empty;
        static string _serviceTokenParameterName = string.Empty;
        static string _serviceTitle = string.Empty;
        static bool _serviceVerboseResponse = false;
        static string _serviceRequestString = string.Empty;
        static string _serviceReplaceCr { get; set; } = string.Empty;
        static string _servicePrependToFollowUp { get; set; } = string.Empty;
        static string _serviceFollowUp { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to true, unlike the verbose flag above it.
        /// </summary>
        static bool _serviceAlwaysPlainText { get; set; } = true;
        static string _servicePlainTextPrompt = string.Empty;
        static bool _serviceEnabled = true;

        //Provider 2
        static string _providerName2 = string.Empty;
        static string _providerApiKey2 = string.Empty;
        static string _providerUrl2 = string.Empty;
        static string _providerApiEnvironmentVariable2 = string.Empty;
        static string _providerPullListUrl2 = string.Empty;

        //Service 2
        static string _serviceName2 = string.Empty;
        static string _serviceProvider2 = string.Empty;
        static bool _serviceCloudProvider2 = false;
        static int _serviceMaxTokens2 = 2000;
        static string _serviceLLModel2 = string.Empty;
        static string _serviceTokenParameterName2 = string.Empty;
        static string _serviceTitle2 = string.Empty;
        static bool _serviceVerboseResponse2 = false;
        static string _serviceRequestString2 = string.Empty;
        static string _serviceReplaceCr2 { get; set; } = string.Empty;
        static string _servicePrependToFollowUp2 { get; set; } = string.Empty;
        static string _serviceFollowUp2 { get; set; } = string.Empty;
        static bool _serviceAlwaysPlainText2 { get; set; } = true;
        static string _servicePlainTextPrompt2 = string.Empty;
        static bool _serviceEnabled2 = true;

        //Used to toggle between real submissions or AI Talking to itself.
        static bool _activeChat = true;
        static bool _activeBot2BotChat = true;

        static string _lastbot2botPrompt = string.Empty;

        /// <summary>
        /// One history per service slot; each entry is a string-to-string dictionary.
        /// </summary>
        static List<Dictionary<string, string>> _chatHistory = new List<Dictionary<string, string>>();
        static List<Dictionary<string, string>> _chatHistory2 = new List<Dictionary<string, string>>();

        static string _responseIdLmStudio = string.Empty;
        static string _responseIdLmStudio2 = string.Empty;

        /// <summary>
        /// Keeps every service as written in config.toml, so SaveConfig's index refers to this
        /// list, not the filtered one.
        /// </summary>
        static Configuration _config = new Configuration();
        /// <summary>
        /// Keeps only services with Enabled set. Its positions can differ from _config's when any
        /// service is disabled.
        /// </summary>
        static Configuration _filteredConfig = new Configuration();
        /// <summary>
        /// Collects model names from the most recent list fetch; it is replaced at the start of
        /// each import.
        /// </summary>
        static ImportConfiguration _importConfig = new ImportConfiguration();


        //Quantasia Integration vars
        static bool _isWindows = true;

        //Used for the SysopMenu.
        private static List<string> _convo = new List<string>();
        /// <summary>
        /// Sysop-menu scroll state over _convo; the cursor line starts at 1.
        /// </summary>
        private static int _currentCursorline = 1;
        private static int _currentBottomOfConvoLine = 0;
        private static int _currentConvoIndexPosition = 0;

        static List<string> _chatSession = new List<string>();
        static string _unformattedChatSession = string.Empty;

        static string _cachedSearchText = string.Empty;
        /// <summary>
        /// volatile, so a change made on one thread is seen by other threads without locking.
        /// </summary>
        static volatile bool _imThinking = false;

        static CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();




        /// <summary>
        /// volatile for the same reason as _imThinking.
        /// </summary>
        static volatile bool _keepRunning = true;
        private static string _terminalName = "UNKNOWN";
        private static bool _lowLineCount = false;
        private static string _cachedInput = string.Empty;

        public static async Task ImportModelsFromProviderList(string provider)
        {
            _importConfig = new ImportConfiguration();

            Door.TextColor(Door.Yellow);
            Door.GotoXY(1, 22);
            Door.ClrEol();
            Door.GotoXY(1, 22);
            Door.Write($"Loading {provider} models...");

            string apiKey = string.Empty;
            // These are the services already configured for this provider, compared
            // case-insensitively. Models they already use are drawn in plain white instead of
            // highlighted.
            var providerFilter = _config.Services.Where(s => s.Provider.Equals(provider, StringComparison.InvariantCultureIgnoreCase)).ToList();
            // The key comes from the environment variable named by the loaded provider settings,
            // else from the configured key. This is the same rule as EnvironmentConfigReader.
            apiKey = Environment.GetEnvironmentVariable(_providerApiEnvironmentVariable) ?? _providerApiKey;
            bool delNo = true;

            // With a blank key, no Authorization header is sent at all.
            if (string.IsNullOrWhiteSpace(apiKey))
            {
                delNo = false;
            }

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    if (delNo)
                    {
                        client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", apiKey);
                    }

                    // A non-success status makes EnsureSuccessStatusCode throw, which lands in the
                    // catch below.
                    HttpResponseMessage response = await client.GetAsync(_providerPullListUrl);
                    response.EnsureSuccessStatusCode();

                    string responseBody = await response.Content.ReadAsStringAsync();
                    using JsonDocument doc = JsonDocument.Parse(responseBody);

                    Door.TextColor(Door.LightCyan);
                    Door.TextBackground(Door.Black);
                    Door.ClrScr();
                    Door.GotoXY(1, 1);
                    Door.Write($"\u001b[37;1m{_providerName} \u001b[36;1mModels:");

                    int y = 2;
                    int x = 1;
                    int yHalted = 1;
                    int index = 1;
                    string filter = "name";
                    // data[] is the list for OpenAI
                    JsonElement modelsToRead = doc.RootElement;

                    // The provider-name prefix picks the array and the name field: Ollama reads
                    // models[].name, OpenAI reads data[].id, LMStudio reads models[].key. Any
                    // other prefix treats the root itself as the array of objects with "name".
                    if (provider.StartsWith("Ollama", StringComparison.InvariantCultureIgnoreCase))
                    {
                        modelsToRead = doc.RootElement.GetProperty("models");
                        filter = "name";
                    }
                    else if (provider.StartsWith("OpenAI", StringComparison.InvariantCultureIgnoreCase))
                    {
                        modelsToRead = doc.RootElement.GetProperty("data");
                        filter = "id";

                    }
                    else if (provider.StartsWith("LMStudio", StringComparison.InvariantCultureIgnoreCase))
                    {

                        modelsToRead = doc.RootElement.GetProperty("models");
                        filter = "key";
                    }

                    // Entries are laid out in two columns at x=1 and x=40, on rows 2 to 19. That
                    // gives 18 per column and 36 per page before the pause.
                    foreach (JsonElement model in modelsToRead.EnumerateArray())
                    {
                        Door.GotoXY(x, y);

                        // GetProperty throws KeyNotFoundException if an entry lacks the field; the
                        // catch reports it.
                        JsonElement name = model.GetProperty(filter);
                        // Names are stored in display order, and this whole list is passed along
                        // with the sysop's numbers.
                        _importConfig.Models.Add(name.GetString()!);


                        if (providerFilter.Find(s => s.LlModel.Equals(name.GetString()!, StringComparison.InvariantCultureIgnoreCase)) != null)
                        {
                            // "D2" pads the number to two digits, so 7 shows as "07".
                            Door.Write($"\u001b[37m{index.ToString("D2")} {name.GetString()!}");
                        }
                        else
                        {
                            Door.Write($"\u001b[33;1m{index.ToString("D2")} \u001b[32;1m{name.GetString()!}");
                        }

                        y++;
                        index += 1;

                        // Trace: after the 18th entry y reaches 20 with yHalted 1, so drawing
                        // moves to x=40 and yHalted becomes 2. After the 36th entry y reaches 20
                        // again, so the sysop presses a key, the screen clears and drawing
                        // restarts at column 1.
                        if (y >= 20)
                        {
                            if (yHalted == 2)
                            {
                                Door.GotoXY(1, 23);
                                Door.Write("\u001b[33;1mHit any key to see more...");
                                Door.TextColor(Door.LightCyan);
                                Door.ReadKey();
                                Door.ClrScr();
                                Door.GotoXY(1, 1);
                                Door.Write($"\u001b[37;1m{_providerName} \u001b[36;1mModels:");
                                y = 2;
                                x = 1;
                                yHalted = 1;
                            }
                            else
                            {
                                y = 2;
                                x += 39;
                                yHalted += 1;
                            }
                        }

                        if (y >= 20 && yHalted == 2)
                        {
                            Door.GotoXY(1, 23);
                            Door.Write("\u001b[33;1mHit any key to see more...");
                            Door.ReadKey();
                            Door.ClrScr();
                            Door.GotoXY(1, 1);
                            Door.Write($"\u001b[37;1m{_providerName} \u001b[36;1mModels:");
                            y = 2;
                            x = 1;
                            yHalted = 1;
                        }
                    }

                    Door.GotoXY(1, 21);
                    Door.Write("\u001b[36;1mEnter numbers to import, separate each selection by a comma or (\u001b[33;1mA\u001b[36;1m)bort process.");
                    Door.TextColor(Door.Yellow);
                    Door.GotoXY(1, 22);
                    string msg = Door.TextBox("", "1234567890,aA ", '\0', 79, 79, 14);
                    // Input is upper-cased and its spaces removed, so "1, 3,a" becomes "1,3,A".
                    msg = msg.ToUpper().Replace(" ", "");

                    // An A anywhere in the input aborts, so "1,A" aborts as well. Empty input also
                    // aborts.
                    if (msg.Contains("A", StringComparison.InvariantCultureIgnoreCase) || msg.Contains("ESC", StringComparison.InvariantCultureIgnoreCase) || string.IsNullOrWhiteSpace(msg))
                    {
                        //User decided to abort process.
                        _filteredConfig = TomlUtils.GetFilteredConfig();
                        // This returns here, so an abort does not reach the SysopMenu call at the
                        // end.
                        return;
                    }
                    else
                    {
                        Door.GotoXY(1, 21);
                        Door.ClrEol();
                        Door.GotoXY(1, 22);
                        Door.ClrEol();
                        Door.GotoXY(1, 21);
                        Door.Write("\u001b[37;1mImporting:");
                        Door.GotoXY(1, 22);
                        Door.Write($"\u001b[33;1m{msg}");
                        Door.GotoXY(1, 23);
                        Door.Write("\u001b[32;1mIs this correct? (\u001b[33;1mY\u001b[32;1m)es or (\u001b[33;1mN\u001b[32;1m)o: ");
                        Door.TextColor(Door.Yellow);

                        // Only Y or y confirms; any other key drops the selection without
                        // importing.
                        if (Door.ReadKey() is 'Y' or 'y')
                        {
                            Door.GotoXY(1, 23);
                            Door.ClrEol();
                            // Passes the provider, the cleaned comma list of numbers and every
                            // fetched name.
                            await Program.ImportServiceTemplate(provider, msg, _importConfig.Models);

                            // Reloaded so the sysop menu sees any newly imported services.
                            _filteredConfig = TomlUtils.GetFilteredConfig();
                        }
                        else
                        {
                            _filteredConfig = TomlUtils.GetFilteredConfig();
                        }
                    }
                    _filteredConfig = TomlUtils.GetFilteredConfig();
                }
            }
            catch (Exception ex)
            {
                Door.TextColor(Door.LightRed);
                Door.GotoXY(1, 22);
                Door.ClrEol();
                Door.GotoXY(1, 23);
                Door.ClrEol();
                Door.GotoXY(1, 22);
                Door.Write(ex.Message);
                Door.GotoXY(1, 24);
                Door.ClrEolOn24();
                Door.GotoXY(1, 24);
                Door.TextColor(Door.LightCyan);
                Door.Write("Any key to continue");
                Door.ReadKey();
            }

            Program.SysopMenu();
        }

        /// <summary>
        /// Replaces entry index in _config.Services and writes the whole model to config.toml. It
        /// then re-reads both the full and filtered copies from disk. Any exception, such as an
        /// index out of range, is caught and reported as success=false with its message.
        /// </summary>
        private static async Task<GenericReturnModel> SaveConfig(int index, ServiceSettings settings)
        {
            GenericReturnModel returnResult = new GenericReturnModel();

            try
            {
                string path = StringUtils.PathCombine(ProcessUtils.StartupPath, "config.toml");
                _config.Services[index] = settings;
                // Tomlyn serializes the full model, so every provider and service is rewritten,
                // not only the changed one.
                string myString = Tomlyn.Toml.FromModel(_config);
                System.IO.File.WriteAllText(path, myString);
                _config = new Configuration();
                // If reading the new file fails, GetConfig shows the error and shuts the door
                // down.
                _config = TomlUtils.GetConfig();
                _filteredConfig = new Configuration();
                _filteredConfig = TomlUtils.GetFilteredConfig();
            }
            catch (Exception ex)
            {
                returnResult.success = false;
                returnResult.message = ex.Message;
            }
            return returnResult;
        }

        // Key codes used by the bot info and pager screens.
        const int ESC = 27;
        const int SPACE = 32;

        /// <summary>
        /// The opening screen: product, version, board, registration state and the configured intro
        /// text (its {tokens} and ^[ colour codes expanded), then a key. Skipped with the promo
        /// screens.
        /// </summary>
        private static async Task Intro()
        {
            // With promo screens skipped, nothing is drawn and no key is awaited.
            if (_skipPromoScreens)
            {
                return;
            }
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.GotoXY(1, 2);
            Door.Write("\u001B[33;1m" + _productName + " \u001B[37;1mv" + PROG_VER);
            Door.GotoXY(1, 4);
            Door.Write("\u001B[0m\u001B[37mWelcome \u001B[33;1m" + Door.DropInfo.Alias + "\u001B[0m\u001B[37m to " + _bbsName);
            Door.GotoXY(1, 5);
            Door.Write(_isRegistered
                ? "\u001B[0m\u001B[37mThis door is registered to: \u001B[33;1m" + _bbsName
                : "\u001B[0m\u001B[37mThis door is \u001B[33;1mUNREGISTERED\u001B[0m\u001B[37m, limited to 3 LLMs");
            int row = 7;
            // Tokens are expanded first, then colour symbols, and the result is split on \n. Each
            // line has its trailing \r trimmed, so CRLF text works, is clipped to 79 columns and
            // is drawn from row 7 down.
            foreach (string line in ReplaceTokens(_config.Intro).ReplaceColorSymbolsTokens().Split('\n'))
            {
                Door.GotoXY(1, row++);
                Door.WriteMax(line.TrimEnd('\r'), 79);
            }
            Door.GotoXY(1, 24);
            Door.TextColor(Door.LightCyan);
            Door.Write("Any key to continue");
            Door.ReadKey();
        }

        /// <summary>
        /// The exit screen: product, version and registration state, then a key, and the door closes
        /// with exit code 0.
        /// </summary>
        private static void ExitDoor()
        {
            if (!_skipPromoScreens)
            {
                Door.TextBackground(Door.Black);
                Door.ClrScr();
                Door.GotoXY(1, 3);
                Door.Write("\u001B[37;1m" + _productName + " v" + PROG_VER);
                Door.GotoXY(1, 5);
                Door.Write(_isRegistered
                    ? "\u001B[0m\u001B[37mThis door is registered to: \u001B[33;1m" + _bbsName
                    : "\u001B[0m\u001B[37mThis door is \u001B[33;1mUNREGISTERED");
                Door.GotoXY(1, 7);
                Door.Write("\u001B[0m\u001B[37mThanks for chatting, " + Door.DropInfo.Alias + ".");
                Door.GotoXY(1, 24);
                Door.TextColor(Door.LightCyan);
                Door.Write("Any key to continue");
                Door.ReadKey();
            }

            // CloseDoor(0) is called whether or not the screen was shown.
            CloseDoor(0);
        }

        /// <summary>
        /// The loaded provider's settings with the environment applied: the key comes from its
        /// api_environment_variable when that is set, else from api_key.
        /// </summary>
        private static void EnvironmentConfigReader(out string url, out string apiKey, out string pullListUrl)
        {
            url = _providerUrl;
            // ?? only falls back when the variable is unset. A variable set to an empty string
            // yields an empty key.
            apiKey = Environment.GetEnvironmentVariable(_providerApiEnvironmentVariable) ?? _providerApiKey;
            pullListUrl = _providerPullListUrl;
        }

        private struct TStatusBar
        {
            public int Current;
            public int Count;
        }

    }
}
