/*
 * Sysop screens that import, remove and edit LLM service entries kept in config.toml, all drawn
 * through Door with cursor moves and ANSI colour codes. Each entry point reloads the shared
 * _config through TomlUtils.GetConfig before listing anything. Each change made here is saved by
 * serialising the whole _config with Tomlyn, writing config.toml and reloading it, so later
 * lookups see the saved state. Lists show 1-based two-digit numbers in up to two columns, and a
 * typed number becomes a list index by subtracting one, against a list built with the same filter
 * and order. Removal runs from the provider list, to that provider's services, to RemoveService;
 * editing runs from the service list, to the field selector, to ModelEditor.
 */
using CysaLio;
using QuantasiaNix.Models;
using QuantasiaNix.Utils;
using Tomlyn;
using Tomlyn.Model;

namespace QuantasiaNix
{
    internal partial class Program
    {
        #region Provider Importers
        /// <summary>
        /// Adds one service for each comma-separated number in userInput, where each number is a
        /// 1-based position in modelNames, and builds each entry from the provider's import
        /// template. Example: modelNames has 4 names and the input is "2,5". Part "2" imports
        /// modelNames[1] with a title of "*" plus that name. Part "5" shows an invalid-selection
        /// message and is skipped. Parts that don't parse as integers, such as the empty part in
        /// "2,,3", are passed over without a message.
        /// </summary>
        private static async Task ImportServiceTemplate(string provider, string userInput, List<string> modelNames)
        {
            _config = new Configuration();
            _config = TomlUtils.GetConfig();
            // This provider's existing services, and those imported in this loop. It is the list
            // the duplicate check below compares against.
            List<ServiceSettings> modelList = _config.Services.Where(s => s.Provider.Equals(provider, StringComparison.InvariantCultureIgnoreCase)).ToList();
            string llm = String.Empty;

            // int.TryParse accepts spaces around a number, so each part of "1, 3" imports.
            foreach (var model in userInput.Split(','))
            {
                // The cap is checked before each part, against the _config reloaded after the last
                // save. With 31 saved services, a request for three models imports one, then stops
                // the loop with this message when the count reaches 32.
                if (_config.Services.Count >= 32)
                {
                    Door.GotoXY(1, 24);
                    Door.ClrEolOn24();
                    Door.GotoXY(1, 24);
                    Door.TextColor(Door.LightRed);
                    Door.Write("You have reached the limit on LLMs, please remove some to add more. Any key...");
                    Door.ReadKey();
                    break;
                }
                if (int.TryParse(model, out int modelNumber))
                {
                    // Numbers are 1-based, so 0, negative values and anything above
                    // modelNames.Count are rejected here before indexing.
                    if (modelNumber < 1 || modelNumber > modelNames.Count)
                    {
                        Door.GotoXY(1, 24);
                        Door.ClrEolOn24();
                        Door.GotoXY(1, 24);
                        Door.TextColor(Door.LightRed);
                        Door.Write($"Invalid selection: {modelNumber}. Skipping.");
                        Thread.Sleep(750);
                        continue;
                    }

                    llm = modelNames[modelNumber - 1];

                    // The model name is compared without regard to case against modelList, which
                    // also holds entries added earlier in this loop. Input "3,3" therefore imports
                    // the model once, unless AllowImportDupes is set.
                    if (modelList.Find(s => s.LlModel.Equals(llm, StringComparison.InvariantCultureIgnoreCase)) != null && !_config.AllowImportDupes)
                    {
                        Door.GotoXY(1, 24);
                        Door.ClrEolOn24();
                        Door.GotoXY(1, 24);
                        Door.TextColor(Door.LightRed);
                        Door.Write("Service for " + llm + " already exists, skipping import.");
                        Thread.Sleep(750);
                        continue;
                    }

                    // The provider's import template supplies every other field. Only the model
                    // name and a title made of an asterisk plus that name are set here.
                    _importConfig = TomlUtils.GetImportConfig(provider);
                    _importConfig.Service.LlModel = llm;
                    _importConfig.Service.Title = "*" + llm;
                    _config.Services.Add(_importConfig.Service);
                    // Also added to modelList so the duplicate check for later parts in the same
                    // input sees it.
                    modelList.Add(_importConfig.Service);

                    //Save the updated configuration with the new model.
                    string tomlString = Toml.FromModel(_config);
                    // The whole configuration is written after each import rather than once at the
                    // end. It is then reloaded so the next pass's limit check counts what was
                    // saved.
                    File.WriteAllText(StringUtils.PathCombine(ProcessUtils.StartupPath, "config.toml"), tomlString);
                    _config = new Configuration();
                    _config = TomlUtils.GetConfig();

                    //Clear status bar and show import successful message.
                    Door.GotoXY(1, 24);
                    Door.ClrEolOn24();
                    Door.GotoXY(1, 24);
                    Door.TextColor(Door.LightGreen);
                    Door.Write("Service for " + llm + " imported successfully!");
                    Thread.Sleep(750);
                }
            }

            // Shown once after the loop ends, whether it ran through every part or stopped at the
            // limit.
            Door.GotoXY(1, 24);
            Door.ClrEolOn24();
            Door.GotoXY(1, 24);
            Door.TextColor(Door.LightCyan);
            Door.Write("Import complete, any key to return to Sysop Menu.");
            Door.ReadKey();
        }
        #endregion

