/*
 * Holds the settings Tomlyn reads from config.toml: board identity, display and behaviour
 * switches, the timeout, and the lists of providers and services. It implements
 * ITomlMetadataProvider so Tomlyn can attach the parsed file's property metadata to the model and
 * use it when the model is written back.
 */
using Tomlyn.Model;

namespace QuantasiaNix.Models
{
    public class Configuration : ITomlMetadataProvider
    {
        public string Language { get; set; } = string.Empty;
        public int ApiTimeout { get; set; }
        public string EmailAddress { get; set; } = string.Empty;
        public string BbsName { get; set; } = string.Empty;
        public string Intro { get; set; } = string.Empty;
        public string RegKey { get; set; } = string.Empty;
        public int SysopLevel { get; set; }
        public bool SysopEditor { get; set; }
        public bool AllowImportDupes { get; set; }
        public bool EnableSixel { get; set; } = false;
        public bool EnableSubtitles { get; set; } = false;
        public bool EnableHumor { get; set; }
        public int ScrollbackBufferLines { get; set; }
        public bool DebugMode { get; set; } = false;
        /// <summary>
        /// Providers and Services have no initializer, so they stay null when config.toml has no
        /// such tables.
        /// </summary>
        public List<Providers> Providers { get; set; }        // To support multiple providers
        public List<ServiceSettings> Services { get; set; }        // To support multiple services
        TomlPropertiesMetadata ITomlMetadataProvider.PropertiesMetadata { get; set; }
    }
}
