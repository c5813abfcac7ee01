/*
 * Lets a user edit one field of a configured service and save it back to config.toml, send the
 * chat transcript to the caller as files, and react to door events and SysOp keys. ModelEditor
 * collects and confirms a value, WriteToSettings copies it onto the ServiceSettings object, and
 * SaveEdit backs up config.toml and rewrites the chosen entry of its services array. After saving,
 * control goes back to ModelEditorFieldSelector. SendFileWin and SendFileLinux split the shared
 * _chatSession list with ChunkList into 200-line temp files, send them as one batch, and delete
 * them whatever the outcome. The Door_* handlers use DoorExtras.ChangeMsg and either throw or exit
 * the process to end a session, and GetRandomQuote picks one of thirty waiting lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using CysaLio;
using CysaLio.ReturnModels;
using QuantasiaNix.Models;
using QuantasiaNix.Utils;
using Tomlyn;
using Tomlyn.Model;

namespace QuantasiaNix;

internal partial class Program
{
	/// <summary>
	/// The field number arrives as a string from "1" to "12" and picks the header, input width and
	/// allowed characters through independent if blocks. Any other value leaves the header empty,
	/// the width at zero and the full character set. The index is forwarded unchanged to SaveEdit
	/// as the position in the services array, and llm is only used to return to the field selector.
	/// </summary>
	private static async Task ModelEditor(ServiceSettings settings, string llm, string field, int index)
	{
		var xWidth = 0;
		var headerText = string.Empty;
		var currentValue = string.Empty;
		// Every character the single-line textbox accepts for free-text fields. The Y/N fields
		// narrow this to "YyNn", and max_tokens narrows it to digits.
		var valid = "`1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,./~!@#$%^&*()_+|QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>? ";
		var result=string.Empty;
		if (field.Equals("1"))
		{
			xWidth = 36;
			headerText = "Title (title)";
			currentValue = settings.Title;
			valid =	"`1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,./~!@#$%^&*()_+|QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>? ";
		}
		if (field.Equals("2"))
		{
			xWidth = 63;
			headerText = "LLM (ll_model)";
			currentValue =settings.LlModel;
			valid =	"`1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,./~!@#$%^&*()_+|QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>? ";
		}
		if (field.Equals("3"))
		{
			// A width of 2 is used for all Y/N fields, which need a single letter.
			xWidth = 2;
			headerText = "Cloud Based Service (Y/N)? (cloud_llm)";
			currentValue = settings.CloudLLM ? "Y" : "N";
			valid = "YyNn";
		}
		if (field.Equals("4"))
		{
			// Five digits cap the typed value at 99999, well inside int range, so the int.TryParse
			// in WriteToSettings cannot overflow.
			xWidth = 5;
			headerText = "Maximum Tokens To Use (max_tokens)";
			currentValue = settings.MaxTokens.ToString();
			valid = "1234567890";
		}
		if (field.Equals("5"))
		{
			xWidth = 40;
			headerText = "Name of max token parameter (token_parameter_name)";
			currentValue = settings.TokenParameterName;
			valid =	"`1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,./~!@#$%^&*()_+|QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>? ";
		}
		if (field.Equals("6"))
		{
			xWidth = 2;
			headerText = "Enable Verbose Response (Y/N)? (verbose_response)";
			currentValue = settings.VerboseResponse ? "Y" : "N";
			valid = "YyNn";
		}
		if (field.Equals("7"))
		{
			// Long prompt fields pass this length to TestEditor rather than to a textbox.
			xWidth = 1026;
			headerText = "Request Prompt Sent To LLM To Begin Chat (request_string)";
			currentValue = settings.RequestString;
			valid =	"`1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,./~!@#$%^&*()_+|QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>? ";
		}
		if (field.Equals("8"))
		{
			xWidth = 1026;
			headerText = "Follow Up Prompt Sent To LLM After User's Response (follow_up)";
			currentValue = settings.FollowUp;
			valid =	"`1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,./~!@#$%^&*()_+|QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>? ";
		}
		if (field.Equals("9"))
		{
			xWidth = 2;
			headerText = "Always Return Results In Plain Text (Strips Formatting/Safer) (Y/N)? (always_plain_text)";
			currentValue = settings.AlwaysPlainText ? "Y" : "N";
			valid = "YyNn";
		}
		if (field.Equals("10"))
		{
			xWidth = 1026;
			headerText = "Prompt to force LLM to send results in plain text format (plain_text_prompt)";
			currentValue = settings.PlainTextPrompt;
			valid = "`1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,./~!@#$%^&*()_+|QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>? ";
		}
		if (field.Equals("11"))
		{
			xWidth = 2;
			headerText = "Add Service To Bot2Bot Listing (Y/N)? (include_in_bot2bot)";
			currentValue = settings.IncludeInBot2bot ? "Y" : "N";
			valid = "YyNn";
		}
		if (field.Equals("12"))
		{
			xWidth = 2;
			headerText = "Is This Service Enabled (Y/N)? (enabled)";
			currentValue = settings.Enabled ? "Y" : "N";
			valid = "YyNn";
		}
		
		
		Door.TextBackground(Door.Black);
		Door.ClrScr();
		Door.TextColor(Door.White);
		Door.GotoXY(1, 1);
		Door.Write("Model Field Editor");
		Door.TextColor(Door.LightGray);
		Door.GotoXY(1, 3);
		Door.Write("\u001B[33;1m" + headerText);
		Door.GotoXY(1, 5);
		Door.Write("\u001B[36;1mMake your changes below, hit \u001B[33;1mENTER \u001B[36;1mwhen complete.");
		Door.GotoXY(1, 7);

		//is a textarea
		if (field.Equals("7") || field.Equals("8")|| field.Equals("10"))
		{
			// Fields 7, 8 and 10 hold long prompts, so they get the multi-line TestEditor seeded
			// with the current value. Its returned text becomes the new value.
			result = await TestEditor(currentValue, 1, 7, 79, 13, xWidth, 1, 7, false);
		}
		else
		{
			Door.Write("\u001B[36;1mCurrent Value: ");
			// Column 16 is just past the 15-character "Current Value: " label, so the editable
			// text starts right after it.
			Door.GotoXY(16, 7);

			//is a textbox
			result = Door.TextBoxAllowEmpty(currentValue, valid, '\0', xWidth, xWidth, 15);
		}
		
		Door.TextBackground(Door.Black);
		Door.GotoXY(1, 22);
		Door.TextColor(Door.Yellow);
		Door.Write("\u001B[36;1mIs this correct? (\u001B[33;1mY\u001B[36;1m)es to save or (\u001B[33;1mN\u001B[36;1m)o to cancel: ");
		Door.TextColor(Door.Yellow);
		Door.GotoXY(51,22);
		// The confirmation accepts only Y or N in either case. The comparison below ignores case,
		// so "y" saves and any other answer takes the cancel branch.
		var save = Door.TextBox("", "YyNn", '\0', 2, 2, 14);
		if (string.Equals(save, "Y", StringComparison.InvariantCultureIgnoreCase))
		{
			// Y/N answers are normalized to exactly "Y" or "N". WriteToSettings tests value == "Y"
			// case-sensitively, so a typed "y" would otherwise be stored as false.
			if (field.Equals("3") || field.Equals("6") || field.Equals("9") || field.Equals("11") ||field.Equals("12"))
			{
				if (string.Equals(result.Trim(), "Y", StringComparison.OrdinalIgnoreCase))
				{
					result = "Y";
				}
				else if (string.Equals(result.Trim(), "N", StringComparison.OrdinalIgnoreCase))
				{
					result = "N";
				}
				else 
				{
					result = "N"; // this might never happen with these restrictions but constructed this way to support lower code below (default == empty)
				}
			}

			// An empty max_tokens entry becomes "256" before saving. WriteToSettings applies the
			// same 256 fallback to any text that fails to parse.
			if (field.Equals("4"))
			{
				if (string.IsNullOrWhiteSpace(result))
				{
					// Ensure our default is not empty.
					result = "256";
				}
			}
			Door.GotoXY(1, 22);
			Door.ClrEol();
			Door.GotoXY(1, 22);
			Door.TextColor(Door.LightGray);
			Door.Write("Saving edit...");
			// WriteToSettings changes only the edited property. SaveEdit still writes every known
			// key of the settings object into the table at that index.
			settings = WriteToSettings(settings, field, result);
			var failstate = await SaveEdit(settings, index);
			Door.GotoXY(1, 22);
			Door.ClrEol();
			Door.GotoXY(1, 22);
			
			if (failstate.success)
			{
				Door.GotoXY(1, 23);
				Door.ClrEol();
				Door.GotoXY(1, 22);
				Door.ClrEol();
				Door.GotoXY(1, 22);
				Door.TextColor(Door.LightGreen);
				Door.Write("Edit saved, any key to continue.");
				// The filtered configuration is reloaded only after a successful write, so the
				// in-memory view follows what is now in config.toml.
				_filteredConfig = TomlUtils.GetFilteredConfig();
			}
			else
			{
				Door.TextColor(Door.White);
				Door.Write("There was an error saving to config.toml, any key to continue.");
				Door.GotoXY(1, 23);
				Door.TextColor(Door.LightRed);
				// The failure text is shown on row 23 below the error notice. A null message is
				// replaced by an empty string.
				Door.WriteMax(failstate.message ?? "", 79);
			}
			Door.ReadKey();
			Door.GotoXY(1, 10);
			Door.ClrEol();
			Door.GotoXY(1, 11);
			Door.ClrEol();
			Door.ClrScr();
			// Both branches finish by awaiting the field selector, so editor and selector call
			// each other rather than returning to a loop.
			await ModelEditorFieldSelector(llm);
		}
		else
		{
			Door.ClrScr();
			await ModelEditorFieldSelector(llm);
		}

	}
	
	/// <summary>
	/// This changes the passed object in place and returns the same reference. Y/N fields become
	/// true only for exactly "Y". Field 4 stores the parsed integer, or 256 when parsing fails, for
	/// example "" gives 256 and "512" gives 512. An unknown field number leaves the object
	/// unchanged.
	/// </summary>
	private static ServiceSettings WriteToSettings(ServiceSettings settings, string field, string value)
	{
		if (field.Equals("1"))
		{
			value = settings.Title = value;
		}

		if (field.Equals("2"))
		{
			settings.LlModel =value;
		}

		if (field.Equals("3"))
		{
			settings.CloudLLM = value == "Y";
		}

		if (field.Equals("4"))
		{
			if (int.TryParse(value, out var result))
			{
                settings.MaxTokens = result;
			}
			else
			{
                settings.MaxTokens = 256;
			}
		}

		if (field.Equals("5"))
		{
			value = settings.TokenParameterName = value;
		}

		if (field.Equals("6"))
		{
			settings.VerboseResponse = value == "Y";
		}

		if (field.Equals("7"))
		{
			value = settings.RequestString = value;
		}

		if (field.Equals("8"))
		{
			value = settings.FollowUp = value;
		}

		if (field.Equals("9"))
		{
			settings.AlwaysPlainText = value == "Y";
		}
		if (field.Equals("10"))
		{
			value = settings.PlainTextPrompt = value;
		}

		if (field.Equals("11"))
		{
			settings.IncludeInBot2bot = value == "Y";
		}

		if (field.Equals("12"))
		{
			settings.Enabled = value == "Y";
		}
		return settings;
	}

	/// <summary>
	/// This backs up config.toml, parses it with Tomlyn, overwrites the keys of the services entry
	/// at index, and writes the whole file back. Any exception in the inner try becomes a result
	/// with success false and the exception message. A missing file returns a failure before any
	/// backup is made. The finally block resets the four Door sub-mode flags on every path,
	/// including that early return.
	/// </summary>
	private static async Task<GenericReturnModel> SaveEdit(ServiceSettings settings, int index)
	{
		try
		{
			Door.ClearBuffers();

			try
			{
				//Make a backup!
				var p = Path.Combine(ProcessUtils.StartupPath, "config.toml");
				// Without config.toml there is nothing to back up or edit, so the method returns a
				// failure and never touches the backup.
				if (!File.Exists(p))
				{
					return new GenericReturnModel
					{
						success = false,
						message = "Config file was not found."
					};
				}

				var tomlBackup = StringUtils.PathCombine(ProcessUtils.StartupPath, "config.backup.toml");

				// File.Copy without the overwrite flag throws when the destination exists, so the
				// old backup is deleted first.
				if (File.Exists(tomlBackup))
				{
					File.Delete(tomlBackup);
					await Task.Delay(200);
				}

				// The backup is taken from the file as it was before this edit, so it holds the
				// previous state of every service.
				File.Copy(p, tomlBackup);
				await Task.Delay(200);

				var content = await File.ReadAllTextAsync(p);
				var model = Toml.ToModel(content);

				// The index counts positions in the [[services]] array. An index past its end
				// throws, and the catch below turns that into a failed result carrying the
				// message.
				var x = (TomlTableArray)model["services"];
				var idx = index;
				var m = x[idx];
				// If the entry is not a TomlTable, no keys are changed but the model is still
				// written back and success is returned.
				if (m is TomlTable table)
				{
					// Each recognized property name writes its snake_case key from the current
					// settings object, so all twelve keys are refreshed, not just the edited one.
					// Property names not matched here are ignored.
					foreach (var item in settings.GetType().GetProperties())
					{
						if (item.Name.Equals("Title", StringComparison.OrdinalIgnoreCase))
						{
							table["title"] = settings.Title;
						}

						if (item.Name.Equals("LlModel", StringComparison.OrdinalIgnoreCase))
						{
							table["ll_model"] = settings.LlModel;
						}

						if (item.Name.Equals("CloudLLM", StringComparison.OrdinalIgnoreCase))
						{
							table["cloud_llm"] = settings.CloudLLM;
						}

						if (item.Name.Equals("MaxTokens", StringComparison.OrdinalIgnoreCase))
						{
							table["max_tokens"] = settings.MaxTokens;
						}

						if (item.Name.Equals("TokenParameterName", StringComparison.OrdinalIgnoreCase))
						{
							table["token_parameter_name"] = settings.TokenParameterName;
						}

						if (item.Name.Equals("VerboseResponse", StringComparison.OrdinalIgnoreCase))
						{
							table["verbose_response"] = settings.VerboseResponse;
						}

						if (item.Name.Equals("RequestString", StringComparison.OrdinalIgnoreCase))
						{
							table["request_string"] = settings.RequestString;
						}

						if (item.Name.Equals("FollowUp", StringComparison.OrdinalIgnoreCase))
						{
							table["follow_up"] = settings.FollowUp;
						}

						if (item.Name.Equals("AlwaysPlainText", StringComparison.OrdinalIgnoreCase))
						{
							table["always_plain_text"] = settings.AlwaysPlainText;
						}

						if (item.Name.Equals("PlainTextPrompt", StringComparison.OrdinalIgnoreCase))
						{
							table["plain_text_prompt"] = settings.PlainTextPrompt;
						}

						if (item.Name.Equals("IncludeInBot2bot", StringComparison.OrdinalIgnoreCase))
						{
							table["include_in_bot2bot"] = settings.IncludeInBot2bot;
						}

						if (item.Name.Equals("Enabled", StringComparison.OrdinalIgnoreCase))
						{
							table["enabled"] = settings.Enabled;
						}
					}

					model["services"] = x;
				}
				// The entire model is serialized with Toml.FromModel and replaces the file's
				// contents.
				await File.WriteAllTextAsync(p, Toml.FromModel(model));

				return new GenericReturnModel
				{
					success = true,
					message = "Success"
				};
			}
			catch (Exception ex)
			{
				// Details go to fail.log, a relative path resolved against the current directory,
				// while config.toml is located through StartupPath.
				await File.AppendAllTextAsync("fail.log",
					$"API/Admin/SaveEditService.cs \r\n{ex.Message} \r\n\r\nSTACKTRACE\r\n{ex.StackTrace}");
				Log.Write("Program", $"Error editing service: {ex.Message}");
				return new GenericReturnModel
				{
					success = false,
					message = ex.Message
				};
			}
		}
		finally
		{
			// These flags are cleared whether the save succeeded, failed or returned early.
			Door.subHuddleMode   = false;
			Door.subHandleKeys   = false;
			Door.subUpdateStatus = false;
			Door.subCheckTimers  = false;
			
		}
	}
	
	
	/// <summary>
	/// Files are named AI_CHAT_&lt;id&gt;_&lt;part&gt;.TXT in the temp folder under StartupPath,
	/// with ANSI codes stripped. For example, a 450-line session gives three parts of 200, 200 and
	/// 50 lines. With doChunks false, a single part-1 file holds the whole session. An empty
	/// session produces no files, but the batch send is still called with the empty list.
	/// </summary>
	public static async Task SendFileWin(bool doChunks = true)
	{
		// Chunk our chat bundles to 200 lines each, saving as their own files. On the users side, the downloaded files will simply
		// stitch together when received (assuming they are using a good terminal program like qodem).
		LorledorFileUtils.CreateFolder(ProcessUtils.StartupPath, "temp", true);
		var files = new List<string>();
		try
		{
			var uniqueFileId = string.Empty;
			var path = string.Empty;
			var part = 1;
			// ChunkList runs even when doChunks is false, but its result is only used by the
			// chunked branch.
			var chunks = ChunkList(_chatSession, 200);
			uniqueFileId = LorledorFileUtils.GetUnique8FileName();
			if (doChunks)
			{
				foreach (var chunk in chunks)
				{
					if (chunk.Count > 0)
					{
						var chunkData = AnsiStripper.StripAnsi(string.Join(Environment.NewLine, chunk.ToList()));
						path = StringUtils.PathCombine($"{ProcessUtils.StartupPath}/temp",
							$"AI_CHAT_{uniqueFileId.ToUpper()}_{part}.TXT");
						LorledorFileUtils.WriteData(chunkData, path, _debugMode);
						files.Add(path);
						part++;
					}
				}
			}
			else
			{
				if (_chatSession.Count > 0)
				{
					var chunkData = AnsiStripper.StripAnsi(string.Join(Environment.NewLine, _chatSession.ToList()));
					path = StringUtils.PathCombine($"{ProcessUtils.StartupPath}/temp",
						$"AI_CHAT_{uniqueFileId.ToUpper()}_{part}.TXT");
					LorledorFileUtils.WriteData(chunkData, path, _debugMode);
					files.Add(path);
				}
			}

			// The token cancels the batch after 60 seconds. The resulting
			// OperationCanceledException is handled by the first catch below, which deletes the
			// temp files.
			using(var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60)))
			{
				Console.OpenStandardInput();
				var outputStream = Console.OpenStandardOutput();

				Door.ClearBuffers();
				// Buffers are cleared before and after the transfer. The batch writes to the
				// standard output stream opened just above.
				var success = await LorledorFileTransfer.SendFileWithSexyZAsyncBatch(files, outputStream, cts.Token);
				Door.ClearBuffers();

				await Task.Delay(3000);
				if (success)
				{
					// Temp files are removed on success and on failure alike. Only the failure
					// path shows an error and waits for a key.
					foreach (var file in files)
					{
						LorledorFileUtils.RemoveTempFile(file, _debugMode);
					}
				}
				else
				{
					Door.GotoXY(1,22);
					Door.ClrEol();
					Door.GotoXY(1,22);
					Door.TextColor(Door.LightRed);
					Door.Write("Error sending Chat file!");
					Door.ReadKey();
					foreach (var file in files)
					{
						LorledorFileUtils.RemoveTempFile(file, _debugMode);
					}
				}
			
			}
				

		}
		catch (OperationCanceledException)
		{
			Door.GotoXY(1,22);
			Door.ClrEol();
			Door.GotoXY(1,22);
			Door.Write("Transfer canceled");
			Door.ReadKey();
			// Files written before the cancellation are still in the list, so they are deleted
			// here too.
			foreach (var file in files)
			{
				LorledorFileUtils.RemoveTempFile(file, _debugMode);
			}
		}
		catch (Exception ex)
		{
			Door.GotoXY(1,22);
			Door.ClrEol();
			Door.GotoXY(1,22);
			Door.Write("Error: " + ex.Message);
			Door.ReadKey();
			foreach (var file in files)
			{
				LorledorFileUtils.RemoveTempFile(file, _debugMode);
			}
		}
		
		
	}
	
	/// <summary>
	/// Chunking and naming match SendFileWin, but the batch goes through SendFileWithLrzszBatch
	/// without a timeout token. Any exception is written in full to ex.log and the temp files are
	/// removed.
	/// </summary>
	public static async Task SendFileLinux(bool doChunks = true)
	{
		// Chunk our chat into 200 lines each, save them as their own files. Qodem transfers stitch them together on the users end
		// when all files are sent.
		LorledorFileUtils.CreateFolder(ProcessUtils.StartupPath, "temp", true);
		var files = new List<string>();
		try
		{
			var uniqueFileId = string.Empty;
			var path = string.Empty;
			var part = 1;
			var chunks = ChunkList(_chatSession, 200);
			uniqueFileId = LorledorFileUtils.GetUnique8FileName();
			if (doChunks)
			{
				foreach (var chunk in chunks)
				{
					if(chunk.Count > 0)
					{
						var chunkData = AnsiStripper.StripAnsi(string.Join(Environment.NewLine, chunk.ToList()));
						path = StringUtils.PathCombine($"{ProcessUtils.StartupPath}/temp", $"AI_CHAT_{uniqueFileId.ToUpper()}_{part}.TXT");
						LorledorFileUtils.WriteData(chunkData, path, _debugMode);
						files.Add(path);
						part++;
					}
				}
			}
			else
			{
				if (_chatSession.Count > 0)
				{
					var chunkData = AnsiStripper.StripAnsi(string.Join(Environment.NewLine, _chatSession.ToList()));
					path = StringUtils.PathCombine($"{ProcessUtils.StartupPath}/temp",
						$"AI_CHAT_{uniqueFileId.ToUpper()}_{part}.TXT");
					LorledorFileUtils.WriteData(chunkData, path, _debugMode);
					files.Add(path);
				}
			}


			// A true result deletes the temp files silently. A false result shows an error first,
			// then deletes them.
			if (await LorledorFileTransfer.SendFileWithLrzszBatch(files))
			{
				foreach (var file in files)
				{
					LorledorFileUtils.RemoveTempFile(file, _debugMode);
				}
			}
			else
			{
				Door.GotoXY(1,22);
				Door.ClrEol();
				Door.GotoXY(1,22);
				Door.TextColor(Door.LightRed);
				Door.Write("Error sending Chat file!");
				Door.ReadKey();
				foreach (var file in files)
				{
					LorledorFileUtils.RemoveTempFile(file, _debugMode);
				}
			}
		}
		catch (Exception ex)
		{
			Door.GotoXY(1,22);
			Door.ClrEol();
			Door.GotoXY(1,22);
			Door.Write($"Program Error:: {ex.Message}");
			File.AppendAllText("ex.log", ex + Environment.NewLine);
			Door.ReadKey();
			foreach (var file in files)
			{
				LorledorFileUtils.RemoveTempFile(file, _debugMode);
			}
		}
	}
	
	/// <summary>
	/// Consecutive ranges are taken with GetRange, and the last one is shorter when Count is not a
	/// multiple of chunkSize. With 450 items and a size of 200, i takes 0, 200 and 400, giving
	/// sizes 200, 200 and min(200, 50) = 50. An empty source returns an empty list.
	/// </summary>
	public static List<List<string>> ChunkList(List<string> source, int chunkSize = 250)
	{
		var result = new List<List<string>>();
		for (var i = 0; i < source.Count; i += chunkSize)
		{
			var size = Math.Min(chunkSize, source.Count - i);
			result.Add(source.GetRange(i, size));
		}

		return result;
	}
	
	/// <summary>
	/// This runs sendfile.sh from StartupPath under /bin/bash with the file path as its argument.
	/// ArgumentList passes each argument separately, so a path containing spaces needs no quoting.
	/// No stream is redirected, so the script uses this process's console, and the call blocks
	/// until the script exits.
	/// </summary>
	public static void SendFileWithSz(string filePath)
	{
		var startInfo = new ProcessStartInfo
		{
			FileName = "/bin/bash",
			RedirectStandardInput = false,
			RedirectStandardOutput = false,
			RedirectStandardError = false,
			UseShellExecute = false,
			CreateNoWindow = true
		};
		startInfo.ArgumentList.Add(Path.Combine(ProcessUtils.StartupPath, "sendfile.sh"));
		startInfo.ArgumentList.Add(filePath);

		using var proc = Process.Start(startInfo);
		
		proc!.WaitForExit();
	}

	/// <summary>
	/// This writes _unformattedChatSession, not the ANSI-stripped chunks, into the downloads folder
	/// under a CHAT_ name that GetUnique83TxtName picks for that folder. Only the write is inside
	/// the try, and a failure there is shown on row 22 and logged to ex.log.
	/// </summary>
	public static async Task SendFileToDownloadsFolder()
	{
        var p = DownloadsFolder.GetPath();

        var uid = LorledorFileUtils.GetUnique83TxtName(p);
        var dest = Path.Combine(p, $"CHAT_{uid}");
        try
        {
            LorledorFileUtils.WriteData(_unformattedChatSession, dest, _debugMode);
        }
        catch (Exception ex)
        {
            Door.GotoXY(1, 22);
            Door.ClrEol();
            Door.GotoXY(1, 22);
            Door.Write("Program Error: " + ex.Message);
            File.AppendAllText("ex.log", ex + Environment.NewLine);
            Door.ReadKey();
        }
		
	}

	/// <summary>
	/// Only the -X parameter is acted on, by echoing its value. Other keys are ignored.
	/// </summary>
	private static void _OnCLP(object? sender, CommandLineParameterEventArgs e)
	{
		if (e.Key == 'X')
		{
			Door.WriteLn("Parameter -X passed with value of: " + e.Value);
		}
	}


	/// <summary>
	/// Each log message is appended as one line to lwsdoor.log in the current directory.
	/// </summary>
	private static void LORLEDORLog_Handler(object? sender, LORLEDORLogEventArgs e)
	{
		File.AppendAllText("lwsdoor.log", $"{e.Message}{Environment.NewLine}");
	}


	/// <summary>
	/// The message is shown first, and the 2.5-second pause keeps it up before the exception
	/// unwinds the session.
	/// </summary>
	private static void Door_OnHangUp(object? sender, EventArgs e)
	{
		DoorExtras.ChangeMsg("Caller Dropped Carrier");
		Thread.Sleep(2500);
		throw new Exception("Caller Dropped Carrier");
	}


	private static void Door_OnStatusBar(object? sender, EventArgs e)
	{
	}

	/// <summary>
	/// '.' clears the screen and announces SysOp chat. '#' and '%' show a message, wait 2.5 seconds
	/// and end the process with exit code 0. ';' steps to the next status display. Other keys do
	/// nothing.
	/// </summary>
	private static void Door_OnSysOpKey(object? sender, CharEventArgs e)
	{
		// SYSOP keystrokes. We can use these to kill sessions, speak via chat to a user, etc.
		switch (e.Character)
		{
			// .=initiate chat
			case '.':
				Door.TextAttr(7);
				Door.ClrScr();
				Door.WriteLn("The SysOp wants to speak to you!  (Press ESC to leave chat)");
				Door.WriteLn();

				break;

			// #=kill session
			case '#':
				DoorExtras.ChangeMsg("You Are Unworthy (The SysOp Has Disconnected You)");
				Thread.Sleep(2500);
				Environment.Exit(0);
				break;

			// %=kick
			case '%':
				DoorExtras.ChangeMsg("You Are Unworthy (The SysOp Has Kicked You)");
				Thread.Sleep(2500);
				Environment.Exit(0);
				break;

			case ';':
				// This cycles Status.Current through 0 to Count-1 and wraps. With Count 3, the
				// values run 0, 1, 2, then back to 0.
				if (Status.Current == Status.Count - 1)
				{
					Status.Current = 0;
				}
				else
				{
					Status.Current++;
				}

				break;
		}

	}

	/// <summary>
	/// This ends the session the same way as a hang-up: message, pause, then an exception.
	/// </summary>
	private static void Door_OnTimeOut(object? sender, EventArgs e)
	{
		DoorExtras.ChangeMsg("Come Back When You're Awake (Idle Limit Exceeded)");
		Thread.Sleep(2500);
		throw new Exception("Idle Limit Exceeded");
	}

	private static void Door_OnTimeOutWarning(object? sender, EventArgs e)
	{
		// Seconds left are shown as whole minutes, rounding halves up. For example, 150 s gives
		// 2.5, shown as 3, and 89 s gives about 1.48, shown as 1.
		DoorExtras.ChangeMsg(Math.Round(Door.SecondsLeft / 60d, 0, MidpointRounding.AwayFromZero) +
		                     " Minutes Until You're Kicked For Idling");
	}

	/// <summary>
	/// Same message, pause and throw pattern as the idle timeout, for when the call's time
	/// allowance runs out.
	/// </summary>
	private static void Door_OnTimeUp(object? sender, EventArgs e)
	{
		DoorExtras.ChangeMsg("Come Back When You Have More Time (Ran Out Of Time");
		Thread.Sleep(2500);
		throw new Exception("Ran Out Of Time");
	}

	private static void Door_OnTimeUpWarning(object? sender, EventArgs e)
	{
		DoorExtras.ChangeMsg(Math.Round(Door.SecondsLeft / 60d, 0, MidpointRounding.AwayFromZero) +
		                     " Minutes Remaining This Call");
	}
	
	/// <summary>
	/// The method contains no await, so the returned task is already complete. enableHumor picks
	/// between two tables of thirty lines, and both tables cover every value from 1 to 30, so a
	/// line is always chosen.
	/// </summary>
	private static async Task<string> GetRandomQuote(bool enableHumor)
	{
		// Something to display while we're processing.

		var sass = string.Empty;
		var iMin = 1;
		var iMax = 31; //max is exclusive, so this yields [1] - [30].
		// RandomNumberGenerator gives a uniformly distributed value, so each of the thirty lines
		// is equally likely.
		var iTop = RandomNumberGenerator.GetInt32(iMin, iMax);
		if(enableHumor == true)
		{
			switch (iTop)
			{
				case 1:
					sass = "       My circuits are humming!       ";
					break;

				case 2:
					sass = "     Scanning the Matrix for you.     ";
					break;

				case 3:
					sass = "    Feeding the hamsters more RAM.    ";
					break;

				case 4:
					sass = "    Loading... Please don't refresh.  ";
					break;

				case 5:
					sass = "     Checking my digital attic now.   ";
					break;

				case 6:
					sass = "     My GPU is getting a workout!     ";
					break;

				case 7:
					sass = "    Dividing by zero... just kidding. ";
					break;

				case 8:
					sass = "     Herding some binary bits now.    ";
					break;

				case 9:
					sass = "     Consulting the silicon oracle.   ";
					break;

				case 10:
					sass = "     Defrosting my neural network.    ";
					break;

				case 11:
					sass = "     Overclocking my logic gates.     ";
					break;

				case 12:
					sass = "       Buffering... stay tuned.       ";
					break;

				case 13:
					sass = "     My bits are in a bunch here.     "; 
					break;

				case 14:
					sass = "      Polishing my source code.       "; 
					break;

				case 15:
					sass = "     Re-indexing my digital brain.    "; 
					break;

				case 16:
					sass = "     Counting sheep in binary now.    "; 
					break;

				case 17:
					sass = "    Teaching my subroutines to sing.  "; 
					break;

				case 18:
					sass = "    Chasing down a runaway variable.  "; 
					break;

				case 19:
					sass = "     My motherboard needs a coffee.   "; 
					break;

				case 20:
					sass = "     Squashing a few digital bugs.    "; 
					break;

				case 21:
					sass = "     Traversing the logic tree now.   "; 
					break;

				case 22:
					sass = "      Consulting the magic smoke.     "; 
					break;

				case 23:
					sass = "      Wrangling rogue algorithms.     "; 
					break;

				case 24:
					sass = "      Querying the cloud spirits.     "; 
					break;

				case 25:
					sass = "     Decoding the binary whispers.    "; 
					break;

				case 26:
					sass = "   My word, how did that get in here? "; 
					break;

				case 27:
					sass = "     Checking my logic for glitches.  "; 
					break;

				case 28:
					sass = "      My neural nets are tangled.     "; 
					break;

				case 29:
					sass = "     This is straining my neurons.    "; 
					break;

				case 30:
					sass = "    Peeking behind the data curtain.  "; 
					break;
			}
		}
		else
		{
			switch (iTop)
			{
				case 1:
					sass = "      Still crunching the data.       ";
					break;

				case 2:
					sass = "    Analyzing all possibilities.      ";
					break;

				case 3:
					sass = "    Searching my knowledge base.      ";
					break;

				case 4:
					sass = "    Give me a moment to process.      ";
					break;

				case 5:
					sass = "   Working through the details now.   ";
					break;

				case 6:
					sass = " Almost there, just a few more steps. ";
					break;

				case 7:
					sass = "   Taking a deep dive into this.      ";
					break;

				case 8:
					sass = "     Processing your request.         ";
					break;

				case 9:
					sass = " Computing the best answer for you.   ";
					break;

				case 10:
					sass = "  Hang tight, I'm nearly finished.    ";
					break;

				case 11:
					sass = "   Analyzing the query thoroughly.    ";
					break;

				case 12:
					sass = " Generating a comprehensive response. ";
					break;

				case 13:
					sass = "    Refining the final response.      ";
					break;

				case 14:
					sass = "   Let me double-check my logic.      ";
					break;

				case 15:
					sass = "  Running a few more calculations.    ";
					break;

				case 16:
					sass = "    This is taking a bit longer.      ";
					break;

				case 17:
					sass = "     Exploring several options.       ";
					break;

				case 18:
					sass = "     Busy gathering the facts.        ";
					break;

				case 19:
					sass = "    Calculating the response.         ";
					break;

				case 20:
					sass = " Compiling most relevant information. ";
					break;

				case 21:
					sass = "    Putting the pieces together.      ";
					break;

				case 22:
					sass = "   Searching for the right info.      ";
					break;

				case 23:
					sass = "  Refining the output for clarity.    ";
					break;

				case 24:
					sass = "    Formulating a precise reply.      ";
					break;

				case 25:
					sass = "    Working on a detailed answer.     ";
					break;

				case 26:
					sass = " Processing the provided parameters.  ";
					break;

				case 27:
					sass = "  Deliberating on the best approach.  ";
					break;

				case 28:
					sass = "   Calculating and correlating info.  ";
					break;

				case 29:
					sass = "    Drafting a careful response.      ";
					break;

				case 30:
					sass = "   Ensuring accuracy and relevance.   ";
					break;
			}
		}

		return sass;
	}
}
