namespace Privitix.VendorPortal.WebChat.TrayNotifier.Tests;

public class PairingTests : IDisposable
{
    private readonly PortalStub _stub = new();
    private readonly AppSettings _settings;
    private readonly PortalClient _client;

    public PairingTests() => _client = new PortalClient(_settings = new AppSettings { WebApiUrl = _stub.Url, Tenant = "acme" });

    public void Dispose() => _stub.Dispose();

    private async Task<ActivationPollResult> PollAsync() => (await _client.PollActivationAsync()).Result;

    [Fact]
    public async Task RegisteredDeviceIsActivatedWithATokenOnceTheAdminPairsIt()
    {
        (_settings.DeviceCode, _settings.DeviceSecret) = await _client.RegisterAsync();
        Assert.Equal((ActivationPollResult.Pending, null), await _client.PollActivationAsync());
        _stub.Admin($"devices/{_settings.DeviceCode}/activate");
        var (result, token) = await _client.PollActivationAsync();
        Assert.Equal(ActivationPollResult.Activated, result);
        Assert.NotEmpty(token);
    }

    [Fact]
    public async Task PollTellsSecretMismatchRevokedAndUnknownCode()
    {
        (_settings.DeviceCode, var secret) = await _client.RegisterAsync();
        _settings.DeviceSecret = "wrong";
        Assert.Equal(ActivationPollResult.SecretMismatch, await PollAsync());
        _settings.DeviceSecret = secret;
        _stub.Admin($"devices/{_settings.DeviceCode}/revoke");
        Assert.Equal(ActivationPollResult.Revoked, await PollAsync());
        _settings.DeviceCode = "UNKNOWN";
        Assert.Equal(ActivationPollResult.NotFound, await PollAsync());
    }

    [Fact]
    public async Task UnknownTenantOrNoServerFailWithTheReason()
    {
        _settings.Tenant = "other";
        Assert.Contains("404", (await Assert.ThrowsAsync<HttpRequestException>(_client.RegisterAsync)).Message);
        _settings.WebApiUrl = "http://127.0.0.1:1";
        var (result, reason) = await _client.PollActivationAsync();
        Assert.Equal(ActivationPollResult.Error, result);
        Assert.NotEmpty(reason);
    }
}