        #region Remove Cloud Providers Services
        /// <summary>
        /// Lists the configured providers, reads one number and passes that provider's name to
        /// ListCloudProvidersToRemove. A number that fails the checks shows a message and waits for
        /// a key, then returns to the Sysop Menu without removing anything.
        /// </summary>
        private static async Task ListCloudProvidersToWorkWithAndRemove()
        {
            bool removeProvider = true;
            _config = new Configuration();
            _config = TomlUtils.GetConfig();

            List<string> llmList = [];
            List<Providers> providers = _config.Providers.ToList();

            Door.TextColor(Door.LightCyan);
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.GotoXY(1, 1);
            Door.Write("\x1b[36;1mExisting Providers:");

            // Entries fill rows 2 through 19, in columns starting at x 1 and x 40. One screen
            // holds 36 entries before the user is asked for a key to see the next screen.
            int y_offset = 2;
            int x_offset = 1;
            int col_count = 1;
            int provider_number = 1;

            foreach (var provider in providers)
            {
                Door.GotoXY(x_offset, y_offset);
                string llm = provider.Name;
                llmList.Add(llm);
                Door.Write("\x1b[33;1m" + $"{provider_number:D2}" + " \x1b[32;1m" + llm);
                y_offset++;
                provider_number++;
                // Reaching row 20 ends a column. From the first column the cursor moves 39 to the
                // right. From the second column it pauses for a key, clears the screen and starts
                // again in the first column.
                if (y_offset >= 20)
                {
                    if (col_count == 2)
                    {
                        Door.GotoXY(1, 23);
                        Door.TextColor(Door.LightMagenta);
                        Door.Write("Hit any key to see more...");
                        Door.TextColor(Door.LightCyan);
                        Door.ReadKey();
                        Door.ClrScr();
                        Door.GotoXY(1, 1);
                        Door.Write("\x1b[36;1mExisting Providers:");
                        y_offset = 2;
                        x_offset = 1;
                        col_count = 1;
                    }
                    else
                    {
                        y_offset = 2;
                        x_offset += 39;
                        col_count++;
                    }
                }
                if (y_offset >= 20 && col_count == 2)
                {
                    Door.GotoXY(1, 23);
                    Door.TextColor(Door.LightMagenta);
                    Door.Write("Hit any key to see more...");
                    Door.TextColor(Door.LightCyan);
                    Door.ReadKey();
                    Door.ClrScr();
                    Door.GotoXY(1, 1);
                    Door.Write("\x1b[36;1mExisting Providers:");
                    y_offset = 2;
                    x_offset = 1;
                    col_count = 1;
                }
            }
            Door.GotoXY(1, 21);
            Door.TextColor(Door.LightCyan);
            Door.Write("\x1b[36;1mEnter provider number to work with or (\x1b[33;1mA\x1b[36;1m)bort process:");
            Door.TextColor(Door.Yellow);
            Door.GotoXY(56, 21);
            // The text box accepts only digits, commas, A and spaces.
            string? userInput = Door.TextBox("", "1234567890,aA ", '\0', 2, 2, Door.Yellow);

            // Spaces are removed and letters uppercased before the checks, so " 3" becomes "3".
            userInput = userInput.ToUpper().Replace(" ", "");
            //Check for abort.
            if (userInput.Contains("A", StringComparison.InvariantCultureIgnoreCase) || userInput.Contains("ESC", StringComparison.InvariantCultureIgnoreCase) || String.IsNullOrWhiteSpace(userInput))
            {
                _filteredConfig = TomlUtils.GetFilteredConfig();
                SysopMenu();
                return;
            }

            // Input with a comma, such as "1,2", does not parse as an integer and goes to the else
            // branch, so nothing is removed.
            if (int.TryParse(userInput, out int modelNumber))
            {
                if (modelNumber < 1 || modelNumber > providers.Count)
                {
                    Door.GotoXY(1, 23);
                    Door.ClrEol();
                    Door.GotoXY(1, 23);
                    Door.TextColor(Door.LightRed);
                    Door.Write($"Invalid selection: {modelNumber}. Skipping.                   ");
                    Door.ReadKey();
                    removeProvider = false;
                }
            }
            else
            {
                Door.GotoXY(1, 24);
                Door.ClrEol();
                Door.GotoXY(1, 24);
                Door.TextColor(Door.LightRed);
                Door.Write($"Invalid selection: {modelNumber}. Skipping.                   ");
                Door.ReadKey();
                removeProvider = false;
            }
            if (removeProvider)
            {
                // This index is reached only after the 1..providers.Count check passed, so
                // modelNumber - 1 is in range.
                string provider = providers[modelNumber - 1].Name;
                await ListCloudProvidersToRemove(provider);
                _filteredConfig = TomlUtils.GetFilteredConfig();
            }
            else
            {
                _filteredConfig = TomlUtils.GetFilteredConfig();
            }
            SysopMenu();
            return;
        }
        /// <summary>
        /// Shows the services whose Provider matches the given name, ignoring case. It reads one
        /// number, echoes it for confirmation and calls RemoveService only when the user answers y
        /// or Y.
        /// </summary>
        private static async Task ListCloudProvidersToRemove(string provider)
        {

            #region Prep
            _config = new Configuration();
            _config = TomlUtils.GetConfig();
            List<string> modelList = [];
            await LoadModelForProviderList(provider);
            // RemoveService later filters _config with the same provider test and order. _config
            // is loaded here and not reloaded before that call, so a number shown here points to
            // the same entry there.
            List<ServiceSettings> modelsForProvider = _config.Services.Where(s => s.Provider.Equals(provider, StringComparison.InvariantCultureIgnoreCase)).ToList();

            Door.TextColor(Door.LightCyan);
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.GotoXY(1, 1);
            Door.Write("\x1b[36;1mExisting " + $"\x1b[37;1m{_providerName}" + "\x1b[36;1m Bots:");

            int y_offset = 2;
            int x_offset = 1;
            int col_count = 1;
            int bot_number = 1;

            foreach (var option in modelsForProvider)
            {
                Door.GotoXY(x_offset, y_offset);
                string llm = option.Title;
                modelList.Add(llm);
                // Enabled services use bright yellow and green. Disabled ones use plain white, and
                // the numbering carries on across both.
                if (option.Enabled)
                {
                    Door.Write("\x1b[33;1m" + $"{bot_number:D2}" + " \x1b[32;1m" + llm);
                }
                else
                {
                    Door.Write("\x1b[0m\x1b[37m" + $"{bot_number:D2}" + " \x1b[0m\x1b[37m" + llm);
                }

                y_offset++;
                bot_number++;
                if (y_offset >= 20)
                {
                    if (col_count == 2)
                    {
                        Door.GotoXY(1, 23);
                        Door.TextColor(Door.LightMagenta);
                        Door.Write("Hit any key to see more...");
                        Door.TextColor(Door.LightCyan);
                        Door.ReadKey();
                        Door.ClrScr();
                        Door.GotoXY(1, 1);
                        Door.Write("\x1b[36;1mExisting " + $"\x1b[37;1m{_providerName}" + "\x1b[36;1m Bots:");
                        y_offset = 2;
                        x_offset = 1;
                        col_count = 1;
                    }
                    else
                    {
                        y_offset = 2;
                        x_offset += 39;
                        col_count++;
                    }
                }
                if (y_offset >= 20 && col_count == 2)
                {
                    Door.GotoXY(1, 23);
                    Door.TextColor(Door.LightMagenta);
                    Door.Write("Hit any key to see more...");
                    Door.TextColor(Door.LightCyan);
                    Door.ReadKey();
                    Door.ClrScr();
                    Door.GotoXY(1, 1);
                    Door.Write("\x1b[36;1mExisting " + $"\x1b[37;1m{_providerName}" + "\x1b[36;1m Bots:");
                    y_offset = 2;
                    x_offset = 1;
                    col_count = 1;
                }
            }
            Door.GotoXY(1, 21);
            Door.TextColor(Door.LightCyan);
            Door.Write("\x1b[36;1mEnter Bot number to remove or (\x1b[33;1mA\x1b[36;1m)bort process: ");
            Door.TextColor(Door.Yellow);
            Door.GotoXY(48, 21);
            #endregion

            #region GetUserInput
            // Unlike the provider prompt, this input is not stripped of spaces or uppercased.
            // RemoveService parses the text as it stands.
            string? userInput = Door.TextBox("", "1234567890,aA ", '\0', 2, 2, Door.Yellow);

            //Check for abort.
            if (userInput.Contains("A", StringComparison.InvariantCultureIgnoreCase) || userInput.Contains("ESC", StringComparison.InvariantCultureIgnoreCase) || String.IsNullOrWhiteSpace(userInput))
            {
                _filteredConfig = TomlUtils.GetFilteredConfig();
                SysopMenu();
                return;
            }
            #endregion

            #region ConfirmRemoval
            Door.GotoXY(1, 21);
            Door.ClrEol();
            Door.GotoXY(1, 22);
            Door.ClrEol();
            Door.GotoXY(1, 22);
            Door.TextColor(Door.White);
            // The echo shows the number that was typed, not the service title.
            Door.Write(userInput);
            Door.GotoXY(1, 23);
            Door.TextColor(Door.Yellow);
            Door.Write("\x1b[36;1mYou are removing the above assistant, is this correct? (\x1b[33;1mY\x1b[36;1m)es or (\x1b[33;1mN\x1b[36;1m)o: ");
            Door.TextColor(Door.Yellow);
            // Any key other than y or Y skips the removal, and the method goes straight on to the
            // menu.
            if (Door.ReadKey() is 'y' or 'Y')
            {
                Door.GotoXY(1, 23);
                Door.ClrEol();
                await RemoveService(provider, userInput);
                _filteredConfig = TomlUtils.GetFilteredConfig();
            }
            #endregion

            _filteredConfig = TomlUtils.GetFilteredConfig();
            SysopMenu();
            return;
        }

