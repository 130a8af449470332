using System.Diagnostics;

namespace Privitix.VendorPortal.WebChat.TrayNotifier.Tests;

// Contro stubs/portal_stub.py su una porta libera, tenant "acme".
public class PortalTests : IDisposable
{
    private readonly Process _stub = Process.Start(new ProcessStartInfo("python3", "../../../../stubs/portal_stub.py 0 acme")
    {
        UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory
    })!;
    private readonly AppSettings _settings;
    private readonly PortalClient _client;

    public PortalTests() =>
        _client = new PortalClient(_settings = new AppSettings { WebApiUrl = $"http://127.0.0.1:{_stub.StandardOutput.ReadLine()}", Tenant = "acme" });

    public void Dispose() => _stub.Kill();

    private void Admin(string path) => new System.Net.WebClient().UploadString($"{_settings.WebApiUrl}/admin/{path}", "");

    private async Task<ActivationPollResult> PollAsync() => (await _client.PollActivationAsync()).Result;

    private string Status(string state) => Strings.MenuStatusFormat(Strings.MenuStatusLabel, state);

    // Abbinamento (in attesa, poi attivato con un token) e tray: qui, perche' i controlli WinForms
    // cambiano il SynchronizationContext di chi li crea.
    private async Task<TrayContext> PairedTrayAsync()
    {
        (_settings.DeviceCode, _settings.DeviceSecret) = await _client.RegisterAsync();
        Assert.Equal((ActivationPollResult.Pending, null), await _client.PollActivationAsync());
        Admin($"devices/{_settings.DeviceCode}/activate");
        (var result, _settings.DeviceToken) = await _client.PollActivationAsync();
        Assert.Equal(ActivationPollResult.Activated, result);
        return new TrayContext(_settings);
    }

    [Fact]
    public async Task RegisteredDeviceIsActivatedWithATokenOnceTheAdminPairsIt()
    {
        using var tray = await PairedTrayAsync();
        Assert.NotEmpty(_settings.DeviceToken!);
    }

    [Fact]
    public async Task PairingTellsSecretMismatchRevokedUnknownCodeUnknownTenantAndNoServer()
    {
        (_settings.DeviceCode, var secret) = await _client.RegisterAsync();
        _settings.DeviceSecret = "wrong";
        Assert.Equal(ActivationPollResult.SecretMismatch, await PollAsync());
        _settings.DeviceSecret = secret;
        Admin($"devices/{_settings.DeviceCode}/revoke");
        Assert.Equal(ActivationPollResult.Revoked, await PollAsync());
        _settings.DeviceCode = "UNKNOWN";
        Assert.Equal(ActivationPollResult.NotFound, await PollAsync());
        _settings.Tenant = "other";
        Assert.Contains("404", (await Assert.ThrowsAsync<HttpRequestException>(_client.RegisterAsync)).Message);
        _settings.WebApiUrl = "http://127.0.0.1:1";
        var (result, reason) = await _client.PollActivationAsync();
        Assert.Equal(ActivationPollResult.Error, result);
        Assert.NotEmpty(reason!);
    }

    [Fact]
    public async Task RisingUnreadCountsAndTheChatUrlReachTheTray()
    {
        using var tray = await PairedTrayAsync();
        Admin("tenants/acme/unread/1");
        await tray.PollAsync();
        Assert.Equal(Strings.ToastUnreadOne, tray._icon.BalloonTipText);
        Admin("tenants/acme/unread/3");
        await tray.PollAsync();
        Assert.Equal((Strings.TooltipUnread("acme", 3), Status(Strings.MenuStatusConnected), Strings.ToastUnreadMany(3)),
            (tray._icon.Text, tray._status.Text, tray._icon.BalloonTipText));
        Assert.Equal($"{_settings.WebApiUrl}/webchat/acme", tray._chatUrl);
        tray._icon.BalloonTipText = "";
        await tray.PollAsync();
        Assert.Equal("", tray._icon.BalloonTipText);
    }

    [Fact]
    public async Task TrayNoticesARevokedTokenOnceAndANetworkError()
    {
        using var tray = await PairedTrayAsync();
        Admin($"devices/{_settings.DeviceCode}/revoke");
        await tray.PollAsync();
        Assert.Equal((Strings.TooltipTokenInvalid("acme"), Status(Strings.MenuStatusTokenInvalid), Strings.TokenInvalidBalloon),
            (tray._icon.Text, tray._status.Text, tray._icon.BalloonTipText));
        tray._icon.BalloonTipText = "";
        await tray.PollAsync();
        Assert.Equal("", tray._icon.BalloonTipText);
        _settings.WebApiUrl = "http://127.0.0.1:1";
        await tray.PollAsync();
        Assert.Equal((Strings.TooltipNetworkError("acme"), Status(Strings.MenuStatusNetworkError)), (tray._icon.Text, tray._status.Text));
    }
}
