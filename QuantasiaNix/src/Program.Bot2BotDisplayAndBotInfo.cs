/*
 * Runs a bot-to-bot chat and bot information screens on a text terminal through the Door class.
 * CallLMStudio posts one turn to a chat endpoint and keeps a response id for each bot, so the next
 * turn continues the same conversation. FormatBot2BotText adds each reply to the shared _convo and
 * _chatSession line buffers, and ShowPagedBot2Bot pages through such a list by key. BotInfoLoop
 * repeats ListServicesForBotInfo and GetBotInfo until the user cancels, then reloads
 * _filteredConfig and returns to MainMenu. ListAvailableServicePacks lists pack archives from an
 * import folder, and DualLLM sends one prompt to two models at once.
 */
using CysaLio;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using QuantasiaNix.Models;
using QuantasiaNix.Utils;
using static QuantasiaNix.Utils.TomlUtils;

namespace QuantasiaNix
{
	internal partial class Program
	{
		/// <summary>
		/// Sends one prompt for bot 1 or bot 2 and returns the reply text, or an "Error: Link
		/// severed." string on any failure, so callers always get a string. botNum 1 selects the
		/// first key and response-id slot, and any other value selects the second.
		/// </summary>
		private static async Task<string> CallLMStudio(string url, string model, string prompt, int botNum)
		{
			var providerApiKey = string.Empty;
			if (botNum == 1)
			{
				// An environment variable, when set, takes precedence over the key held in the
				// configured field.
				providerApiKey = Environment.GetEnvironmentVariable(_providerApiEnvironmentVariable!) ?? _providerApiKey;
			}
			else
			{
				providerApiKey = Environment.GetEnvironmentVariable(_providerApiEnvironmentVariable2!) ?? _providerApiKey2;
			}

			if (!string.IsNullOrEmpty(providerApiKey))
			{
				// The headers are rebuilt on every call because _client is shared, so a key set
				// for one bot would otherwise still be sent for the other bot, or for a keyless
				// endpoint.
				_client!.DefaultRequestHeaders.Clear();
				_client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", providerApiKey);
				_client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			}
			else
			{
				_client!.DefaultRequestHeaders.Clear();
			}

			string jsonPayload;

			// When a response id has been saved for this bot, previous_response_id asks the server
			// to continue that conversation, so only the new prompt is sent and not the whole
			// history.
			if (botNum == 1)
			{
				if (string.IsNullOrEmpty(_responseIdLmStudio))
				{
					jsonPayload = JsonSerializer.Serialize(new
					{
						model = model,
						input = prompt
					});
				}
				else
				{
					jsonPayload = JsonSerializer.Serialize(new
					{
						model = model,
						input = prompt,
						previous_response_id = _responseIdLmStudio
					});
				}
			}
			else
			{
				if (string.IsNullOrEmpty(_responseIdLmStudio2))
				{
					jsonPayload = JsonSerializer.Serialize(new
					{
						model = model,
						input = prompt
					});
				}
				else
				{
					jsonPayload = JsonSerializer.Serialize(new
					{
						model = model,
						input = prompt,
						previous_response_id = _responseIdLmStudio2
					});
				}
			}

			using var content = new StringContent(jsonPayload, Encoding.UTF8, "application/json");

			try
			{
				using var response = await _client!.PostAsync(url, content);
				// A non-success status throws here and is turned into the error string by the
				// catch below.
				response.EnsureSuccessStatusCode();

				var jsonResponse = await response.Content.ReadAsStringAsync();


				using JsonDocument doc = JsonDocument.Parse(jsonResponse);
				var root = doc.RootElement;

				// These discarded reads still check the reply's shape, because GetProperty throws
				// when a property is missing and sends the call to the error path.
				_ = root.GetProperty("model_instance_id").GetString();
				var responseId = root.GetProperty("response_id").GetString();

				var output = root.GetProperty("output");
				// The message item is read, after any reasoning item. An output with no message item
				// throws here and goes to the same error path.
				var firstItem = output.EnumerateArray().First(o => o.GetProperty("type").GetString() == "message");
				_ = firstItem.GetProperty("type").GetString();
				var messageText = firstItem.GetProperty("content").GetString();

				var stats = root.GetProperty("stats");
				_ = stats.GetProperty("input_tokens").GetInt32();
				_ = stats.GetProperty("total_output_tokens").GetInt32();
				_ = stats.GetProperty("reasoning_output_tokens").GetInt32();
				_ = stats.GetProperty("tokens_per_second").GetDouble();
				_ = stats.GetProperty("time_to_first_token_seconds").GetDouble();

				// The id is saved only after the whole reply has parsed, so a failed call leaves
				// the previous chain in place.
				if (botNum == 1)
				{
					_responseIdLmStudio = responseId;
				}
				else
				{
					_responseIdLmStudio2 = responseId;
				}

				messageText ??= string.Empty;

				return messageText;
			}
			catch (Exception ex)
			{
				return "Error: Link severed. " + ex.Message;
			}
		}

