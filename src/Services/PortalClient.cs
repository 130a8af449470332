using System.Net;
using System.Text;
using System.Text.Json;

namespace Privitix.VendorPortal.WebChat.TrayNotifier.Services;

// Chiamate al WebApi del portale, con i dati delle impostazioni.
public class PortalClient
{
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(15) };
    private readonly AppSettings _settings;

    public PortalClient(AppSettings settings) => _settings = settings;

    // Codice di abbinamento e secret; lancia se fallisce.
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
            using var response = await GetAsync($"devices/{_settings.DeviceCode}/activation", "X-Device-Secret", _settings.DeviceSecret);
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

    // Non letti e URL della WebChat del tenant; 401: token non valido.
    public async Task<(PollState State, int Unread, string? ChatUrl)> GetUnreadAsync()
    {
        try
        {
            using var response = await GetAsync("unread", "Authorization", $"Bearer {_settings.DeviceToken}");
            if (response.StatusCode == HttpStatusCode.Unauthorized) return (PollState.TokenInvalid, 0, null);
            var json = await ReadAsync(response);
            return (PollState.Ok, json.GetProperty("unread").GetInt32(), json.GetProperty("chatUrl").GetString());
        }
        catch (Exception ex)
        {
            Log.Warning("Polling messaggi fallito: {Error}", ex.Message);
            return (PollState.NetworkError, 0, null);
        }
    }

    private async Task<HttpResponseMessage> GetAsync(string path, string header, string? value)
    {
        using var request = new HttpRequestMessage(HttpMethod.Get, Url(path));
        request.Headers.Add(header, value);
        return await Http.SendAsync(request);
    }

    private string Url(string path) => $"{_settings.WebApiUrl?.TrimEnd('/')}/api/tray/{path}";

    private static async Task<JsonElement> ReadAsync(HttpResponseMessage response) =>
        JsonDocument.Parse(await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync()).RootElement;
}
