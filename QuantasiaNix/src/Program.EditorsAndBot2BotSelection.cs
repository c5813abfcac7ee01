using CysaLio;
using QuantasiaNix.Models;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading;
using static CysaLio.Door;
using static QuantasiaNix.Utils.TomlUtils;

namespace QuantasiaNix
{
    /// <summary>
    /// Bot-to-bot chat selection, editor helpers, error popup and door diagnostics.
    /// </summary>
    internal partial class Program
    {
        /// <summary>
        /// Displays an error popup if the chat service cannot be contacted.
        /// </summary>
        /// <remarks>
        /// Shows different popup styling based on whether sixel graphics are supported.
        /// Includes clear instructions for the user to press ENTER to continue.
        /// </remarks>
        private static void ShowPopUpError()
        {
            // The box size and text positions differ depending on whether sixel graphics are
            // supported. Both layouts show the same two lines.
            if (_sixelSupport)
            {
                TextColor(Yellow);
                TextBackground(Black);
                DrawBox(15, 6, 63, 17, 12, 0, CrtPanel.BorderStyle.Single);
                TextColor(LightRed);
                GotoXY(26, 13);
                Write("I encountered an error.");
                GotoXY(26, 15);
                Write("ENTER to continue below.");
            }
            else
            {
                TextColor(Yellow);
                TextBackground(Black);
                DrawBox(15, 8, 55, 13, 12, 0, CrtPanel.BorderStyle.Single);
                GotoXY(22, 10);
                TextColor(LightRed);
                Write("I encountered an error.");
                GotoXY(22, 11);
                Write("ENTER to continue below.");
            }
        }

        /// <summary>
        /// Displays comprehensive door mode diagnostics for troubleshooting.
        /// </summary>
        /// <remarks>
        /// Shows:
        /// - Drop file access level
        /// - Config.toml sysop level
        /// - Local login status
        /// - Local session status
        /// - Communication type
        /// - Socket handle
        /// Useful for debugging door mode configuration issues.
        /// </remarks>
        private static void DoorDiagnostics()
        {
            ClrScr();
            TextBackground(Black);
            TextColor(White);

            GotoXY(1, 1);
            Write($"Drop file access level: {DropInfo.Access}");
            GotoXY(1, 2);
            // _filteredConfig must already be loaded, since the null-forgiving operator leaves no
            // fallback here.
            Write($"config.toml access level: {_filteredConfig!.SysopLevel}");
            GotoXY(1, 3);
            Write($"Door.LocalLogin: {LocalLogin}");
            GotoXY(1, 4);
            Write($"Door.Local: {LocalLogin}");
            GotoXY(1, 5);
            Write($"Door.DropInfo.ComType: {DropInfo.ComType}");
            GotoXY(1, 6);
            Write($"Door.DropInfo.SocketHandle: {DropInfo.SocketHandle}");

            // Waits for a key so the diagnostics stay on screen before the caller returns.
            ReadKey();
        }

        #region Editor Test
        /// <summary>
        /// Runs a standalone TextEditor test window and returns the final edited text.
        /// Editing ends with Escape or newline.
        /// </summary>
        private static async Task<string> TestEditor(
     string text,
     int x,
     int y,
     int width,
     int height,
     int maxLength,
     int back,
     int color,
     bool clear)
        {
            // Configure colors
            TextBackground(back);
            TextColor(color);

            // Clean screen for editor
            if (clear)
                Console.Clear();

            // Create editor instance
            TextEditor editor = new TextEditor(
                text,
                x,
                y,
                width,
                height,
                maxLength
            );

            // The loop ends on Escape (27), on a newline, or when HandleKey returns false.
            bool loop = true;

            while (loop)
            {
                // Render editor
                editor.Redraw();

                // Read key safely using built-in method
                char key = ReadKey().Value;

                // Exit on ESC or newline
                if (key == 27 || key == '\n')
                    break;

                // Forward key to editor
                loop = editor.HandleKey(key);
            }

            // Flush leftover input for LORLEDOR
            ClearBuffers();

            return editor.Text;
        }