		/// <summary>
		/// Adds one bot reply to _convo and _chatSession, wrapped to 79 columns, and appends the
		/// reply without ANSI codes to _unformattedChatSession. The second argument is the
		/// caller's colour name and is not written.
		/// </summary>
		private static void FormatBot2BotText(string text, string prompt)
		{
			// Each buffer is capped at the larger of its default and ScrollbackBufferLines: with
			// ScrollbackBufferLines 50 the cap is 100, and a _convo of 130 lines loses its oldest
			// 30. The trim runs before the new lines are added, so a list can exceed its cap until
			// the next call.
			int maxConvoSize = 100;
			if (_config.ScrollbackBufferLines > 100)
			{
				maxConvoSize = _config.ScrollbackBufferLines;
			}
			if (_convo.Count > maxConvoSize)
			{
				var howMuchToDelete = _convo.Count - maxConvoSize;

				if (_convo.Count >= howMuchToDelete)
				{
					_convo.RemoveRange(0, howMuchToDelete);
					// The bottom-line marker moves up by the number of lines removed, so it keeps
					// pointing at the same text, and it is clamped at zero.
					_currentBottomOfConvoLine -= howMuchToDelete;
					if (_currentBottomOfConvoLine < 0)
					{
						_currentBottomOfConvoLine = 0;
					}
				}
			}
			var maxChatSession = 1000;
			if (_config.ScrollbackBufferLines > 1000)
			{
				maxChatSession = _config.ScrollbackBufferLines;
			}
			if (_chatSession.Count > maxChatSession)
			{
				var howMuchToDelete = _chatSession.Count - maxChatSession;

				if (_chatSession.Count >= howMuchToDelete)
				{
					_chatSession.RemoveRange(0, howMuchToDelete);
				}
			}
			if (string.IsNullOrWhiteSpace(_serviceReplaceCr))
			{
				_serviceReplaceCr = "^";
			}
			if (string.IsNullOrWhiteSpace(_servicePrependToFollowUp))
			{
				_servicePrependToFollowUp = "#UP#";
			}

			if (!string.IsNullOrWhiteSpace(text))
			{
				var breakLines = 79;
				// Escape sequences that arrive as literal text, such as a backslash followed by
				// u001b, 033 or x1B, become real ESC characters so they take effect on screen.
				text = text.Replace("\\u001b", "\x1b", StringComparison.InvariantCultureIgnoreCase);
				text = text.Replace("\\033", "\x1b");
				text = text.Replace("\\x1B", "\x1b", StringComparison.InvariantCultureIgnoreCase);
				// A literal backslash-n becomes '^'. That splits the line below only while
				// _serviceReplaceCr is '^'.
				text = text.Replace("\\n", "^");
				// The whole accumulated transcript is stripped of ANSI codes on each call, not
				// only the new text.
				_unformattedChatSession = _unformattedChatSession + "\n\r" + text;
				_unformattedChatSession = AnsiStripper.StripAnsi(_unformattedChatSession);
				// The separator is added only when earlier text exists, so the first reply doesn't
				// start with a divider.
				if (_convo.Count > 0)
				{
					_convo.Add("\x1b[1;31m---+---\x1b[0m");
				}
				if (_chatSession.Count > 0)
				{
					_chatSession.Add("---+---");
				}
				if (_isWindows)
				{
					text = text.Replace('\r'.ToString(), "");
					text = text.Replace('\n'.ToString(), _serviceReplaceCr);
					foreach (var c in text)
					{
						// On Windows each character is passed through
						// Cp437Converter.ConvertToCP437, and every occurrence of that character is
						// replaced.
						text = text.Replace(c, Cp437Converter.ConvertToCP437(c));
					}
				}
				else
				{
					text = text.Replace('\r'.ToString(), "");
					text = text.Replace('\n'.ToString(), _serviceReplaceCr);
				}
				// Real newlines have already been turned into _serviceReplaceCr, so this split
				// yields the logical lines, and each is wrapped to 79 columns.
				var textLinesTemp = text.Split(_serviceReplaceCr);

				foreach (var textLine in textLinesTemp)
				{
					var lines = AnsiWordWrapper.Wrap(textLine, breakLines);
					_convo.AddRange(lines);
					_chatSession.AddRange(lines);
				}

			}
		}
		/// <summary>
		/// Shows lines in pages of pageHeight rows starting at index, and redraws after each scroll
		/// key until ESC, key 10 or space. With refresh false, the first pass redraws only the
		/// footer and keeps the lines already on screen.
		/// </summary>
		private static void ShowPagedBot2Bot(List<string> lines, int pageHeight, int index, bool refresh = true)
		{
			bool refreshScreen = true;
			string downSymbol, upSymbol, filledBlock;
			bool canGoDown = true;
			bool canGoUp = true;
			
			// Local logins get plain ASCII symbols in place of the block and arrow characters.
			if (_isWindows)
			{
				if (Door.LocalLogin)
				{
					filledBlock = "x";
				}
				else
				{
					filledBlock = $"{'■'}";
				}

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
			}
			else
			{
				if (Door.LocalLogin)
				{
					filledBlock = "x";
				}
				else
				{
					filledBlock = $"■";
				}
				
				if (Door.LocalLogin)
				{
					downSymbol = "v";
				}
				else
				{
					downSymbol = $"↓";
				}
				if (Door.LocalLogin)
				{
					upSymbol = "^";
				}
				else
				{
					upSymbol = $"↑";
				}
			}
			string downIndicator = "\x1b[1;31m" + filledBlock;
			string upIndicator = "\x1b[1;31m" + filledBlock;

			if(string.IsNullOrWhiteSpace(_servicePrependToFollowUp))
			{
				_servicePrependToFollowUp = "#UP#";
			}

			while (true)
			{
				if (refreshScreen)
				{

					Door.TextBackground(Door.Black);
					Door.TextColor(Door.LightGray);

					if (refresh)
					{
						Door.ClrScr();
						// The index, including any value a page jump pushed out of range, is
						// passed through ScrollToLine before drawing.
						index = ScrollToLine(index, lines.Count, pageHeight);
						int i;
						// The empty loop only counts the rows that fit: i ends as the smaller of
						// pageHeight and lines.Count minus index. With 50 lines, index 40 and
						// pageHeight 18, i is 10 and 50 is not below 50, so down is turned off.
						for (i = 0; i < pageHeight && index + i < lines.Count; i++) { ; }
						if (index + i < lines.Count)
						{
							downIndicator = "\x1b[1;32m" + downSymbol;
							canGoDown = true;
						}
						else
						{
							downIndicator = "\x1b[1;31m" + filledBlock;
							canGoDown = false;
						}
						if (index == 0)
						{
							upIndicator = "\x1b[1;31m" + filledBlock;
							canGoUp = false;
						}
						else
						{
							upIndicator = "\x1b[1;32m" + upSymbol;
							canGoUp = true;
						}
						for (int printPos = 0; printPos < pageHeight && index + printPos < lines.Count; printPos++)
						{
							string line = (lines[index + printPos]);
							// The A::, B:: and END:: markers select a colour for that line;
							// Replace swaps every occurrence in the line, not only the prefix.
							if (line.StartsWith("A::"))
							{
								line = line.Replace("A::", "\x1b[36;1m");
							}
							if (line.StartsWith("B::"))
							{
								line = line.Replace("B::", "\x1b[33;1m");
							}
							if (line.StartsWith("END::"))
							{
								line = line.Replace("END::", "\x1b[37;1m");
								line = line.Replace("/go", "\x1b[32;1m/go\x1b[37;1m");
							}
							Door.GotoXY(1, printPos + 1);
							Door.Write(line);
							// Records the top line that was last drawn, for use elsewhere.
							_currentConvoIndexPosition = index;
						}
					}
					refresh = true;

					Door.TextBackground(Door.Black);
					Door.GotoXY(1, 24);
					Door.Write(new String(' ', 79));
					Door.GotoXY(1, 24);
					Door.Write("\x1b[35m* = \x1b[37mAction phrases\x1b[0m");
					Door.GotoXY(1, 19);
					Door.ClrEol();
					Door.GotoXY(1, 19);
					Door.Write($"\x1b[0m\x1b[37mKeys {downIndicator}\x1b[0m\x1b[37m [\x1b[33;1m2\x1b[0m\x1b[37m-Dn/\x1b[33;1m3\x1b[0m\x1b[37m-PgDn\x1b[0m\x1b[37m] [\x1b[33;1m8\x1b[0m\x1b[37m-Up/\x1b[33;1m9\x1b[0m\x1b[37m-PgUp\x1b[0m\x1b[37m] {upIndicator} \x1b[0m\x1b[37mwill scroll screen, hit \x1b[33;1mENTER\x1b[0m\x1b[37m to \x1b[37;1mchat\x1b[0m\x1b[37m.\x1b[0m");
				}

				refreshScreen = false;

				var key = Door.ReadKey();
				if (key != null)
				{
					// Digits and the arrow and page characters all map to the same moves;
					// upper-casing leaves them unchanged.
					var realKey = char.ToUpper((char)key);

					switch (realKey)
					{
						case '2':
						case '↓':
							// The canGoUp and canGoDown flags come from the last redraw, so a key
							// that can't move the view causes no redraw.
							if (!canGoDown) break;
							index++;
							refreshScreen = true;
							break;

						case '8':
						case '↑':
							if (!canGoUp) break;
							index--;
							refreshScreen = true;
							break;

						case '3':
						case '→':
						case '⇟':
							if (!canGoDown) break;
							index += pageHeight;
							refreshScreen = true;
							break;

						case '9':
						case '←':
						case '⇞':
							if (!canGoUp) break;
							index -= pageHeight;
							refreshScreen = true;
							break;
					}
				}

				// The loop ends on ESC, key 10 or space, whether or not the key also matched a
				// case above.
				if (key == ESC || key == 10 || key == SPACE)
					break;

			}

			Door.ClearBuffers();
			Door.GotoXY(1, 19);
			Door.ClrEol();
		}

