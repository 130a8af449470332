using System.Text.Json.Serialization;

namespace Privitix.VendorPortal.WebChat.TrayNotifier.Services;

public class AppSettings
{
    public string? WebApiUrl { get; set; }
    public string? Tenant { get; set; }
    public int PollingIntervalSeconds { get; set; } = 30;

    // Feed Velopack: solo da appsettings.json, mai salvato dall'utente.
    [JsonIgnore]
    public string? UpdateUrl { get; set; }

    public bool IsConfigured() =>
        !string.IsNullOrWhiteSpace(WebApiUrl) && !string.IsNullOrWhiteSpace(Tenant);
}