        /// <summary>
        /// Runs a terminal text editor for modal text entry with selectable exit types.
        /// </summary>
        private static async Task<string> ChatEditor(
            string text,
            int x,
            int y,
            int width,
            int height,
            int maxLength,
            int back,
            int color,
            bool clear)
        {
            string returner = string.Empty;

            // Configure colors
            TextBackground(back);
            TextColor(color);

            // Clean screen for editor
            if (clear)
                Console.Clear();

            // Create editor instance
            TextEditor editor = new TextEditor(
                text,
                x,
                y,
                width,
                height,
                maxLength
            );

            bool loop = true;
            char key = '\0';

            while (loop)
            {
                // Render editor
                editor.Redraw();

                // Read key safely using built-in method
                key = ReadKey().Value;

                // Exit on ESC or newline
                if (key == 27 || key == '\n')
                    break;

                // Forward key to editor
                loop = editor.HandleKey(key);
            }

            // Flush leftover input for LORLEDOR
            ClearBuffers();

            // The edited text is returned however editing ended. Only an Escape exit adds the
            // marker below.
            returner = editor.Text;

            // The "ESC::" prefix lets callers tell a cancelled edit from a normal one while still
            // receiving the typed text. An Escape with empty text returns just "ESC::".
            if (key == 27)
            {
                // Add marker for Escape exit
                returner = "ESC::" + returner;
            }

            return returner;
        }

        /// <summary>
        /// Runs a full screen terminal text editor; returns "ESC:::" when the result is empty.
        /// </summary>
        private static async Task<string> FullScreenEditor(
            string text,
            int x,
            int y,
            int width,
            int height,
            int maxLength,
            int back,
            int color,
            bool clear)
        {
            string returner = string.Empty;

            // Configure colors
            TextBackground(back);
            TextColor(color);

            // Clean screen for editor
            if (clear)
                Console.Clear();

            // Create editor instance
            FullScreenTextEditor editor = new FullScreenTextEditor(
                text,
                x,
                y,
                width,
                height,
                maxLength
            );

            bool loop = true;
            char key = '\0';

            // Only Escape or a false result from HandleKey ends this editor, so newlines are
            // passed to the editor as text.
            while (loop)
            {
                // Render editor
                editor.Redraw();

                // Read key safely using built-in method
                key = ReadKey().Value;

                // Exit on ESC
                if (key == 27)
                    break;

                // Forward key to editor
                loop = editor.HandleKey(key);
            }

            // Flush leftover input for LORLEDOR
            ClearBuffers();

            returner = editor.Text;

            // Empty or whitespace-only text is replaced by "ESC:::", which is one more colon than
            // the ChatEditor prefix. Whatever was typed is discarded in that case.
            if (string.IsNullOrWhiteSpace(returner))
            {
                // Add marker for empty result
                returner = "ESC:::";
            }

            return returner;
        }
        #endregion