		private static async Task ListServicesForBotInfo()
		{
			// Only enabled services are listed, and each is numbered i+1 by its position in this
			// filtered list.
			var services = _filteredConfig.Services.Where(s => s.Enabled == true).ToList();
			Door.TextColor(Door.LightCyan);
			Door.TextBackground(Door.Black);
			Door.ClrScr();
			Door.GotoXY(1, 1);
			Door.Write($"\x1b[37;1mSelect Bot Number To Get More Info On It:");
			var count = 0;
			int x = 1;
			int y = 3;
			for (int i = 0; i < services.Count; i++)
			{
				var service = services[i];
				if (service.Enabled)
				{
					count++;
					// Items 1 to 17 fill column 1 from row 3, the 18th starts column 41 back at
					// row 3, and nothing after the 32nd is drawn.
					if (count == 18)
					{
						x = 41;
						y = 3;
					}
					if (count < 33)
					{
						Door.GotoXY(x, y);
						// The first three bots are always shown as selectable; later ones are
						// greyed and starred unless _isRegistered is set.
						if (i < 3)
						{
							Door.Write($"\x1b[32;1m(\x1b[33;1m{i + 1}\x1b[32;1m) {service.Title}");
						}
						else
						{
							if (_isRegistered)
							{
								Door.Write($"\x1b[32;1m(\x1b[33;1m{i + 1}\x1b[32;1m) {service.Title}");
							}
							else
							{
								Door.Write($"\x1b[37m(\x1b[37m{i + 1}\x1b[37m) *{service.Title}");
							}
						}
						y++;
					}
				}
			}
		}

