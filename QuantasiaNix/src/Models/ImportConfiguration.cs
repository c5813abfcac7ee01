namespace QuantasiaNix.Models
{
    /// <summary>
    /// A provider's import template, &lt;provider&gt;.toml: the [service] settings each imported
    /// model starts from. Models holds the names picked on the import screen.
    /// </summary>
    public class ImportConfiguration
    {
        public List<string> Models { get; set; } = new List<string>();
        public ServiceSettings Service { get; set; } = new ServiceSettings();
    }
}
