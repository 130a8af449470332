using System.Text.Json.Serialization;

namespace Privitix.VendorPortal.WebChat.TrayNotifier.Services;

public class AppSettings
{
    public string? WebApiUrl { get; set; }
    public string? Tenant { get; set; }
    public int PollingIntervalSeconds { get; set; } = 30;
    public string? DeviceCode { get; set; }
    public string? DeviceSecret { get; set; }
    public string? DeviceToken { get; set; }

    // Feed Velopack: solo da appsettings.json.
    [JsonIgnore]
    public string? UpdateUrl { get; set; }

    public bool IsConfigured() => !string.IsNullOrWhiteSpace(WebApiUrl) && !string.IsNullOrWhiteSpace(Tenant);
}