        /// <summary>
        /// Lists available service assistants allowed for bot-to-bot chat and displays them on the screen.
        /// </summary>
        /// <remarks>
        /// Filters out disabled services and services not allowed for bot-to-bot chat,
        /// displays them in a two-column format, allows user to select two bots,
        /// then initiates a bot-to-bot conversation.
        /// </remarks>
        private static async Task ListServicesForBot2BotChat()
        {
            bool condensed = false;
            // The bot numbers the caller types are positions in this filtered list.
            // Bot2BotChatService and LoadBot2BotModels rebuild it with the same filter and order,
            // so all three must stay identical or a number will pick a different bot.
            List<ServiceSettings> services = _filteredConfig!.Services!
                .Where(s => s.Enabled && s.IncludeInBot2bot)
                .ToList();

            TextColor(LightCyan);
            TextBackground(Black);

            ClrScr();
            GotoXY(1, 1);
            Write("\u001b[37;1mAvailable Chat Assistants:");

            int col = 1;
            int xAdj = 1;
            int yAdj = 3;

            int show;
            if (_isRegistered == false)
            {
                // Unregistered callers see only the first three entries. Bot2BotChatService
                // applies the same limit of three when checking the typed numbers.
                show = Math.Min(3, services.Count);
            }
            else
            {
                show = services.Count;
            }

            for (int i = 0; i < show; i++)
            {
                ServiceSettings entry = services[i];

                if (entry.Enabled)
                {
                    col++;

                    // col starts at 1 and is incremented before each entry, so the first entry is
                    // col 2. Entries with col 2 to 17 fill 16 rows (3 to 18) in the left column,
                    // and col 18 moves to the right column at x 41. col 18 to 32 fills 15 rows
                    // there, so at most 31 entries are drawn and rows 21 to 23 stay free for the
                    // prompts.
                    if (col == 18) { xAdj = 41; yAdj = 3; }

                    if (col < 33)
                    {
                        GotoXY(xAdj, yAdj);
                        if (i < 3)
                        {
                            Write($"\u001b[32;1m(\u001b[33;1m{i + 1}\u001b[32;1m) {entry.Title}");
                        }
                        else
                        {
                            if (_isRegistered == true)
                            {
                                Write($"\u001b[32;1m(\u001b[33;1m{i + 1}\u001b[32;1m) {entry.Title}");
                            }
                            else
                            {
                                Write($"\u001b[37m(\u001b[37m{i + 1}\u001b[37m) *{entry.Title}");
                            }
                        }

                        yAdj++;
                    }
                }
            }

            GotoXY(1, 21);
            TextColor(LightCyan);
            Write("\u001b[36;1mEnter two bot numbers that you would like to see chat with each other.");
            GotoXY(1, 22);
            Write("\u001b[32;1mSeparate each by a comma ',' or (\u001b[33;1mC\u001b[32;1m)ancel: ");
            GotoXY(43, 22);
            TextColor(Yellow);

            // Only digits, comma, C and space are accepted, up to 5 characters, which is enough
            // for "12,34".
            string userSelections = TextBox("", "1234567890,cC ", '\0', 5, 5, 14);
            // Uppercasing and removing spaces turns "1, 2" into "1,2" before parsing, and turns a
            // lowercase c into C for the cancel check.
            userSelections = userSelections.ToUpper().Replace(" ", "");

            // Any C anywhere in the input cancels, so "1,C" also returns to the main menu.
            if (userSelections.Contains("C", StringComparison.InvariantCultureIgnoreCase) ||
                userSelections.Contains("ESC", StringComparison.InvariantCultureIgnoreCase))
            {
                MainMenu(false);
                return;
            }

            GotoXY(1, 21);
            ClrEol();
            GotoXY(1, 22);
            ClrEol();

            GotoXY(1, 22);
            TextColor(White);
            // Echoes the cleaned selection on row 22 so the caller confirms exactly what will be
            // parsed.
            Write(userSelections ?? "");
            GotoXY(1, 23);
            ClrEol();

            GotoXY(1, 23);
            TextColor(Yellow);
            Write("\u001b[36;1mYou selected the above Bots, is this correct? (\u001b[33;1mY\u001b[36;1m)es or (\u001b[33;1mN\u001b[36;1m)o: ");
            TextColor(Yellow);

            // Any answer other than Y skips the chat and falls through to the main menu below.
            string test = TextBox("", "YyNn", '\0', 1, 1, 14);
            if (test == "Y" || test == "y")
            {
                // Without a comma the input is rejected here. With one comma, "1," still splits
                // into an empty second part, which Bot2BotChatService rejects.
                if (userSelections.Contains(","))
                {
                    GotoXY(1, 23);
                    ClrEol();

                    GotoXY(1, 23);
                    Write("\u001b[32;1mSelect Bot response type (\u001b[33;1mV\u001b[32;1m)erbose\u001b[0m\u001b[37m (slowest)" +
                        "\u001b[32;1m, (\u001b[33;1mC\u001b[32;1m)ondensed\u001b[0m\u001b[37m (fastest/default): ");
                    var verboseOrCondensed = TextBoxAllowEmpty("", "VvCc", '\0', 1, 1, 14);
                    // Answering V passes true as the verbose argument of Bot2BotChatService. Any
                    // other reply, including an empty one, passes false.
                    if (verboseOrCondensed == "V" || verboseOrCondensed == "v")
                    {
                        condensed = true;
                    }

                    GotoXY(1, 23);
                    ClrEol();

                    GotoXY(1, 23);
                    Write("\u001b[37;1mHow many Bot exchanges \u001b[32;1m(1-9)\u001b[37;1m before displaying results? " +
                        "\u001b[0m\u001b[37m" +
                        "(defaults to 4): ");
                    // One digit is read. Zero becomes 1, and an empty or unparsable reply becomes
                    // 4, so loops is always between 1 and 9.
                    if (int.TryParse(TextBoxAllowEmpty("", "1234567890", '\0', 1, 1, 14), out int loops))
                    {
                        if (loops <= 0)
                            loops = 1;
                    }
                    else
                    {
                        loops = 4;
                    }

                    await Bot2BotChatService(userSelections, condensed, loops);

                    // After the chat returns, _filteredConfig is reloaded from GetFilteredConfig
                    // before the main menu uses it again.
                    _filteredConfig = GetFilteredConfig();
                }
                else
                {
                    GotoXY(1, 23);
                    ClrEol();

                    GotoXY(1, 23);
                    Write("Selection is not in proper format (number, number). Any key to continue.");
                    ReadKey();
                }
            }

            // Reached after a declined confirmation, a badly formatted selection, or a finished
            // chat.
            MainMenu(false);
        }


