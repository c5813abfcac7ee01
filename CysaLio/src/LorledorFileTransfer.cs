/*
 * Sends files to the connected user by starting an external zmodem sender (lrzsz sz from the
 * search path, or sexyz from the program's startup directory) and reporting the result as a bool.
 * Most methods follow the same steps: build a quoted argument list, start the process, wait for it
 * to exit, and treat exit code zero as success. The Door-based methods show failures with
 * Door.Write, most of them at position (1, 22). Many of them also append the exception to ex.log
 * and wait on ReadKey. SendFilesAsync adds file checks and retries, using CreateSzProcess,
 * ExecuteProcessAsync and HandleProcessError, which print to the console instead. SendFileAsync
 * alone streams sz output into a stream the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static System.Environment;

namespace CysaLio
{

    public static class LorledorFileTransfer
    {

        /// <summary>
        /// Sends all files in one sz run with a time limit. With the default 30000, an sz still
        /// running after 30 s is killed and the method returns false. It returns true only when sz
        /// exits with code zero within the limit.
        /// </summary>
        public static async Task<bool> SendFileWithLrzszBatchWithTimeOut(List<string> files, int timeoutMilliseconds = 30000)
        {
            try
            {
                // Each path is wrapped in double quotes and the results are joined with single
                // spaces, so a name with spaces stays one argument. An empty list leaves only the
                // option flags.
                string arguments = string.Join(" ", files.Select(f => $"\"{f}\""));

                // Standard output is not redirected, so sz writes its zmodem stream to the
                // standard output this process inherited. Standard error is piped so its text can
                // be shown on failure.
                var startInfo = new ProcessStartInfo
                {
                    FileName = "sz",
                    Arguments = $"-e --append --rename -y --bufsize 512 --1k --quiet --delay-startup 1 --zmodem {arguments}",
                    RedirectStandardOutput = false,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                };

                try
                {
                    // Pending console output is flushed before sz starts, so buffered text goes
                    // out ahead of sz's data instead of mixing into it. The thread then pauses one
                    // second.
                    Console.Out.Flush(); Console.Error.Flush(); Thread.Sleep(1000);
                    using var process = new Process { StartInfo = startInfo };
                    process.Start();

                    if (process == null)
                    {
                        throw new InvalidOperationException("Failed to start process.");
                    }
                    var exitTask = process.WaitForExitAsync();
                    var timeoutTask = Task.Delay(timeoutMilliseconds);
                    // Whichever of the exit and the delay completes first decides the outcome. On
                    // timeout the process is killed, and the TimeoutException is caught by the
                    // inner catch below, which reports it and returns false.
                    if (await Task.WhenAny(exitTask, timeoutTask) == timeoutTask)
                    {
                        process.Kill();
                        throw new TimeoutException($"The 'sz' command timed out after {timeoutMilliseconds}ms.");
                    }

                    if (process.ExitCode != 0)
                    {
                        // The piped standard error is read only after exit and is included in the
                        // message shown at (1, 22). ReadKey then holds the screen before the
                        // method returns false.
                        string error = await process.StandardError.ReadToEndAsync();
                        CysaLio.Door.GotoXY(1, 22);
                        CysaLio.Door.ClrEol();
                        CysaLio.Door.GotoXY(1, 22);
                        CysaLio.Door.Write($"sz failed with exit code {process.ExitCode}: {error}");
                        CysaLio.Door.ReadKey();
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Catches start failures, the timeout and error-read failures. The message is
                    // shown, and the full exception is appended to ex.log, a relative path
                    // resolved against the current directory.
                    CysaLio.Door.GotoXY(1, 22);
                    CysaLio.Door.ClrEol();
                    CysaLio.Door.GotoXY(1, 22);
                    CysaLio.Door.Write($"Error executing sz: {ex.Message}");
                    File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
                    CysaLio.Door.ReadKey();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The outer catch handles failures while building the arguments, such as a null
                // files list, with the same show-log-wait steps.
                CysaLio.Door.GotoXY(1, 22);
                CysaLio.Door.ClrEol();
                CysaLio.Door.GotoXY(1, 22);
                CysaLio.Door.Write($"Program Error: {ex.Message}");
                File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
                CysaLio.Door.ReadKey();
                return false;

            }

            return true;
        }

        /// <summary>
        /// Sends one file with sz -be, without the Door positioning or the ReadKey pause. A missing
        /// file throws FileNotFoundException to the caller because the check sits outside the try.
        /// Timeouts and nonzero exits are reported with Door.Write and return false.
        /// </summary>
        public static async Task<bool> SendFileViaSzAsync(string filePath, int timeoutMilliseconds = 30000)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("The file to send does not exist.", filePath);
            }

            var startInfo = new ProcessStartInfo
            {
                FileName = "sz",
                Arguments = $"-be \"{filePath}\"",
                RedirectStandardOutput = false,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            };

            try
            {
                using var process = new Process { StartInfo = startInfo };
                process.Start();

                var exitTask = process.WaitForExitAsync();
                var timeoutTask = Task.Delay(timeoutMilliseconds);
                // On timeout sz is killed, and the thrown TimeoutException lands in this method's
                // own catch, so the caller sees false rather than an exception.
                if (await Task.WhenAny(exitTask, timeoutTask) == timeoutTask)
                {
                    process.Kill();
                    throw new TimeoutException($"The 'sz' command timed out after {timeoutMilliseconds}ms.");
                }

                if (process.ExitCode != 0)
                {
                    string error = await process.StandardError.ReadToEndAsync();
                    CysaLio.Door.Write($"sz failed with exit code {process.ExitCode}: {error}");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                CysaLio.Door.Write($"Error executing lrzsz (sz): {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Sends the files as one zmodem batch with the lrzsz sz command.
        /// </summary>
        public static async Task<bool> SendFileWithLrzszBatch(List<string> files)
        {
            bool rc = true;
            try
            {
                string arguments = string.Empty;
                foreach (string f in files)
                {
                    // Each path is quoted, so a name with spaces stays one argument.
                    arguments += $"\"{f}\"";
                    arguments += " ";
                }
                // Trim removes the single trailing space that the loop leaves after the last
                // quoted path.
                arguments = arguments.Trim();
                // Neither stream is redirected, so sz uses this process's console streams
                // directly, and its -vv messages go to the inherited standard error.
                var startInfo = new ProcessStartInfo
                {
                    FileName = "sz",
                    Arguments =
                    $"-e --append --rename -y --delay-startup 1 --packetlen 1024 --zmodem {arguments} -vv",
                    RedirectStandardOutput = false,
                    RedirectStandardError = false,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                };

                Console.Out.Flush(); Console.Error.Flush(); Thread.Sleep(1000);
                // The static Process.Start can return null; the check below turns that into an
                // exception for the catch.
                using (var process = System.Diagnostics.Process.Start(startInfo))
                {
                    if (process == null)
                    {
                        throw new InvalidOperationException("Failed to start process.");
                    }
                    // WaitForExit blocks the calling thread until sz ends. Six more seconds then
                    // pass before the exit code is checked.
                    process.WaitForExit();
                    await Task.Delay(6000);
                    if (process.ExitCode != 0)
                    {
                        CysaLio.Door.GotoXY(1, 22);
                        CysaLio.Door.ClrEol();
                        CysaLio.Door.GotoXY(1, 22);
                        CysaLio.Door.Write($"Transfer failed process.ExitCode: {process.ExitCode}");
                        CysaLio.Door.ReadKey();
                        rc = false;
                    }
                }
            }
            catch (Exception ex)
            {
                CysaLio.Door.GotoXY(1, 22);
                CysaLio.Door.ClrEol();
                CysaLio.Door.GotoXY(1, 22);
                CysaLio.Door.Write($"Program Error::: {ex.Message}");
                File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
                CysaLio.Door.ReadKey();
                rc = false;
            }

            return rc;
        }

        /// <summary>
        /// Sends a batch through sexyz.exe from the startup directory, passing
        /// Door.DropInfo.SocketHandle in the arguments. The file list is built with the same
        /// quoting loop as the lrzsz batch. Returns false on a nonzero exit or any exception.
        /// </summary>
        public static async Task<bool> SendFileWithSexyZAsyncBatch(List<string> files, Stream userOutput,
    CancellationToken ct = default)
        {
            bool rc = true;
            try
            {
                string arguments = string.Empty;
                foreach (string f in files)
                {
                    arguments += $"\"{f}\"";
                    arguments += " ";
                }
                arguments = arguments.Trim();

                var startInfo = new ProcessStartInfo
                {
                    FileName = Path.Combine(ProcessUtils.StartupPath, "sexyz.exe"),
                    Arguments = $@"-8 -y {Door.DropInfo.SocketHandle} sz {arguments}",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };
                Console.Out.Flush(); Console.Error.Flush(); Thread.Sleep(1000);
                using (var process = System.Diagnostics.Process.Start(startInfo))
                {
                    if (process == null)
                    {
                        throw new InvalidOperationException("Failed to start process.");
                    }
                    // Standard output is read in the background while standard error is read to the
                    // end, so neither pipe fills and blocks sexyz.
                    var outputTask = process.StandardOutput.ReadToEndAsync();
                    string error = process.StandardError.ReadToEnd();
                    string output = await outputTask;
                    process.WaitForExit();
                    await Task.Delay(6000);
                    if (process.ExitCode != 0)
                    {
                        CysaLio.Door.GotoXY(1, 22);
                        CysaLio.Door.ClrEol();
                        CysaLio.Door.GotoXY(1, 22);
                        // The message includes everything sexyz wrote to standard error, and
                        // ReadKey holds it on screen before rc becomes false.
                        CysaLio.Door.Write($"Transfer failed {error}, code: {process.ExitCode}");
                        CysaLio.Door.ReadKey();
                        rc = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch waits one second, then reports and logs the exception like the other
                // methods.
                Thread.Sleep(1000);
                rc = false;
                CysaLio.Door.GotoXY(1, 22);
                CysaLio.Door.ClrEol();
                CysaLio.Door.GotoXY(1, 22);
                CysaLio.Door.Write($"Program Error: {ex.Message}");
                File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
                CysaLio.Door.ReadKey();
            }
            return rc;
        }

        #region NEW

        /// <summary>
        /// Sends files with sz, with retry logic
        /// </summary>
        public static async Task<bool> SendFilesAsync(
    List<string> filePaths,
    int maxRetries = 3,
    int retryDelayMs = 2000,
    bool batchMode = true,  // true = 1 command, false = first file only
    int packetLength = 1024,
    int delayStartSeconds = 0)
        {
            bool success = false;
            // A null or empty list throws ArgumentException to the caller before any retry logic
            // runs.
            if (filePaths == null || filePaths.Count == 0)
                throw new ArgumentException("File list cannot be null or empty");

            // Validate files exist
            var validFiles = new List<string>();
            // Missing paths are reported on the console and dropped. If none remain, the method
            // returns false without starting sz.
            foreach (var path in filePaths)
            {
                if (!File.Exists(path))
                {
                    Console.WriteLine($"Error: File not found - {path}");
                    continue;
                }
                validFiles.Add(path);
            }

            if (validFiles.Count == 0)
            {
                Console.WriteLine("No valid files to send");
                return success;
            }

            // Retry loop
            int attempt = 0;
            // Each pass runs sz once. For example, with maxRetries 3 and every attempt failing, sz
            // runs three times, with a retryDelayMs pause after the first two. A maxRetries of
            // zero or less skips the loop and returns false.
            while (!success && attempt < maxRetries)
            {
                attempt++;
                try
                {
                    Console.WriteLine($"Attempt {attempt} of {maxRetries} for {validFiles.Count} files");

                    // Build arguments
                    string baseArgs = $"-e -b -y --overwrite --packetlen {packetLength} -vv";
                    // The start-delay option is added only when delayStartSeconds is positive.
                    if (delayStartSeconds > 0)
                        baseArgs += $" --delay-start {delayStartSeconds}";

                    // Batch mode passes every valid path, quoted, in one command. Otherwise only
                    // the first valid file is sent and the rest are ignored.
                    string arguments = batchMode
                        ? $"{baseArgs} {string.Join(" ", validFiles.Select(f => $"\"{f}\""))}"
                        : $"{baseArgs} \"{validFiles.First()}\"";

                    // The process is disposed at the end of each attempt, so a retry always builds
                    // a fresh one.
                    using var process = CreateSzProcess(arguments);
                    // The identifier prefixes every console line sz writes: the word batch, or the
                    // single file's path.
                    await ExecuteProcessAsync(process, batchMode ? "batch" : validFiles.First());

                    if (process.ExitCode == 0)
                    {
                        success = true;
                        Console.WriteLine(batchMode
                            ? $"Successfully sent all {validFiles.Count} files in batch mode"
                            : $"Successfully sent file: {validFiles.First()}");
                    }
                    else
                    {
                        // After the code is described, the thrown exception is caught by the
                        // general catch below, which prints it and waits. A nonzero exit is
                        // therefore retried like any other failure.
                        HandleProcessError(process.ExitCode, batchMode ? "batch transfer" : validFiles.First());
                        throw new Exception($"Transfer failed with exit code {process.ExitCode}");
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    // I/O and access errors get their own message but the same delay-and-retry
                    // handling as other exceptions.
                    Console.WriteLine($"File system error: {ex.Message}");
                    if (attempt < maxRetries) await Task.Delay(retryDelayMs);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error: {ex.Message}");
                    if (attempt < maxRetries) await Task.Delay(retryDelayMs);
                }
            }

            // After the loop, success is true only if some attempt saw exit code zero.
            if (!success)
            {
                Console.WriteLine($"Failed to send files after {maxRetries} attempts");
                return success;
            }
            success = true;
            return success;
        }

        // this will work for a single file too
        private static Process CreateSzProcess(string arguments)
        {
            // Returns an unstarted Process for sz on the search path with both streams redirected.
            // The caller starts it through ExecuteProcessAsync and disposes it.
            return new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = "sz",
                    Arguments = arguments,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                }
            };
        }

        /// <summary>
        /// Starts the prepared process and echoes its output and error lines to the console, each
        /// prefixed with fileIdentifier, until it exits.
        /// </summary>
        private static async Task ExecuteProcessAsync(Process process, string fileIdentifier)
        {
            // The handlers are attached before Start and the BeginReadLine calls, so no line is
            // missed. Empty lines are skipped.
            process.OutputDataReceived += (sender, args) =>
            {
                if (!string.IsNullOrEmpty(args.Data))
                    Console.WriteLine($"{fileIdentifier}: {args.Data}");
            };
            process.ErrorDataReceived += (sender, args) =>
            {
                if (!string.IsNullOrEmpty(args.Data))
                    Console.WriteLine($"{fileIdentifier} Error: {args.Data}");
            };

            process.Start();
            // BeginOutputReadLine and BeginErrorReadLine need a started process with redirected
            // streams, which CreateSzProcess supplies. They keep both pipes drained while the exit
            // is awaited.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Once this returns, the caller can read ExitCode.
            await process.WaitForExitAsync();
        }

        /// <summary>
        /// Prints a console message for an exit code in the given context. Codes 1 through 5 have
        /// fixed texts; any other value, such as 7 with context batch transfer, prints batch
        /// transfer - Unknown error (exit code 7).
        /// </summary>
        private static void HandleProcessError(int exitCode, string context)
        {
            switch (exitCode)
            {
                case 1:
                    Console.WriteLine($"{context} - General error occurred");
                    break;
                case 2:
                    Console.WriteLine($"{context} - File not found or inaccessible");
                    break;
                case 3:
                    Console.WriteLine($"{context} - Permission denied");
                    break;
                case 4:
                    Console.WriteLine($"{context} - Transfer timeout occurred");
                    break;
                case 5:
                    Console.WriteLine($"{context} - Protocol error");
                    break;
                default:
                    Console.WriteLine($"{context} - Unknown error (exit code {exitCode})");
                    break;
            }
        }

        /// <summary>
        /// Sends a single file over zmodem with the lrzsz sz command.
        /// </summary>
        public static async Task<bool> SendFileWithLrzsz(string path)
        {
            bool rc = true;
            try
            {
                var startInfo = new ProcessStartInfo();
                startInfo.FileName = "sz";
                // Only the path is quoted. No stream is redirected, so sz uses this process's
                // console streams.
                startInfo.Arguments = "-e --zmodem \"" + path + "\"";
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                using (var process = System.Diagnostics.Process.Start(startInfo))
                {
                    // Output is flushed again after sz exits and a two-second pause, before the
                    // exit code decides the result.
                    Console.Out.Flush(); Console.Error.Flush();
                    process.WaitForExit();
                    Thread.Sleep(2000);
                    Console.Out.Flush(); Console.Error.Flush();
                    if (process.ExitCode != 0)
                    {
                        CysaLio.Door.GotoXY(1, 22);
                        CysaLio.Door.ClrEol();
                        CysaLio.Door.GotoXY(1, 22);
                        CysaLio.Door.Write($"Transfer failed process.ExitCode: {process.ExitCode}");
                        CysaLio.Door.ReadKey();
                        rc = false;
                    }
                }
            }
            catch (Exception ex)
            {
                CysaLio.Door.GotoXY(1, 22);
                CysaLio.Door.ClrEol();
                CysaLio.Door.GotoXY(1, 22);
                CysaLio.Door.Write($"Program Error: {ex.Message}");
                File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
                CysaLio.Door.ReadKey();
                rc = false;
            }

            return rc;
        }

        /// <summary>
        /// This is the same batch send as SendFileWithLrzszBatch, without the
        /// packet-length and verbose flags, and it waits eight seconds after sz exits.
        /// </summary>
        public static async Task<bool> SendFileWithLrzszBatchSavedAndWorks99Percent(List<string> files)
        {
            bool rc = true;
            try
            {
                string arguments = string.Empty;
                foreach (string f in files)
                {
                    arguments += $"\"{f}\"";
                    arguments += " ";
                }
                arguments = arguments.Trim();
                var startInfo = new ProcessStartInfo();
                startInfo.FileName = "sz";
                startInfo.Arguments = "-e --append --rename -y --delay-startup 1 --zmodem " + arguments;
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                using (var process = System.Diagnostics.Process.Start(startInfo))
                {
                    if (process == null)
                    {
                        throw new InvalidOperationException("Failed to start process.");
                    }
                    // The flush comes after sz has started, unlike the batch methods, which flush
                    // and pause before starting it.
                    Console.Out.Flush(); Console.Error.Flush();
                    process.WaitForExit();
                    await Task.Delay(8000);
                    if (process.ExitCode != 0)
                    {
                        CysaLio.Door.GotoXY(1, 22);
                        CysaLio.Door.ClrEol();
                        CysaLio.Door.GotoXY(1, 22);
                        CysaLio.Door.Write($"Transfer failed process.ExitCode: {process.ExitCode}");
                        CysaLio.Door.ReadKey();
                        rc = false;
                    }
                }
            }
            catch (Exception ex)
            {
                CysaLio.Door.GotoXY(1, 22);
                CysaLio.Door.ClrEol();
                CysaLio.Door.GotoXY(1, 22);
                CysaLio.Door.Write($"Program Error: {ex.Message}");
                File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
                CysaLio.Door.ReadKey();
                rc = false;
            }

            return rc;
        }

        /// <summary>
        /// Sends one file through sexyz in the startup directory, with no .exe suffix, piping its
        /// standard output back to this process's standard output. Errors are shown at (1, 1)
        /// rather than (1, 22).
        /// </summary>
        public static async Task<bool> SendFileWithSexyZLinux(string path)
        {
            bool rc = true;
            try
            {
                var startInfo = new ProcessStartInfo();
                startInfo.FileName = Path.Combine(ProcessUtils.StartupPath, "sexyz");
                startInfo.Arguments = "-8 -y sz \"" + path + "\"";
                startInfo.RedirectStandardOutput = true;
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                Console.Out.Flush(); Console.Error.Flush();
                using (var process = System.Diagnostics.Process.Start(startInfo))
                {
                    if (process == null)
                    {
                        throw new InvalidOperationException("Failed to start process.");
                    }
                    // Stream SexyZ output to BBS client
                    process.StandardOutput.BaseStream.CopyTo(Console.OpenStandardOutput());
                    // The CopyTo above blocks until sexyz closes its output, so this exit wait is
                    // reached only after all transfer data has been passed through.
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        CysaLio.Door.GotoXY(1, 1);
                        CysaLio.Door.ClrEol();
                        CysaLio.Door.GotoXY(1, 1);
                        CysaLio.Door.Write($"Transfer failed process.ExitCode: {process.ExitCode}");
                        CysaLio.Door.ReadKey();
                        rc = false;
                    }
                }
            }
            catch (Exception ex)
            {
                CysaLio.Door.GotoXY(1, 1);
                CysaLio.Door.ClrEol();
                CysaLio.Door.GotoXY(1, 1);
                CysaLio.Door.Write($"Program Error: {ex.Message}");
                File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
                CysaLio.Door.ReadKey();
                rc = false;
            }
            return rc;
        }

        /// <summary>
        /// SexyZ with windows program for DOS
        /// </summary>
        public static async Task<bool> SendFileWithSexyZAsync(string filePath, Stream userOutput,
    CancellationToken ct = default)
        {
            bool rc = true;
            try
            {
                // Unlike the batch sexyz method, the socket handle comes first and -8 is not
                // passed.
                var psi = new ProcessStartInfo
                {
                    FileName = Path.Combine(ProcessUtils.StartupPath, "sexyz.exe"),
                    Arguments = $@"{Door.DropInfo.SocketHandle} -y sz ""{filePath}""",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };

                // The using var disposes p when the enclosing try block ends; the braced block
                // that follows is only a scope.
                using var p = System.Diagnostics.Process.Start(psi);
                {
                    // Standard error is read in the background while standard output is read to the
                    // end, so neither pipe fills and blocks sexyz.
                    var errorTask = p.StandardError.ReadToEndAsync();
                    string output = p.StandardOutput.ReadToEnd();

                    // Check for errors (optional)
                    string error = await errorTask;

                    p.WaitForExit();
                    // The failure text shows what sexyz wrote to standard error.
                    if (p.ExitCode != 0)
                    {
                        CysaLio.Door.GotoXY(1, 22);
                        CysaLio.Door.ClrEol();
                        CysaLio.Door.GotoXY(1, 22);
                        CysaLio.Door.Write("Transfer failed " + error);
                        CysaLio.Door.ReadKey();
                        rc = false;
                    }
                }
            }
            catch (Exception ex)
            {
                rc = false;
                CysaLio.Door.GotoXY(1, 22);
                CysaLio.Door.ClrEol();
                CysaLio.Door.GotoXY(1, 22);
                CysaLio.Door.Write($"Program Error: {ex.Message}");
                File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
                CysaLio.Door.ReadKey();
            }
            return rc;
        }

        /// <summary>
        /// Streams the output of sz into the given stream, then what sz wrote to standard error.
        /// Nothing is returned, and the exit code is not checked.
        /// </summary>
        public static async Task SendFileAsync(string filePath, Stream userOutput, CancellationToken ct = default)
        {
            // Flushing first makes anything already buffered in userOutput go out before the sz
            // data.
            await userOutput.FlushAsync(ct);
            var psi = new ProcessStartInfo
            {
                FileName = "sz",
                Arguments = $"-b --zmodem \"{filePath}\"",
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using var proc = Process.Start(psi);
            // Standard error is gathered while standard output is streamed, so neither pipe fills.
            using var error = new MemoryStream();
            // The copy into the error buffer starts now and runs alongside the standard output
            // copy below.
            var errorTask = proc!.StandardError.BaseStream.CopyToAsync(error, ct);
            // This await ends when sz closes its standard output. Cancelling ct ends the copies
            // with an exception that propagates to the caller.
            await proc!.StandardOutput.BaseStream.CopyToAsync(userOutput, ct);
            await userOutput.FlushAsync(ct);
            await errorTask;
            // After the copy the memory stream sits at its end, so it is rewound before its
            // contents are appended to userOutput.
            error.Position = 0;
            await error.CopyToAsync(userOutput, ct);
            await userOutput.FlushAsync(ct);
            // The exit wait comes last, after both pipes have been read to the end.
            proc.WaitForExit();
        }

        #endregion //NEW
    }
}
