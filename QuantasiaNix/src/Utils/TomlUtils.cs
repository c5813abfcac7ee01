/*
 * Holds helpers for status-line messages and for loading TOML settings from files beside the
 * executable. GetConfig returns every service in config.toml, while GetFilteredConfig re-reads the
 * file and keeps only enabled services. GetImportConfig reads a separate per-name file. A bad
 * config.toml is shown, logged to ex.log and ends the door after a key. A bad import file is shown
 * and logged, and the caller gets an empty ImportConfiguration.
 */
using QuantasiaNix.Models;
using CysaLio;
using Tomlyn;

namespace QuantasiaNix.Utils
{

    public static class DoorExtras
    {
        public static void DoorMsg(string msg)
        {
            Door.GotoXY(4, 23);
            Door.TextBackground(Door.Black);
            Door.TextColor(Door.Black);
            // Seventy black-on-black spaces erase any earlier message on row 23 before the new one
            // is written.
            GameUtility.WriteMulti(" ", 70);
            Door.GotoXY(4, 23);
            Door.TextBackground(Door.Black);
            Door.TextColor(Door.Yellow);
            Door.Write(msg);
        }

        public static void ChangeMsg(string Msg)
        {

            // A leading space is added and the text is written on row 24 in light red. Nothing is
            // cleared first.
            Msg = " " + Msg;
            Door.GotoXY(1, 24);
            Door.TextColor(Door.LightRed);
            Door.TextBackground(Door.Black);
            Door.Write(Msg);
        }
    }

    public static class TomlUtils
    {
        public static Configuration GetConfig()
        {
            Configuration config = new Configuration();

            try
            {
                string myTomlString = File.ReadAllText(StringUtils.PathCombine(ProcessUtils.StartupPath, "config.toml"));
                config = Toml.ToModel<Configuration>(myTomlString);
            }
            catch (Exception ex)
            {
                Door.ClrScr();
                Door.GotoXY(1, 1);
                Door.TextColor(Door.LightRed);
                DoorExtras.DoorMsg($"There is a problem in your config.toml file: {ex.Message}");
                // The full exception, with its stack trace, is appended to ex.log in the working
                // directory.
                File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
                Door.ReadKey();
                Door.Shutdown();
            }

            return config;
        }

        public static Configuration GetFilteredConfig()
        {
            Configuration config = new Configuration();

            try
            {
                string myTomlString = File.ReadAllText(StringUtils.PathCombine(ProcessUtils.StartupPath, "config.toml"));
                config = Toml.ToModel<Configuration>(myTomlString);

                if (config.Services != null)
                {
                    // Only services with Enabled true are kept. When the file has no services,
                    // Services stays null.
                    config.Services = config.Services.Where(item => item.Enabled).ToList();
                }
            }
            catch (Exception ex)
            {
                Door.ClrScr();
                Door.GotoXY(1, 1);
                Door.TextColor(Door.LightRed);
                DoorExtras.DoorMsg($"There is a problem in your config.toml file: {ex.Message}");
                File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
                Door.ReadKey();
                Door.Shutdown();
            }

            return config;
        }

        public static ImportConfiguration GetImportConfig(string name)
        {
            ImportConfiguration config = new ImportConfiguration();
            // Lower-cased to build the file name, so "Ollama" reads ollama.toml.
            name = name.ToLower();

            try
            {
                string myTomlString = File.ReadAllText(StringUtils.PathCombine(ProcessUtils.StartupPath, $"{name}.toml"));
                config = Toml.ToModel<ImportConfiguration>(myTomlString);
            }
            catch (Exception ex)
            {
                Door.ClrScr();
                Door.GotoXY(1, 1);
                DoorExtras.DoorMsg($"There is a problem in your {name}.toml file: {ex.Message}");
                File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
                // Unlike the config readers, this does not shut down, so the caller receives the
                // empty default configuration.
                Door.ReadKey();
            }

            return config;
        }
    }
}