        /// <summary>
        /// Validates the two selected bots and starts a conversation between them.
        /// </summary>
        /// <param name="userInput">Raw user input containing two bot numbers separated by commas.</param>
        /// <param name="verbose">Selects the verbose response type when true.</param>
        /// <param name="loops">How many back-and-forth message exchanges to have between bots.</param>
        /// <remarks>
        /// Validates user input, loads bot configurations, and initiates bot-to-bot conversation.
        /// If not registered, only allows access to bots 1-3.
        /// </remarks>
        private static async Task Bot2BotChatService(string userInput, bool verbose, int loops)
        {
            string llmString = string.Empty;
            int loopNum = 0;
            bool proceed = true;
            int number1 = 0;
            int number2 = 0;

            // Get allowed services list
            List<ServiceSettings> services = _filteredConfig!.Services!
                .Where(s => s.Enabled && s.IncludeInBot2bot)
                .ToList();

            // Split and validate user input
            string[] parts = userInput.Split(',');
            // This limit matches the listing: three for unregistered callers, otherwise the whole
            // filtered list.
            int maxAllowed = services.Count;
            if (_isRegistered == false)
            {
                maxAllowed = Math.Min(maxAllowed, 3);
            }
            // Every comma-separated part is validated, but only the first two are kept. For
            // "1,2,3", the 3 must also be valid, yet it is never used.
            foreach (string part in parts)
            {
                loopNum++;

                if (int.TryParse(part, out int selectedNumber))
                {
                    // Checking the range first keeps the index below within bounds. For example, 4
                    // with three allowed services is rejected before services[3] is read.
                    if (selectedNumber < 1 || selectedNumber > maxAllowed)
                    {
                        GotoXY(1, 23);
                        ClrEol();
                        GotoXY(1, 23);
                        TextColor(LightRed);
                        Write($"Invalid selection: {selectedNumber}. Skipping.                   ");
                        // The half-second pause keeps the error visible before the next message
                        // overwrites row 24.
                        Thread.Sleep(500);
                        proceed = false;
                        break;
                    }

                    // Make sure the selected service is available
                    llmString = services[selectedNumber - 1].LlModel;

                    // The lookup matches the first service whose model name matches, ignoring
                    // case. Since llmString comes from the list itself, a match is always found
                    // here.
                    var serviceSettings = services.Find(s => s.LlModel.Equals(llmString, StringComparison.InvariantCultureIgnoreCase));
                    if (serviceSettings == null)
                    {
                        GotoXY(1, 23);
                        ClrEol();
                        GotoXY(1, 23);
                        TextColor(LightRed);
                        Write($"Service {llmString} was not found, skipping.");
                        Thread.Sleep(500);
                        proceed = false;
                        break;
                    }

                    // Only the first two parts are recorded. number1 and number2 stay 0 unless
                    // they are set here.
                    if (loopNum == 1) { number1 = selectedNumber; }
                    if (loopNum == 2) { number2 = selectedNumber; }
                }
                else
                {
                    GotoXY(1, 23);
                    ClrEol();
                    GotoXY(1, 23);
                    TextColor(LightRed);
                    Write($"Invalid selection: {selectedNumber}. Skipping.                   ");
                    Thread.Sleep(500);
                    proceed = false;
                    break;
                }
            }

            // Handle invalid input
            if (proceed == false)
            {
                GotoXY(1, 24);
                ClrEolOn24();
                GotoXY(1, 24);
                TextColor(LightCyan);
                Write("Invalid selection, any key to return to Main Menu.");
                ReadKey();
            }
            else
            {
                // Start bot-to-bot chat
                await LoadBot2BotModels(number1, number2, verbose, loops);
            }
        }

