/*
 * Provides small static file helpers: random 8-character names, including variants that retry
 * until the name is unused in a directory, and quiet deletion of temp files. It also keeps a data
 * file that resets once per day, writes whole text files, builds zip archives from text or from
 * files, and creates folders under ProcessUtils.StartupPath. The methods are independent, and none
 * keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.Json;
using static System.Environment;

namespace CysaLio
{
    public static class LorledorFileUtils
    {

        /// <summary>
        /// Path.GetRandomFileName gives an 8.3-style name, so dropping the extension leaves 8
        /// characters. Nothing checks whether a file of that name exists.
        /// </summary>
        public static string GetUnique8FileName()
        {
            return Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
        }

        /// <summary>
        /// Returns only the file name, not the full path. For example, ii 3 gives CHAT_, eight
        /// random characters, _3 and .txt. A new random part is drawn while that name already
        /// exists in directory.
        /// </summary>
        public static string GetUnique83TxtNameSeq(string directory, int ii)
        {
            string fileName;
            string fullPath;
            do
            {
                string randomPart = Path.GetRandomFileName(); // guaranteed unique
                fileName = "CHAT_" + Path.GetFileNameWithoutExtension(randomPart)+"_"+ii.ToString() + ".txt";
                fullPath = Path.Combine(directory, fileName);
            } while (File.Exists(fullPath)); // ensure uniqueness

            return fileName;
        }

        /// <summary>
        /// Same retry loop as above, giving eight random characters plus .txt.
        /// </summary>
        public static string GetUnique83TxtName(string directory)
        {
            string fileName;
            string fullPath;
            do
            {
                string randomPart = Path.GetRandomFileName(); // guaranteed unique
                fileName = Path.GetFileNameWithoutExtension(randomPart) + ".txt";
                fullPath = Path.Combine(directory, fileName);
            } while (File.Exists(fullPath)); // ensure uniqueness

            return fileName;
        }

        /// <summary>
        /// Same retry loop, with a .zip extension.
        /// </summary>
        public static string GetUnique83ZipName(string directory)
        {
            string fileName;
            string fullPath;
            do
            {
                string randomPart = Path.GetRandomFileName(); // guaranteed unique
                fileName = Path.GetFileNameWithoutExtension(randomPart) + ".zip";
                fullPath = Path.Combine(directory, fileName);
            } while (File.Exists(fullPath)); // ensure uniqueness

            return fileName;
        }

        /// <summary>
        /// Deletes the file if it is present. Any exception from the check or the delete is
        /// swallowed, so the call never reports a failure.
        /// </summary>
        public static void RemoveTempFile(string file, bool debug)
        {
            try
            {
                if (File.Exists(file))
                    File.Delete(file);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true only when the file already existed and was last written today. A missing
        /// file is created with a timestamp line and returns false. A file last written before
        /// today, say yesterday at 23:59, is truncated, given one refreshed line, and also returns
        /// false.
        /// </summary>
        public static bool DataFileExist(string file, bool debug)
        {
            bool rc = true;
            if (!File.Exists(file))
            {
                File.WriteAllText(file, "Initial file created on: " + DateTime.Now.ToString());
                rc = false;
            }
            // FileShare.Read lets others read, but not write, while the file is checked and
            // possibly rewritten.
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
            {
                DateTime lastWrite = File.GetLastWriteTime(file);
                if (lastWrite.Date < DateTime.Today)
                {
                    stream.SetLength(0);
                    using (var writer = new StreamWriter(stream))
                    {
                        writer.WriteLine("File refreshed on: " + DateTime.Now.ToString());
                    }
                    rc = false;
                }
            }
            return rc;
        }

        /// <summary>
        /// Replaces the whole file with text and a newline. When the file was missing, the creation
        /// line written just before is cleared at once by SetLength(0).
        /// </summary>
        public static void WriteData(string text, string file, bool debug)
        {
            // Create if missing safely
            if (!File.Exists(file))
            {
                File.WriteAllText(file, "Initial file created on: " + DateTime.Now.ToString());
            }
            // Open for read/write, allow other readers but not writers
            using (var stream = new FileStream(file, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
            {
                stream.SetLength(0); // clear old contents
                using (var writer = new StreamWriter(stream))
                {
                    writer.WriteLine(text);
                }
            }
        }

        /// <summary>
        /// Creates a new archive at zipPath holding one entry named entryName, whose content is
        /// text.
        /// </summary>
        public static void WriteZipFile(string zipPath, string entryName, string text)
        {
            // Create a new zip file
            using (var archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                // Add an entry with the filename you want (e.g., "badge.txt")
                var entry = archive.CreateEntry(entryName);

                // Open the entry in write mode
                using (var writer = new StreamWriter(entry.Open()))
                {
                    writer.Write(text);
                }
            }
        }
        /// <summary>
        /// Each file in the list becomes an entry, named by its file name, holding its contents.
        /// Duplicate names create duplicate entries.
        /// </summary>
        public static void CreateZip(string zipPath, List<string> files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(zipPath)); // Ensure dir exists
            using (var archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (var entry in files)
                {
                    archive.CreateEntryFromFile(entry, Path.GetFileName(entry));
                }
            }
        }

        /// <summary>
        /// Each key becomes an entry name and its value becomes the entry's text. Dictionary keys
        /// are unique, so no entry name repeats.
        /// </summary>
        public static void CreateZip(string zipPath, Dictionary<string, string> files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(zipPath)); // Ensure dir exists
            using (var archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (var entry in files)
                {
                    using (var writer = new StreamWriter(archive.CreateEntry(entry.Key).Open()))
                    {
                        writer.Write(entry.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Creates name under ProcessUtils.StartupPath if it does not exist, returning true when
        /// the folder exists or was created. On failure it returns false and, only when debug is
        /// set, writes the error at (1, 22).
        /// </summary>
        public static bool CreateFolder(string path, string name, bool debug)
        {
            
            bool rc = true;
            string cleanPath = name;
            string finalPath = Path.Combine(ProcessUtils.StartupPath, cleanPath);
            if (!Directory.Exists(finalPath))
            {
                try
                {
                    Directory.CreateDirectory(finalPath);
                }
                catch (Exception ex)
                {
                    if (debug)
                    {
                        Door.GotoXY(1, 22);
                        Door.ClrEol();
                        Door.Write("Failed to create directory: " + ex.Message);
                    }
                    rc = false;
                }
            }
            return rc;
        }

    }
}