		private static async Task BotInfoLoop()
		{
			bool doLoop = true;
			do
			{
				await ListServicesForBotInfo();
				Door.GotoXY(1, 21);
				Door.TextColor(Door.LightCyan);
				Door.Write("\x1b[36;1mEnter bot number to get more info on it, or (\x1b[33;1mC\x1b[36;1m)ancel: ");
				Door.TextColor(Door.Yellow);
				Door.GotoXY(55, 21);
				// The input allows two characters from the given set, then is upper-cased with
				// spaces removed, so "c" and " C" both cancel.
				string llm = Door.TextBox("", "1234567890,cC ", '\0', 2, 2, Door.Yellow);
				llm = llm.ToUpper().Replace(" ", "");
				if (llm.Contains("C", StringComparison.InvariantCultureIgnoreCase) || llm.Contains("ESC", StringComparison.InvariantCultureIgnoreCase))
				{
					doLoop = false;
				}
				else
				{
					await GetBotInfo(llm);
				}


			} while (doLoop);
			// The filtered config is reloaded after the loop, before control goes back to
			// MainMenu.
			_filteredConfig = TomlUtils.GetFilteredConfig();
			MainMenu(false);
		}
		private static async Task GetBotInfo(string llm)
		{
			bool getTheInfo = true;
			ServiceSettings service = new ServiceSettings();
			var services = _filteredConfig.Services?.ToList();

			// The number is 1-based and is checked against every service in _filteredConfig, which
			// holds only the enabled ones shown in the list.
			if (int.TryParse(llm, out int value))
			{
				// A lifted comparison: when Services is null the test is false, so the selection
				// is rejected.
				if (value > 0 && value <= services?.Count)
				{
					// all good
				}
				else
				{
					Door.GotoXY(1, 23);
					Door.ClrEol();
					Door.GotoXY(1, 23);
					Door.TextColor(Door.LightRed);
					Door.Write($"Invalid selection: {value}. Any key to continue.");

					Door.ReadKey();
					getTheInfo = false;
				}
			}
			else
			{
				Door.GotoXY(1, 23);
				Door.ClrEol();
				Door.GotoXY(1, 23);
				Door.TextColor(Door.LightRed);
				// When parsing fails, value has been set to 0, so this message shows 0.
				Door.Write($"Invalid selection: {value}. Any key to continue.");


				Door.ReadKey();
				getTheInfo = false;
			}
			if (getTheInfo)
			{
				// The 1-based choice maps to a zero-based index: entering 3 shows services[2].
				service = services![value - 1];

				Door.TextBackground(Door.Black);
				Door.ClrScr();
				Door.GotoXY(1, 1);
				Door.TextColor(Door.LightMagenta);
				Door.Write($"Information screen for selected Bot \x1b[37;1m{value}:");
				Door.GotoXY(1, 2);
				Door.WriteMax($"\x1b[33;1mProvider: \x1b[37m" + service.Provider, 101);
				Door.GotoXY(1, 3);
				Door.WriteMax($"\x1b[32;1mTitle: \x1b[37;1m" + service.Title, 101);
				Door.GotoXY(1, 4);
				Door.WriteMax($"\x1b[32;1mModel Name: \x1b[37;1m" + service.LlModel, 101);
				Door.GotoXY(1, 5);
				Door.WriteMax($"\x1b[32;1mCloud Model: \x1b[37;1m{service.CloudLLM}", 115);
				Door.GotoXY(1, 6);
				Door.WriteMax($"\x1b[32;1mMax Tokens: \x1b[37;1m{service.MaxTokens}", 115);
				Door.GotoXY(1, 7);
				Door.Write($"\x1b[32;1mBot's Instruction Set:");
				Door.GotoXY(1, 8);
				Door.TextColor(Door.White);

				// The instruction text is wrapped to 80 columns and written one line per row from
				// row 8.
				var lines = StringUtils.WordWrap(service.RequestString, 80);
				var line = 8;
				foreach (var l in lines)
				{
					Door.GotoXY(1, line);
					Door.Write($"{l}");
					line++;
				}
				Door.GotoXY(1, 23);
				Door.TextColor(Door.White);
				Door.Write("\x1b[36;1mAny key to continue.");

				Door.ReadKey();
			}
		}

