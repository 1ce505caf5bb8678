/*
 * Supplies the host SDK with fixed values through IGeneralConstantsService, such as the
 * error-reporting endpoint, the release type and version, and the component identity.
 * PluginLicense also feeds the EntryPoint license attribute.
 */
using Plugin.Sdk.Interfaces;

namespace Plugin.App.Services;

public sealed class GeneralConstantsService : IGeneralConstantsService
{
    /// <summary>
    /// A constant, so it can be used both in EntryPoint's attribute and in PluginLicenseModuleId.
    /// </summary>
    public const int PluginLicense = 61040018;
    /// <summary>
    /// Exposed to the SDK through ReleaseVersion.
    /// </summary>
    public const string Version = "0.4.0";
        
    public string SentryDsn => "https://<sentry-public-key>@sentry.example/<sentry-project-id>";
    public string ReleaseType => "market";
    public int ConectionInterval => 60;
    public int PluginLicenseModuleId => PluginLicense;
    public string IikoUserPin => "<iiko-user-pin>";
    public string ReleaseVersion => Version;
    public string ComponentKey => "iiko-braleria-transport-v9";
    public string ComponentToken => "<component-token>";
    public bool MqConnection => true;
}
