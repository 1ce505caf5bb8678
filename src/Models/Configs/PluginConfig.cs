/*
 * Plain settings holder with mutable properties; Server and ApiKey start non-null, booleans start
 * false.
 */
namespace Plugin.App.Models.Configs
{
    public class PluginConfig
    {
        public bool DarkMode { get; set; }
        public string Server { get; set; } = "https://example.local";
        public string ApiKey { get; set; } = string.Empty;
        public bool PluginDisabled { get; set; }
    }
}
