using Tomlyn.Model;

namespace QuantasiaNix.Models
{
    /// <summary>
    /// One [[services]] entry of config.toml: a model of a provider that callers can chat with.
    /// Strings default to empty, since callers compare them without null checks.
    /// </summary>
    public class ServiceSettings : ITomlMetadataProvider
    {
        public string Provider { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string LlModel { get; set; } = string.Empty;
        public bool CloudLLM { get; set; }
        public int MaxTokens { get; set; }
        public string TokenParameterName { get; set; } = string.Empty;
        public bool VerboseResponse { get; set; }
        public string RequestString { get; set; } = string.Empty;
        public string ReplaceCr { get; set; } = string.Empty;
        public string PrependToFollowUp { get; set; } = string.Empty;
        public string FollowUp { get; set; } = string.Empty;
        public bool AlwaysPlainText { get; set; }
        public string PlainTextPrompt { get; set; } = string.Empty;
        public bool IncludeInBot2bot { get; set; }
        public bool Enabled { get; set; }
        TomlPropertiesMetadata ITomlMetadataProvider.PropertiesMetadata { get; set; }
    }
}