		private static async Task ListAvailableServicePacks()
		{
			var selections = new List<string>();

			// The import folder is created if needed, so listing an empty or new folder still
			// works.
			LorledorFileUtils.CreateFolder(ProcessUtils.StartupPath, "import", true);

			var dirInfo = new DirectoryInfo(StringUtils.PathCombine(ProcessUtils.StartupPath, "import"));

			Door.TextColor(Door.LightCyan);
			Door.TextBackground(Door.Black);

			Door.ClrScr();

			Door.GotoXY(1, 1);
			Door.Write($"\x1b[36;1mAvailable Service Packs:");

			var posX = 2;
			var firstPosition = 1;
			var colPosX = 1;
			var count = 1;
			// Only archives named QSP_*.zip are offered, and each is numbered by its 1-based
			// position in selections.
			var files = dirInfo.GetFiles("QSP_*.zip");
			foreach (var file in files)
			{
				Door.GotoXY(firstPosition, posX);
				var fileName = file.Name;
				selections.Add(fileName);
				Door.Write($"\x1b[33;1m{count.ToString("D2")} \x1b[32;1m{fileName} {file.CreationTime}");
				posX++;
				count++;

				#region PAGER
				// Entries fill rows 2 to 19 of one column, then a second column at x+39; when the
				// second column is full, the screen pauses for a key and starts over.
				if (posX >= 20)
				{

					if (colPosX == 2)
					{
						Door.GotoXY(1, 23);
						Door.TextColor(Door.LightMagenta);
						Door.Write("Hit any key to see more...");
						Door.TextColor(Door.LightCyan);
						Door.ReadKey();
						Door.ClrScr();
						Door.GotoXY(1, 1);
						Door.Write($"\x1b[36;1mExisting Service Packs:");

						posX = 2;
						firstPosition = 1;
						colPosX = 1;
					}
					else
					{
						posX = 2;
						firstPosition += 39;
						colPosX++;
					}
				}
				if ((posX >= 20) && (colPosX == 2))
				{
					Door.GotoXY(1, 23);
					Door.TextColor(Door.LightMagenta);
					Door.Write("Hit any key to see more...");
					Door.TextColor(Door.LightCyan);
					Door.ReadKey();
					Door.ClrScr();
					Door.GotoXY(1, 1);
					Door.Write($"\x1b[36;1mExisting Service Packs:");
					posX = 2;
					firstPosition = 1;
					colPosX = 1;
				}
				#endregion
			}

			Door.GotoXY(1, 21);
			Door.TextColor(Door.LightCyan);
			Door.Write("\x1b[36;1mEnter numbers to import, separate each selection by a comma or (\x1b[33;1mA\x1b[36;1m)bort process.");
			Door.TextColor(Door.Yellow);
			Door.GotoXY(1, 22);
			// Up to 79 characters of digits, commas and 'A' are accepted; any 'A' aborts back to
			// MainMenu.
			string choice = Door.TextBox("", "1234567890,aA ", '\0', 79, 79, Door.Yellow);
			choice = choice.ToUpper().Replace(" ", "");
			if (choice.Contains("A", StringComparison.InvariantCultureIgnoreCase) || choice.Contains("ESC", StringComparison.InvariantCultureIgnoreCase))
			{
				MainMenu(false);
			}
			else
			{
				Door.GotoXY(1, 21);
				Door.ClrEol();
				Door.GotoXY(1, 22);
				Door.ClrEol();
				Door.GotoXY(1, 22);
				Door.TextColor(Door.White);
				Door.Write(choice);
				Door.GotoXY(1, 23);
				Door.TextColor(Door.Yellow);
				Door.Write("\x1b[36;1mYou are importing the above Service Packs, is this correct? (\x1b[33;1mY\x1b[36;1m)es or (\x1b[33;1mN\x1b[36;1m)o: ");
				Door.TextColor(Door.Yellow);

				var installOrNot = Door.ReadKey();
				// 89 and 121 are the ASCII codes for 'Y' and 'y'.
				if (installOrNot == 89 || installOrNot == 121)
				{
					Door.GotoXY(1, 23);
					Door.ClrEol();
					Door.GotoXY(1, 23);
					Door.Write("Would install Service Pack at this point....");
					Door.ReadKey();
					MainMenu(false);
				}

				MainMenu(false);
			}
		}

