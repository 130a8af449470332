using System.Net;
using System.Text;
using System.Text.Json;

namespace Privitix.VendorPortal.WebChat.TrayNotifier.Services;

// Chiamate al WebApi del portale, con URL, tenant e credenziali delle impostazioni.
public class PortalClient
{
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(15) };
    private readonly AppSettings _settings;

    public PortalClient(AppSettings settings) => _settings = settings;

    // Codice di abbinamento e secret del dispositivo; lancia se fallisce.
    public async Task<(string Code, string Secret)> RegisterAsync()
    {
        var body = JsonSerializer.Serialize(new { tenant = _settings.Tenant, deviceName = Environment.MachineName });
        using var response = await Http.PostAsync(Url("devices"), new StringContent(body, Encoding.UTF8, "application/json"));
        var json = await ReadAsync(response);
        return (json.GetProperty("code").GetString()!, json.GetProperty("secret").GetString()!);
    }

    // Detail: il token se Activated, il motivo se Error.
    public async Task<(ActivationPollResult Result, string? Detail)> PollActivationAsync()
    {
        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, Url($"devices/{_settings.DeviceCode}/activation"));
            request.Headers.Add("X-Device-Secret", _settings.DeviceSecret);
            using var response = await Http.SendAsync(request);
            if (response.StatusCode == HttpStatusCode.Forbidden) return (ActivationPollResult.SecretMismatch, null);
            if (response.StatusCode == HttpStatusCode.NotFound) return (ActivationPollResult.NotFound, null);
            var json = await ReadAsync(response);
            return json.GetProperty("status").GetString() switch
            {
                "pending" => (ActivationPollResult.Pending, null),
                "activated" => (ActivationPollResult.Activated, json.GetProperty("token").GetString()),
                "revoked" => (ActivationPollResult.Revoked, null),
                var status => (ActivationPollResult.Error, status)
            };
        }
        catch (Exception ex)
        {
            return (ActivationPollResult.Error, ex.Message);
        }
    }

    private string Url(string path) => $"{_settings.WebApiUrl?.TrimEnd('/')}/api/tray/{path}";

    private static async Task<JsonElement> ReadAsync(HttpResponseMessage response) =>
        JsonDocument.Parse(await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync()).RootElement;
}
