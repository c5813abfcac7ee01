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

    /// <summary>
    /// Named by a using static in Program.9.cs; no member is called.
    /// </summary>
    public static class Jason
    {
    }
}