		private static async Task DualLLM()
		{
			Door.ClrScr();
			Door.GotoXY(1, 1);

			string ollamaApiUrl = "https://ollama.com/api/chat";
			string userPrompt = "Analyze the digital footprint of a rogue AI.";

			// Define our two contenders
			const string modelA = "cogito-2.1:671b";
			const string modelB = "mistral-large-3:675b";

			Door.Write("\x1b[36;1mInitiating twin-link uplink...");
			Door.GotoXY(1, 2);

			// Launch both requests without blocking
			Task<string> requestA = CallOllama(ollamaApiUrl, modelA, userPrompt, 1);
			Task<string> requestB = CallOllama(ollamaApiUrl, modelB, userPrompt, 2);

			// Wait until BOTH models have finished
			await Task.WhenAll(requestA, requestB);

			// Present the payloads
			Door.GotoXY(1, 2);
			Door.WriteLn("\x1b[37;1m--- Response from Model A (" + modelA + ") ---");
			// Both tasks have finished by this point, so Result returns at once without blocking.
			Door.WriteLn("\x1b[36;1m" + requestA.Result);

			Door.WriteLn("\x1b[37;1m\n--- Response from Model B (" + modelB + ") ---");
			Door.WriteLn("\x1b[36;1m" + requestB.Result);

			Door.WriteLn("\x1b[37;1m\nUplink closed. Stay dark.");
			Door.ReadKey();
			Door.ClrScr();
			MainMenu(false);
		}
	}
}
