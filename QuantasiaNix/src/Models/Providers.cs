using Tomlyn.Model;

namespace QuantasiaNix.Models
{
    /// <summary>
    /// One [[providers]] entry of config.toml: where a provider's chat endpoint and model list are,
    /// and its key (the environment variable, when set, wins over api_key).
    /// </summary>
    public class Providers : ITomlMetadataProvider
    {
        public string Name { get; set; } = string.Empty;
        public string Url { get; set; } = string.Empty;
        public string ApiKey { get; set; } = string.Empty;
        public string ApiEnvironmentVariable { get; set; } = string.Empty;
        public string PullListUrl { get; set; } = string.Empty;
        TomlPropertiesMetadata ITomlMetadataProvider.PropertiesMetadata { get; set; }
    }
}