        /// <summary>
        /// Turns userInput, a 1-based position among this provider's services, into one removal,
        /// then saves and reloads the configuration. Example: the provider's entries are A, B and C
        /// in that order, with other providers' entries before them in the full list. Input "2"
        /// selects B. IndexOf finds B's position in _config.Services, say 5, and RemoveAt(5)
        /// deletes it.
        /// </summary>
        private static async Task RemoveService(string provider, string userInput)
        {
            string? title = String.Empty;

            bool removeModel = true;

            // Built with the same filter and order as the list the user saw, so the typed number
            // maps onto the same entry.
            List<ServiceSettings> modelsForProvider = _config.Services.Where(s => s.Provider.Equals(provider, StringComparison.InvariantCultureIgnoreCase)).ToList();

            if (int.TryParse(userInput, out int modelNumber))
            {
                if (modelNumber < 1 || modelNumber > modelsForProvider.Count)
                {
                    Door.GotoXY(1, 23);
                    Door.ClrEol();
                    Door.GotoXY(1, 23);
                    Door.TextColor(Door.LightRed);
                    Door.Write($"Invalid selection: {modelNumber}. Skipping.                   ");
                    removeModel = false;
                }
            }
            else
            {
                removeModel = false;
            }

            //Proceed with removal.
            if (removeModel)
            {
                title = modelsForProvider[modelNumber - 1].Title;
                // Services mixes every provider's entries, so the position in the filtered list
                // has to be mapped back to the object's position in the full list before removing.
                int r = _config.Services.IndexOf(modelsForProvider[modelNumber - 1]);
                _config.Services.RemoveAt(r);

                //Save the updated configuration without the removed model.
                string tomlString = Toml.FromModel(_config);
                // The whole configuration is rewritten without the entry, then reloaded from the
                // saved file.
                File.WriteAllText(StringUtils.PathCombine(ProcessUtils.StartupPath, "config.toml"), tomlString);
                _config = new Configuration();
                _config = TomlUtils.GetConfig();

                Door.GotoXY(1, 22);
                Door.ClrEol();
                Door.GotoXY(1, 23);
                Door.ClrEol();
                Door.ClrEolOn24();
                Door.GotoXY(1, 23);
                Door.TextColor(Door.LightGreen);
                Door.Write("Removal complete, any key to return to Sysop Menu.");
            }
            else
            {
                Door.GotoXY(1, 23);
                Door.ClrEol();
                Door.GotoXY(1, 23);
                Door.TextColor(Door.LightRed);
                Door.Write($"Invalid selection: {modelNumber}. Skipping.                   ");
            }
            // Waits for a key after both the success message and the invalid-selection message.
            Door.ReadKey();
        }
        #endregion