        /// <summary>
        /// Loads configuration settings for both bots in the conversation and initiates the bot-to-bot chat.
        /// </summary>
        /// <param name="modelNumber">First bot selection number.</param>
        /// <param name="modelNumber2">Second bot selection number.</param>
        /// <param name="verbose">Selects the verbose response type when true.</param>
        /// <param name="loops">How many back-and-forth message exchanges to have between bots.</param>
        /// <remarks>
        /// Reads all bot settings from configuration and calls the core bot-to-bot chat method.
        /// </remarks>
        private static async Task LoadBot2BotModels(int modelNumber, int modelNumber2, bool verbose, int loops)
        {
            // _activeChat is set before any settings are loaded and stays set while
            // StartBot2BotChat runs.
            _activeChat = true;
            // The callers pass the 1-based numbers shown on screen. For example, bot 1 becomes
            // index 0.
            modelNumber -= 1;
            modelNumber2 -= 1;
            // This must match the filter used when the numbers were shown and validated.
            // Otherwise, the same number selects a different service.
            List<ServiceSettings> service = _filteredConfig!.Services!
                .Where(s => s.Enabled && s.IncludeInBot2bot)
                .ToList();

            // Load settings for first bot
            _serviceProvider = service[modelNumber].Provider;
            _serviceCloudProvider = service[modelNumber].CloudLLM;
            _serviceMaxTokens = service[modelNumber].MaxTokens;
            _serviceTokenParameterName = service[modelNumber].TokenParameterName;
            _serviceLLModel = service[modelNumber].LlModel;
            _serviceTitle = service[modelNumber].Title;
            _serviceVerboseResponse = service[modelNumber].VerboseResponse;
            _serviceRequestString = service[modelNumber].RequestString;
            _serviceEnabled = service[modelNumber].Enabled;
            _serviceReplaceCr = service[modelNumber].ReplaceCr;
            _servicePrependToFollowUp = service[modelNumber].PrependToFollowUp;
            _serviceFollowUp = service[modelNumber].FollowUp;
            _serviceAlwaysPlainText = service[modelNumber].AlwaysPlainText;
            _servicePlainTextPrompt = service[modelNumber].PlainTextPrompt;

            // Provider fields are set only when a provider with a matching name exists. If none
            // matches, the previous provider values stay in place for this bot.
            Providers? serviceProviders = _filteredConfig.Providers!.FirstOrDefault(m => m.Name == service[modelNumber].Provider);
            if (serviceProviders != null)
            {
                _providerName = serviceProviders.Name;
                _providerUrl = serviceProviders.Url;
                _providerApiKey = serviceProviders.ApiKey;
                _providerApiEnvironmentVariable = serviceProviders.ApiEnvironmentVariable;
                _providerPullListUrl = serviceProviders.PullListUrl;
            }

            // Load settings for second bot
            _serviceProvider2 = service[modelNumber2].Provider;
            _serviceCloudProvider2 = service[modelNumber2].CloudLLM;
            _serviceMaxTokens2 = service[modelNumber2].MaxTokens;
            _serviceTokenParameterName2 = service[modelNumber2].TokenParameterName;
            _serviceLLModel2 = service[modelNumber2].LlModel;
            _serviceTitle2 = service[modelNumber2].Title;
            _serviceVerboseResponse2 = service[modelNumber2].VerboseResponse;
            _serviceRequestString2 = service[modelNumber2].RequestString;
            _serviceEnabled2 = service[modelNumber2].Enabled;
            _serviceReplaceCr2 = service[modelNumber2].ReplaceCr;
            _servicePrependToFollowUp2 = service[modelNumber2].PrependToFollowUp;
            _serviceFollowUp2 = service[modelNumber2].FollowUp;
            _serviceAlwaysPlainText2 = service[modelNumber2].AlwaysPlainText;
            _servicePlainTextPrompt2 = service[modelNumber2].PlainTextPrompt;


            // The second bot's provider is looked up separately, so the two bots can use different
            // providers and keys.
            serviceProviders = _filteredConfig.Providers!.FirstOrDefault(m => m.Name == service[modelNumber2].Provider);
            if (serviceProviders != null)
            {
                _providerName2 = serviceProviders.Name;
                _providerUrl2 = serviceProviders.Url;
                _providerApiKey2 = serviceProviders.ApiKey;
                _providerApiEnvironmentVariable2 = serviceProviders.ApiEnvironmentVariable;
                _providerPullListUrl2 = serviceProviders.PullListUrl;
            }

            // All first-bot and second-bot globals must be set before this call, because the chat
            // reads them from those fields.
            await StartBot2BotChat(verbose, loops);
        }
    }
}
