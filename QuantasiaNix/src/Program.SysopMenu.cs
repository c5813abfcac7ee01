/*
 * Runs the sysop side of a terminal door program, plus chat helpers shared with the rest of
 * Program. SysopLoop draws the menu with SysopMenu and reads one key at a time. For permitted
 * users it sends the I, R, E and F keys to handlers. The handlers shown reload config.toml through
 * TomlUtils, page a numbered provider list, then either import models or run a provider-wide find
 * and replace of ll_model values that rewrites the file. Each handler refreshes the static
 * _filteredConfig before redrawing the menu. LoadModel copies one service and its provider into
 * static fields before a chat, TrimHistory and TrimHistory2 cap chat histories, and SetTimer polls
 * Door.CheckEvents every 30 seconds.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Tomlyn;
using CysaLio;
using System.Collections.Generic;
using System.Timers;
using System.Text;
using QuantasiaNix.Models;
using System.Linq;
using QuantasiaNix.Utils;
using System.Reflection.Metadata.Ecma335;
using static QuantasiaNix.Models.Configuration;

namespace QuantasiaNix
{
	partial class Program
	{
		/// <summary>
		/// Rough token count: a quarter of the character count, rounded down by integer division,
		/// but never below 1. For example, 10 characters give 2, while 3 characters or an empty
		/// string give 1. A null text throws.
		/// </summary>
		private static int EstimateTokens(string text)
		{
			return Math.Max(1, text.Length / 4);
		}

		/// <summary>
		/// Drops the oldest non-system messages from _chatHistory so that the newest messages fit
		/// within maxTokens. The result is estimated with EstimateTokens on each entry's "content"
		/// value.
		/// </summary>
		private static void TrimHistory(int maxTokens)
		{
			int total = 0;

			try
			{
				// _chatHistory[0] is the system prompt - never evict it
				if (_chatHistory.Count > 1)
				{
					// Walks from newest to oldest, keeping a running total. Index 0 is also
					// counted when it is reached, so the system prompt can be what tips the total
					// over.
					for (int i = _chatHistory.Count - 1; i >= 0; i--)
					{
						total += EstimateTokens(_chatHistory[i]["content"]);
						// The message that crosses the limit is removed along with everything
						// older than it, down to index 1. Example with maxTokens 250 and entries
						// of 10, 100, 100, 100, 100 tokens: i=4 gives 100, i=3 gives 200, i=2
						// gives 300. RemoveRange(1, 2) then leaves the system prompt and the last
						// two messages.
						if (total > maxTokens)
						{
							// Keep index 0 (system prompt), keep messages up to i that fit
							if (i > 0)
								_chatHistory.RemoveRange(1, i);
							break;
						}
					}
				}
			}
			catch(Exception ex)
			{
				// A missing "content" key or other failure is shown on screen and waits for a key,
				// and the history is left as it was.
				Door.ClrScr();
				Door.TextColor(Door.LightRed);
				Door.GotoXY(1, 1);
				Door.Write($"Error in TrimHistory() method.");
				Door.GotoXY(1, 2);
				Door.Write($"{ex.Message}");
				Door.WriteLn();
				Door.Write("Any key to continue");
				Door.ReadKey();
				return;
			}
		}

		/// <summary>
		/// Same trimming as TrimHistory, applied to _chatHistory2. A change to the algorithm in one
		/// belongs in the other.
		/// </summary>
		private static void TrimHistory2(int maxTokens)
		{
			int total = 0;

			try
			{
				// _chatHistory2[0] is the system prompt - never evict it
				if (_chatHistory2.Count > 1)
				{
					for (int i = _chatHistory2.Count - 1; i >= 0; i--)
					{
						total += EstimateTokens(_chatHistory2[i]["content"]);
						if (total > maxTokens)
						{
							// Keep index 0 (system prompt), keep messages up to i that fit
							if (i > 0)
								_chatHistory2.RemoveRange(1, i);
							break;
						}
					}
				}
			}
			catch(Exception ex)
			{
				Door.ClrScr();
				Door.TextColor(Door.LightRed);
				Door.GotoXY(1, 1);
				Door.Write($"Error in TrimHistory2() method.");
				Door.GotoXY(1, 2);
				Door.Write($"{ex.Message}");
				Door.WriteLn();
				Door.Write("Any key to continue");
				Door.ReadKey();
				return;
			}
		}

        /// <summary>
        /// 30000 ms is 30 seconds. AutoReset makes the event repeat, and setting Enabled starts the
        /// timer. Each call creates a new timer and stores it in aTimer, which OnTimedEvent uses to
        /// stop it.
        /// </summary>
        private static void SetTimer()
        {
            aTimer = new System.Timers.Timer(30000);
            aTimer.Elapsed += OnTimedEvent;
            aTimer.AutoReset = true;
            aTimer.Enabled = true;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so this runs alongside the
        /// menu code. Any exception from CheckEvents stops and disposes the timer, then shuts the
        /// door down with level 100.
        /// </summary>
        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            try
            {
                Door.CheckEvents();
            }
            catch (Exception ex)
            {
                aTimer.Stop();
                aTimer.Dispose();
                CloseDoor(100);
            }
        }

        private static void CloseDoor(int level)
        {
            Door.Shutdown(level);
        }

		/// <summary>
		/// modelNumber is the 1-based menu number, so it selects Services[modelNumber - 1] of the
		/// filtered config. A value of 0 or above the count throws ArgumentOutOfRangeException.
		/// _activeChat is set before the fields are copied and stays set when StartChat returns.
		/// </summary>
		private async static Task LoadModel(int modelNumber)
		{
			_activeChat = true;

			_serviceProvider = _filteredConfig.Services[modelNumber - 1].Provider;
			_serviceCloudProvider = _filteredConfig.Services[modelNumber - 1].CloudLLM;
			_serviceMaxTokens = _filteredConfig.Services[modelNumber - 1].MaxTokens;
			_serviceTokenParameterName = _filteredConfig.Services[modelNumber - 1].TokenParameterName;
			_serviceLLModel = _filteredConfig.Services[modelNumber - 1].LlModel;
			_serviceTitle = _filteredConfig.Services[modelNumber - 1].Title;
			_serviceVerboseResponse = _filteredConfig.Services[modelNumber - 1].VerboseResponse;
			_serviceRequestString = _filteredConfig.Services[modelNumber - 1].RequestString;
			_serviceEnabled = _filteredConfig.Services[modelNumber - 1].Enabled;
			_serviceReplaceCr = _filteredConfig.Services[modelNumber - 1].ReplaceCr;
			_servicePrependToFollowUp = _filteredConfig.Services[modelNumber - 1].PrependToFollowUp;
			_serviceFollowUp = _filteredConfig.Services[modelNumber - 1].FollowUp;
			_serviceAlwaysPlainText = _filteredConfig.Services[modelNumber - 1].AlwaysPlainText;
			_servicePlainTextPrompt = _filteredConfig.Services[modelNumber - 1].PlainTextPrompt;

			// The provider match is exact and case-sensitive. If no provider matches, the
			// _provider* fields keep whatever a previous load left in them.
			var defaultProvider = _filteredConfig.Providers.FirstOrDefault(m => m.Name == _serviceProvider);
			if (defaultProvider != null)
			{
				_providerName = defaultProvider.Name;
				_providerUrl = defaultProvider.Url;
				_providerApiKey = defaultProvider.ApiKey;
				_providerApiEnvironmentVariable = defaultProvider.ApiEnvironmentVariable;
				_providerPullListUrl = defaultProvider.PullListUrl;
			}

			// MainMenu(false) runs only after StartChat has completed.
			await StartChat(modelNumber);
			MainMenu(false);

		}

		/// <summary>
		/// Looks the provider up case-insensitively in the full _config rather than
		/// _filteredConfig, so _config must already be loaded. The method contains no await and
		/// finishes synchronously. When no provider matches, the _provider* fields are left
		/// unchanged.
		/// </summary>
		private async static Task LoadModelForProviderList(string provider)
		{
			var defaultProvider = _config.Providers.FirstOrDefault(m => m.Name.Equals(provider, StringComparison.InvariantCultureIgnoreCase));
			if (defaultProvider != null)
			{
				_providerName = defaultProvider.Name;
				_providerUrl = defaultProvider.Url;
				_providerApiKey = defaultProvider.ApiKey;
				_providerApiEnvironmentVariable = defaultProvider.ApiEnvironmentVariable;
				_providerPullListUrl = defaultProvider.PullListUrl;
			}

		}

		/// <summary>
		/// Menu loop for the sysop utilities. It repeats until Q is pressed, then returns to the
		/// main menu.
		/// </summary>
		private async static Task SysopLoop()
		{
			bool exitLoop = false;

			SysopMenu();

			try
			{
				do
				{
					// Reads the choice from the listed printable characters. A null result skips
					// the switch and the loop simply reads again.
					string option = Door.TextBox("", "`1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,./~!@#$%^&*()_+|QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>? ", '\0', 1, 1, 14);

					if (option != null)
					{
						option = option.ToUpper();
						switch (option)
						{
							case "I":
								// && binds tighter than ||, so the option is refused when the
								// sysop editor is off, or when a remote caller's access is below
								// SysopLevel. A local login passes regardless of access level.
								if (!_filteredConfig.SysopEditor || !Door.LocalLogin && Door.DropInfo.Access < _filteredConfig.SysopLevel)
								{
									break;
								}
								await ListCloudProvidersToWorkWith();
								break;
							case "R":
								if (!_filteredConfig.SysopEditor || !Door.LocalLogin && Door.DropInfo.Access < _filteredConfig.SysopLevel)
								{
									break;
								}
								await ListCloudProvidersToWorkWithAndRemove();
								break;
							case "E":
								if (!_filteredConfig.SysopEditor || !Door.LocalLogin && Door.DropInfo.Access < _filteredConfig.SysopLevel)
								{
									break;
								}
								await ListServicesToEdit();
								break;
							case "F":
								if (!_filteredConfig.SysopEditor || !Door.LocalLogin && Door.DropInfo.Access < _filteredConfig.SysopLevel)
								{
									break;
								}
								await ListCloudProvidersToWorkWithForFindAndReplace();
								break;
							case "Q":
								exitLoop = true;
								break;
						}

						// Blanks the echoed key at the answer position and puts the cursor back
						// there for the next key.
						Door.GotoXY(19, 10);
						Door.Write(new string(' ', 1));
						Door.GotoXY(19, 10);
					}
				}
				while ((!exitLoop));

				// Reached only on a normal Q exit. The error path below returns without calling
				// MainMenu.
				MainMenu(false);

			}
			catch (Exception ex)
			{

				Door.ClrScr();
				Door.GotoXY(1, 1);
				// "ex.log" is relative to the current working directory, not the StartupPath used
				// for config.toml.
				File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
				Door.Write($@"Sysop Utility Error: {ex.Message}");
				Door.WriteLn("");
				Door.WriteLn("(R)eturn To Main Menu");
				char? c;
				while (true)
				{
					c = Door.ReadKey();
					// char? converts implicitly to int?, so the key can be compared with the
					// character literals. Only R or r leaves the wait.
					int? key = c;

					if (key == 'R')
					{
						break;
					}

					if (key == 'r')
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// "Select an option: " is 18 characters long, so (19, 10) is the answer position that
		/// SysopLoop returns the cursor to. The escape sequences are ANSI colour codes: 36 is cyan,
		/// 33;1 bright yellow and 37 white.
		/// </summary>
		private static void SysopMenu()
		{
			Door.TextBackground(Door.Black);
			Door.ClrScr();
			Door.TextColor(Door.Yellow);
			Door.GotoXY(1, 1);
			Door.Write("Quantasia Sysop Menu");
			Door.GotoXY(1, 3);
			Door.Write("\u001b[36m(\u001b[33;1mI\u001b[36m)mport LLMs");
			Door.GotoXY(1, 4);
			Door.Write("\u001b[36m(\u001b[33;1mR\u001b[36m)emove Bots");
			Door.GotoXY(1, 5);
			Door.Write("\u001b[36m(\u001b[33;1mE\u001b[36m)dit Bots");
			Door.GotoXY(1, 6);
			Door.Write("\u001b[36m(\u001b[33;1mF\u001b[36m)ind and Replace ll_model Name Values");
			Door.GotoXY(1, 8);
			Door.Write("\u001b[37m(\u001b[33;1mQ\u001b[37m) Quit to Main Menu");
			Door.GotoXY(1, 10);
			Door.Write("Select an option: ");
			Door.GotoXY(19, 10);
		}

		private async static Task ListCloudProvidersToWorkWithForFindAndReplace()
		{
			bool goodOption = true;

			// The fresh Configuration is replaced at once by the file read from disk, so the list
			// reflects the current config.toml.
			_config = new Configuration();
			_config = TomlUtils.GetConfig();

			List<string> providerNames = [];
			List<Providers> availableProviders = [.. _config.Providers];

			Door.TextColor(Door.LightCyan);
			Door.TextBackground(Door.Black);
			Door.ClrScr();

			Door.GotoXY(1, 1);
			Door.Write("\u001b[36;1mExisting Providers:");

			// Each column holds rows 2 to 19, which is 18 entries. The second column starts at 1 +
			// 39 = 40. After 36 entries the screen waits for a key and starts over. Example with
			// 40 providers: 1–18 go in the left column, 19–36 in the right, then a key press, then
			// 37–40 on a new page.
			int row = 2, col = 1, column = 1, counter = 1;

			foreach (var f in availableProviders)
			{
				Door.GotoXY(col, row);
				string name = f.Name;
				providerNames.Add(name);
				Door.Write($"\u001b[33;1m{counter:D2} \u001b[32;1m{name}");
				row++;
				counter++;
				if (row >= 20)
				{
					if (column == 2)
					{
						Door.GotoXY(1, 23);
						Door.TextColor(Door.LightMagenta);
						Door.Write("Hit any key to see more...");
						Door.TextColor(Door.LightCyan);
						Door.ReadKey();
						Door.ClrScr();
						Door.GotoXY(1, 1);
						Door.Write("\u001b[36;1mExisting Providers:");
						row = 2;
						col = 1;
						column = 1;
					}
					else
					{
						row = 2;
						col += 39;
						column += 1;
					}

				}
				if (row >= 20 && column == 2)
				{
					Door.GotoXY(1, 23);
					Door.TextColor(Door.LightMagenta);
					Door.Write("Hit any key to see more...");
					Door.TextColor(Door.LightCyan);
					Door.ReadKey();
					Door.ClrScr();
					Door.GotoXY(1, 1);
					Door.Write("\u001b[36;1mExisting Providers:");
					row = 2;
					col = 1;
					column = 1;
				}

			}

			Door.GotoXY(1, 21);
			Door.TextColor(Door.LightCyan);
			Door.Write("\u001b[36;1mEnter provider number to work with or (\u001b[33;1mA\u001b[36;1m)bort process:");
			Door.TextColor(Door.Yellow);
			Door.GotoXY(56, 21);
			// Two characters at most, so only numbers 1 to 99 can be chosen.
			string input = Door.TextBox("", "1234567890,aA ", '\0', 2, 2, 14);
			input = input.ToUpper().Replace(" ", "");

			// After uppercasing and removing spaces, any A, any ESC text or an empty answer aborts
			// without a change.
			if (input.Contains("A", StringComparison.InvariantCultureIgnoreCase) || input.Contains("ESC", StringComparison.InvariantCultureIgnoreCase) || string.IsNullOrWhiteSpace(input))
			{
				_filteredConfig = TomlUtils.GetFilteredConfig();
			}
			else
			{
				// Input such as "1," fails the parse and is reported as an invalid selection.
				if (int.TryParse(input, out int selectedIndex))
				{
					if (selectedIndex < 1 || selectedIndex > availableProviders.Count)
					{
						Door.GotoXY(1, 23);
						Door.ClrEol();
						Door.GotoXY(1, 23);
						Door.TextColor(Door.LightRed);
						Door.Write($"Invalid selection: {selectedIndex}. Skipping.                   ");
						Door.ReadKey();
						goodOption = false;
					}
				}
				else
				{
					Door.GotoXY(1, 24);
					Door.ClrEol();
					Door.GotoXY(1, 24);
					Door.TextColor(Door.LightRed);
					Door.Write($"Invalid selection: {selectedIndex}. Skipping.                   ");
					Door.ReadKey();
					goodOption = false;
				}
				if (goodOption == true)
				{

					// The on-screen number is 1-based, hence the - 1.
					FindAndReplaceMenu(availableProviders[selectedIndex - 1].Name);
				}

				// Reloaded whether or not anything was edited, so the filtered view matches the
				// file as it is now on disk.
				_filteredConfig = TomlUtils.GetFilteredConfig();

			}

			SysopMenu();

		}

		/// <summary>
		/// Prompts for old and new ll_model names and asks for Y confirmation before passing them
		/// to FindAndReplaceModelNameInServices. Any cancel ends back at the redrawn sysop menu.
		/// </summary>
		private static void FindAndReplaceMenu(string provider)
		{
			Door.TextBackground(Door.Black);
			Door.ClrScr();

			Door.GotoXY(1, 1);
			Door.Write($"\u001b[33;1mFind and Replace Model Name in Services for Provider: \u001b[37;1m{provider}\u001b[0m");
			Door.GotoXY(1, 3);
			Door.Write("\u001b[37mThis menu option allows you to do a mass Find and Replace on all of a Service's");
			Door.GotoXY(1, 4);
			Door.Write("\u001b[37mll_model name values. You will enter the current ll_model name that you wish");
			Door.GotoXY(1, 5);
			Door.Write("\u001b[37mto replace first. You will then be asked to enter the new model name to");
			Door.GotoXY(1, 6);
			Door.Write("\u001b[37mreplace it with. This is a fast and convenient way to replace ll_model");
			Door.GotoXY(1, 7);
			Door.Write("\u001b[37mvalues in the config.toml file for multiple services (bots) at once.");
			Door.GotoXY(1, 10);
			Door.Write("\u001b[37;1m(\u001b[33;1mESC\u001b[37;1m) Return To Sysop Menu");
			Door.GotoXY(1, 12);
			Door.Write("\u001b[36mEnter OLD Model Name below:\u001b[0m");
			Door.GotoXY(1, 13);
			Door.Write("\u001b[37m>\u001b[33;1m");
			Door.GotoXY(2, 13);
			string oldModelName = Door.TextBox("", "`1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,./~!@#$%^&*()_+|QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>? ", '\0', 78, 78, 14);
			// A name is treated as a cancel if it is exactly A, contains ESC in any case, or is
			// blank. This means a model name containing "esc" cannot be entered here.
			if (!oldModelName.Equals("A", StringComparison.InvariantCultureIgnoreCase) && !oldModelName.Contains("ESC", StringComparison.InvariantCultureIgnoreCase) && !string.IsNullOrWhiteSpace(oldModelName))
			{
				Door.GotoXY(1, 14);
				Door.Write("\u001b[36mEnter NEW Model Name below:\u001b[0m");
				Door.GotoXY(1, 15);
				Door.Write("\u001b[37m>\u001b[33;1m");
				Door.GotoXY(2, 15);
				string newModelName = Door.TextBox("", "`1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,./~!@#$%^&*()_+|QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>? ", '\0', 78, 78, 14);
				if (!newModelName.Equals("A", StringComparison.InvariantCultureIgnoreCase) && !newModelName.Contains("ESC", StringComparison.InvariantCultureIgnoreCase) && !string.IsNullOrWhiteSpace(newModelName))
				{
					// Clears the ESC hint, since it no longer applies past this point.
					Door.GotoXY(1, 10);
					Door.ClrEol();

					Door.GotoXY(1, 17);
					Door.Write("\u001b[37;1mYou entered:");
					Door.GotoXY(1, 18);
					Door.Write($"\u001b[36;1mOld Model Name: \u001b[33;1m{oldModelName}");
					Door.GotoXY(1, 19);
					Door.Write($"\u001b[36;1mNew Model Name: \u001b[33;1m{newModelName}");

					Door.GotoXY(1, 21);

					Door.Write("\u001b[32;1mIs this correct? (\u001b[33;1mY\u001b[32;1m)es or (\u001b[33;1mN\u001b[32;1m)o: ");
					Door.TextColor(Door.Yellow);

					// Only Y or y confirms, and any other key cancels.
					char? c = Door.ReadKey();
					if (c == 'Y' || c == 'y')
					{
						Door.GotoXY(1, 21);
						Door.ClrEol();

						FindAndReplaceModelNameInServices(provider, oldModelName, newModelName);

					}
					else
					{
						Door.GotoXY(1, 21);
						Door.ClrEol();
						Door.GotoXY(1, 21);
						Door.Write("\u001b[31;1mFind and Replace cancelled. Press any key to return to Sysop Menu.");
						Door.ReadKey();
					}

				}
			}
			SysopMenu();

		}

		/// <summary>
		/// Replaces ll_model for every service of the provider whose current model equals
		/// oldModelName. Both comparisons ignore case. Example: services (x, m1), (X, M1) and (x,
		/// m2), with m1 replaced by m9 for provider x, change the first two and report 2.
		/// </summary>
		private static void FindAndReplaceModelNameInServices(string provider, string oldModelName, string newModelName)
		{
			try
			{
				int changeCount = 0;
				// Reads config.toml again so the edit starts from the file on disk, not from an
				// older in-memory copy.
				_config = TomlUtils.GetConfig();

				foreach (var service in _config.Services)
				{
					if (service.Provider.Equals(provider, StringComparison.InvariantCultureIgnoreCase) && service.LlModel.Equals(oldModelName, StringComparison.InvariantCultureIgnoreCase))
					{
						service.LlModel = newModelName;
						changeCount++;
					}
				}

				// The whole configuration is serialized and overwrites config.toml in the startup
				// directory, even when changeCount is 0.
				var tomlString = Toml.FromModel(_config);
				File.WriteAllText(StringUtils.PathCombine(ProcessUtils.StartupPath, "config.toml"), tomlString);

				// Reloads from the written file, so _config holds what Tomlyn actually produced.
				_config = new Configuration();
				_config = TomlUtils.GetConfig();

				Door.GotoXY(1, 23);
				Door.Write($"\u001b[33;1m{changeCount} \u001b[32;1mservice(s) updated with new model name. \u001b[36;1mPress any key to continue.");
				Door.ReadKey();
			}
			catch (Exception ex)
			{
				Door.ClrScr();
				Door.GotoXY(1, 1);
				File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
				Door.Write($"\u001b[36;1mError in FindAndReplaceModelNameInServices() method: {ex.Message}");
				Door.WriteLn("");
				Door.WriteLn("\u001b[37;1m(R)eturn To Sysop Menu");
				char? c;
				while (true)
				{
					c = Door.ReadKey();
					int? key = c;

					if (key == 'R')
					{
						break;
					}

					if (key == 'r')
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Same provider picker as the find-and-replace one, but a valid choice loads the provider
		/// and imports its models.
		/// </summary>
		private async static Task ListCloudProvidersToWorkWith()
		{
			bool goodOption = true;

			_config = new Configuration();
			_config = TomlUtils.GetConfig();

			List<string> providerNames = [];
			List<Providers> availableProviders = [.. _config.Providers];

			Door.TextColor(Door.LightCyan);
			Door.TextBackground(Door.Black);
			Door.ClrScr();

			Door.GotoXY(1, 1);
			Door.Write("\u001b[36;1mExisting Providers:");

			int row = 2, col = 1, column = 1, counter = 1;

			foreach (var f in availableProviders)
			{
				Door.GotoXY(col, row);
				string name = f.Name;
				providerNames.Add(name);
				Door.Write($"\u001b[33;1m{counter:D2} \u001b[32;1m{name}");
				row++;
				counter++;
				if (row >= 20)
				{
					if (column == 2)
					{
						Door.GotoXY(1, 23);
						Door.TextColor(Door.LightMagenta);
						Door.Write("Hit any key to see more...");
						Door.TextColor(Door.LightCyan);
						Door.ReadKey();
						Door.ClrScr();
						Door.GotoXY(1, 1);
						Door.Write("\u001b[36;1mExisting Providers:");
						row = 2;
						col = 1;
						column = 1;
					}
					else
					{
						row = 2;
						col += 39;
						column += 1;
					}

				}
				if (row >= 20 && column == 2)
				{
					Door.GotoXY(1, 23);
					Door.TextColor(Door.LightMagenta);
					Door.Write("Hit any key to see more...");
					Door.TextColor(Door.LightCyan);
					Door.ReadKey();
					Door.ClrScr();
					Door.GotoXY(1, 1);
					Door.Write("\u001b[36;1mExisting Providers:");
					row = 2;
					col = 1;
					column = 1;
				}

			}

			Door.GotoXY(1, 21);
			Door.TextColor(Door.LightCyan);
			Door.Write("\u001b[36;1mEnter provider number to work with or (\u001b[33;1mA\u001b[36;1m)bort process:");
			Door.TextColor(Door.Yellow);
			Door.GotoXY(56, 21);
			string input = Door.TextBox("", "1234567890,aA ", '\0', 2, 2, 14);
			input = input.ToUpper().Replace(" ", "");

			if (input.Contains("A", StringComparison.InvariantCultureIgnoreCase) || input.Contains("ESC", StringComparison.InvariantCultureIgnoreCase) || string.IsNullOrWhiteSpace(input))
			{
				_filteredConfig = TomlUtils.GetFilteredConfig();
			}
			else
			{
				if (int.TryParse(input, out int selectedIndex))
				{
					if (selectedIndex < 1 || selectedIndex > availableProviders.Count)
					{
						Door.GotoXY(1, 23);
						Door.ClrEol();
						Door.GotoXY(1, 23);
						Door.TextColor(Door.LightRed);
						Door.Write($"Invalid selection: {selectedIndex}. Skipping.                   ");
						Door.ReadKey();
						goodOption = false;
					}
				}
				else
				{
					Door.GotoXY(1, 24);
					Door.ClrEol();
					Door.GotoXY(1, 24);
					Door.TextColor(Door.LightRed);
					Door.Write($"Invalid selection: {selectedIndex}. Skipping.                   ");
					Door.ReadKey();
					goodOption = false;
				}
				if (goodOption == true)
				{
					// LoadModelForProviderList fills the _provider* fields from this provider
					// before the import runs.
					await LoadModelForProviderList(availableProviders[selectedIndex - 1].Name);
					await ImportModelsFromProviderList(availableProviders[selectedIndex - 1].Name);
					_filteredConfig = TomlUtils.GetFilteredConfig();

				}
				else
				{
					_filteredConfig = TomlUtils.GetFilteredConfig();
				}

			}

			SysopMenu();

		}

		/// <summary>
		/// Fetches the provider's model list from its PullListUrl and shows the model ids in the
		/// paged two-column layout. Nothing here catches HTTP or JSON failures, so they propagate
		/// to the caller.
		/// </summary>
		private async static Task ListCloudProviders(string provider)
		{
			List<string> modelNames = [];
			int totalPulls = 0;

			await LoadModelForProviderList(provider);

			using var httpClient = new HttpClient();
			EnvironmentConfigReader(out _, out string apiKey, out _);

			string pullListUrl = _providerPullListUrl;

			using var request = new HttpRequestMessage(HttpMethod.Get, pullListUrl);
			// The bearer header is sent only when a key is set, from the environment variable or
			// else the provider's ApiKey in the config.
			if (!string.IsNullOrEmpty(apiKey))
			{
				request.Headers.Add("Authorization", $"Bearer {apiKey}");
			}

			// Send the request and ensure a successful response
			using var response = await httpClient.SendAsync(request);
			// A non-success status throws HttpRequestException before anything is drawn.
			response.EnsureSuccessStatusCode();

			var json = await response.Content.ReadAsStringAsync();
			using var doc = JsonDocument.Parse(json);

			// Expects a root object with a "data" array whose items carry an "id" string, the
			// shape of OpenAI-style model lists. A missing property makes GetProperty throw
			// KeyNotFoundException.
			foreach (var item in doc.RootElement.GetProperty("data").EnumerateArray())
			{
				string data = item.GetProperty("id").GetString();
				modelNames.Add(data);
				totalPulls++;
			}

			Door.TextColor(Door.LightCyan);
			Door.TextBackground(Door.Black);
			Door.ClrScr();

			Door.GotoXY(1, 1);
			Door.Write("\u001b[36;1mExisting Models:");

			// Same layout and paging as the provider lists: 18 rows per column, two columns, then
			// a key press.
			int row = 2, col = 1, column = 1, counter = 1;

			foreach (var m in modelNames)
			{

				Door.GotoXY(col, row);
				Door.Write($"\u001b[33;1m{counter:D2} \u001b[32;1m{m}");
				row++;
				counter++;
				if (row >= 20)
				{
					if (column == 2)
					{
						Door.GotoXY(1, 23);
						Door.TextColor(Door.LightMagenta);
						Door.Write("Hit any key to see more...");
						Door.TextColor(Door.LightCyan);
						Door.ReadKey();
						Door.ClrScr();
						Door.GotoXY(1, 1);
						Door.Write("\u001b[36;1mExisting Models:");
						row = 2;
						col = 1;
						column = 1;
					}
					else
					{
						row = 2;
						col += 39;
						column += 1;
					}

				}
				if (row >= 20 && column == 2)
				{
					Door.GotoXY(1, 23);
					Door.TextColor(Door.LightMagenta);
					Door.Write("Hit any key to see more...");
					Door.TextColor(Door.LightCyan);
					Door.ReadKey();
					Door.ClrScr();
					Door.GotoXY(1, 1);
					Door.Write("\u001b[36;1mExisting Models:");
					row = 2;
					col = 1;
					column = 1;
				}
			}

		}

	}

}