        #region Editor methods
        /// <summary>
        /// Lists every service in config order and passes the typed number, as text, to
        /// ModelEditorFieldSelector, which indexes _config.Services in the same 1-based order.
        /// Abort or empty input returns to the Sysop Menu.
        /// </summary>
        private static async Task ListServicesToEdit()
        {
            _config = new Configuration();
            _config = TomlUtils.GetConfig();

            List<string> llmList = [];
            List<ServiceSettings>? services = _config.Services;

            Door.TextColor(Door.LightCyan);
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.GotoXY(1, 1);
            Door.Write("\x1b[36;1mExisting Bots:");

            // Only a null list takes this branch. An empty list still reaches the prompt, with no
            // entries shown.
            if (services == null)
            {
                Door.GotoXY(1, 3);
                Door.TextColor(Door.LightRed);
                Door.Write("You do not currently have any models, import some LLMs from the Main Menu.");
                Door.GotoXY(1, 23);
                Door.TextColor(Door.LightMagenta);
                Door.Write("Hit any key to return to Sysop Menu.");
                Door.TextColor(Door.LightCyan);
                Door.ReadKey();
                return;
            }

            int y_offset = 2;
            int x_offset = 1;
            int col_count = 1;
            int bot_number = 1;

            foreach (var option in services)
            {
                Door.GotoXY(x_offset, y_offset);
                string llm = option.Title;
                llmList.Add(llm);
                if (option.Enabled)
                {
                    Door.Write("\x1b[33;1m" + $"{bot_number:D2}" + " \x1b[32;1m" + llm);
                }
                else
                {
                    Door.Write("\x1b[0m\x1b[37m" + $"{bot_number:D2}" + " \x1b[0m\x1b[37m" + llm);
                }

                // Same two-column layout as the provider list: rows 2 through 19, a second column
                // at x 40, and a key prompt once 36 entries are shown.
                y_offset++;
                bot_number++;
                if (y_offset >= 20)
                {
                    if (col_count == 2)
                    {
                        Door.GotoXY(1, 23);
                        Door.TextColor(Door.LightMagenta);
                        Door.Write("Hit any key to see more...");
                        Door.TextColor(Door.LightCyan);
                        Door.ReadKey();
                        Door.ClrScr();
                        Door.GotoXY(1, 1);
                        Door.Write("\x1b[36;1mExisting Bots:");
                        y_offset = 2;
                        x_offset = 1;
                        col_count = 1;
                    }
                    else
                    {
                        y_offset = 2;
                        x_offset += 39;
                        col_count++;
                    }
                }
                if (y_offset >= 20 && col_count == 2)
                {
                    Door.GotoXY(1, 23);
                    Door.TextColor(Door.LightMagenta);
                    Door.Write("Hit any key to see more...");
                    Door.TextColor(Door.LightCyan);
                    Door.ReadKey();
                    Door.ClrScr();
                    Door.GotoXY(1, 1);
                    Door.Write("\x1b[36;1mExisting Bots:");
                    y_offset = 2;
                    x_offset = 1;
                    col_count = 1;
                }
            }
            Door.GotoXY(1, 21);
            Door.TextColor(Door.LightCyan);
            Door.Write("\x1b[36;1mEnter Bot number to edit or (\x1b[33;1mA\x1b[36;1m)bort process:");
            Door.TextColor(Door.Yellow);
            Door.GotoXY(46, 21);
            string? userInput = Door.TextBox("", "1234567890,aA ", '\0', 2, 2, Door.Yellow);

            //Check for abort.
            if (userInput.Contains("A", StringComparison.InvariantCultureIgnoreCase) || userInput.Contains("ESC", StringComparison.InvariantCultureIgnoreCase) || String.IsNullOrWhiteSpace(userInput))
            {
                SysopMenu();
                return;
            }

            // When the field selector returns, control falls through to the Sysop Menu.
            await ModelEditorFieldSelector(userInput);
            SysopMenu();
            return;
        }

        /// <summary>
        /// Checks llm as a 1-based service number and shows the provider plus twelve numbered
        /// fields. It loops until a field from 1 to 12 is chosen or the user aborts. The chosen
        /// field's number (as text), the original input and the zero-based service index go to
        /// ModelEditor. A failed check returns to ListServicesToEdit, which reloads the
        /// configuration and redraws the list.
        /// </summary>
        private static async Task ModelEditorFieldSelector(string llm)
        {
            string? userInput = String.Empty;
            bool validChoice = false;
            int modelNumber;
            ServiceSettings settings = new();

            #region MyRegion
            List<ServiceSettings>? modelList = _config.Services?.ToList();

            //Validate user input, all user input starts as 1, I need it to start at 0 on the list.
            if (!int.TryParse(llm, out modelNumber))
            {
                Door.GotoXY(1, 23);
                Door.ClrEol();
                Door.GotoXY(1, 23);
                Door.TextColor(Door.LightRed);
                Door.Write($"Invalid selection: {modelNumber}. Returning to edit menu.");
                Thread.Sleep(750);
                await ListServicesToEdit();
                return;
            }
            // With 10 services, "11" fails the upper bound here and "0" fails the lower bound.
            if (modelNumber < 1 || modelNumber > modelList?.Count)
            {
                Door.GotoXY(1, 23);
                Door.ClrEol();
                Door.GotoXY(1, 23);
                Door.TextColor(Door.LightRed);
                Door.Write($"Invalid selection: {modelNumber}. Returning to edit menu.");
                Door.ReadKey();
                await ListServicesToEdit();
                return;
            }

            //Make sure the selected bot could be loaded.
            if (modelList?[modelNumber - 1] == null)
            {
                Door.GotoXY(1, 23);
                Door.ClrEol();
                Door.GotoXY(1, 23);
                Door.TextColor(Door.LightRed);
                Door.Write($"Error, could not load: {modelNumber}. Returning to edit menu.");
                Door.ReadKey();
                await ListServicesToEdit();
                return;
            }
            #endregion

            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.GotoXY(1, 1);
            Door.TextColor(Door.White);
            Door.Write("Bot's field values as defined in the config.toml file");
            // settings is the selected entry itself, taken from the list copied from
            // _config.Services.
            settings = modelList[modelNumber - 1];
            Door.GotoXY(1, 3);
            // The provider line has no number, so it cannot be chosen for editing. Each line is
            // passed to WriteMax with 115.
            Door.WriteMax("\x1b[33;1mProvider: \x1b[37m" + settings.Provider, 115);
            Door.GotoXY(1, 4);
            // The numbers 01 to 12 shown on these lines match the choices "1" to "12" accepted
            // below.
            Door.WriteMax("\x1b[33;1m01. \x1b[32;1mtitle: \x1b[37;1m" + settings.Title, 115);
            Door.GotoXY(1, 5);
            Door.WriteMax("\x1b[33;1m02. \x1b[32;1mll_model: \x1b[37;1m" + settings.LlModel, 115);
            Door.GotoXY(1, 6);
            Door.WriteMax($"\x1b[33;1m03. \x1b[32;1mcloud_llm: \x1b[37;1m{settings.CloudLLM}", 115);
            Door.GotoXY(1, 7);
            Door.WriteMax($"\x1b[33;1m04. \x1b[32;1mmax_tokens: \x1b[37;1m{settings.MaxTokens}", 115);
            Door.GotoXY(1, 8);
            Door.WriteMax("\x1b[33;1m05. \x1b[32;1mtoken_parameter_name: \x1b[37;1m" + settings.TokenParameterName, 115);
            Door.GotoXY(1, 9);
            Door.WriteMax($"\x1b[33;1m06. \x1b[32;1mverbose_response: \x1b[37;1m{settings.VerboseResponse}", 115);
            Door.GotoXY(1, 10);
            Door.WriteMax("\x1b[33;1m07. \x1b[32;1mrequest_string: \x1b[37;1m" + settings.RequestString, 115);
            Door.GotoXY(1, 11);
            Door.WriteMax("\x1b[33;1m08. \x1b[32;1mfollow_up: \x1b[37;1m" + settings.FollowUp, 115);
            Door.GotoXY(1, 12);
            Door.WriteMax($"\x1b[33;1m09. \x1b[32;1malways_plain_text: \x1b[37;1m{settings.AlwaysPlainText}", 115);
            Door.GotoXY(1, 13);
            Door.WriteMax("\x1b[33;1m10. \x1b[32;1mplain_text_prompt: \x1b[37;1m" + settings.PlainTextPrompt, 115);
            Door.GotoXY(1, 14);
            Door.WriteMax($"\x1b[33;1m11. \x1b[32;1minclude_in_bot2bot: \x1b[37;1m{settings.IncludeInBot2bot}", 115);
            Door.GotoXY(1, 15);
            Door.WriteMax($"\x1b[33;1m12. \x1b[32;1menabled: \x1b[37;1m{settings.Enabled}", 115);

            while (!validChoice)
            {
                Door.GotoXY(1, 19);
                Door.TextColor(Door.White);
                Door.Write("\x1b[36;1mEnter the number of the field you wish to edit or (\x1b[33;1mA\x1b[36;1m)bort edit: ");
                Door.TextColor(Door.Yellow);
                Door.GotoXY(65, 19);
                // Each pass of the loop redraws the prompt on row 19 and reads a fresh choice.
                userInput = Door.TextBox("", "1234567890,aA ", '\0', 2, 2, Door.Yellow);

                //Check for abort.
                if (userInput.Contains("A", StringComparison.InvariantCultureIgnoreCase) || userInput.Contains("ESC", StringComparison.InvariantCultureIgnoreCase))
                {
                    validChoice = true;
                    await ListServicesToEdit();
                    return;
                }
                //Validate user selection.
                if (userInput.Equals("1") || userInput.Equals("2") || userInput.Equals("3") || userInput.Equals("4") || userInput.Equals("5") || userInput.Equals("6") || userInput.Equals("7") || userInput.Equals("8") || userInput.Equals("9") || userInput.Equals("10") || userInput.Equals("11") || userInput.Equals("12"))
                {
                    validChoice = true;
                    // validChoice ends the loop once ModelEditor returns, so this method returns
                    // to ListServicesToEdit, which then shows the Sysop Menu.
                    await ModelEditor(settings, llm, userInput, modelNumber - 1);
                }
                else
                {
                    // The error message replaces the prompt row and is cleared after a key, so the
                    // next pass draws the prompt on a blank line.
                    Door.GotoXY(1, 19);
                    Door.ClrEol();
                    Door.GotoXY(1, 19);
                    Door.TextColor(Door.LightRed);
                    Door.Write("That was not a valid choice! Any key to try again.");
                    Door.ReadKey();
                    Door.GotoXY(1, 19);
                    Door.ClrEol();
                    Door.GotoXY(1, 19);
                }
            }
        }
        #endregion
    }
}
