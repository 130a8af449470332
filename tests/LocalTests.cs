[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Privitix.VendorPortal.WebChat.TrayNotifier.Tests;

public class LocalTests
{
    // Cartella dati dei test, non quella dell'utente (Mono legge XDG_DATA_HOME).
    static LocalTests() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "traynotifier-tests"));

    public LocalTests() => File.Delete(Path.Combine(ConfigStore.DataFolder, "settings.json"));

    private static string? Submit(string url, string tenant, string polling)
    {
        using var wizard = new SetupWizardForm(new AppSettings { UpdateUrl = "https://old.example" });
        (wizard._webApiUrl.Text, wizard._tenant.Text, wizard._polling.Text) = (url, tenant, polling);
        return wizard.TrySave()?.Message;
    }

    [Fact]
    public void WizardSavesValidInputThatLoadOverlaysOnTheDefaults()
    {
        Assert.Null(Submit("https://api.company.example", "acme", "15"));
        var loaded = ConfigStore.Load(new AppSettings { PollingIntervalSeconds = 60, UpdateUrl = "https://feed.example" });
        Assert.Equal(("https://api.company.example", "acme", 15, "https://feed.example"),
            (loaded.WebApiUrl, loaded.Tenant, loaded.PollingIntervalSeconds, loaded.UpdateUrl));
    }

    [Fact]
    public void WizardRejectsInvalidInputAndSavesNothing()
    {
        Assert.Equal(Strings.WizardIncompleteMessage, Submit("https://a.example", " ", "30"));
        Assert.Equal(Strings.WizardInvalidUrlMessage, Submit("a.example", "acme", "30"));
        Assert.Equal(Strings.WizardInvalidUrlMessage, Submit("ftp://a.example", "acme", "30"));
        Assert.Equal(Strings.WizardPollingInvalidMessage, Submit("https://a.example", "acme", "9"));
        Assert.False(ConfigStore.Load(new AppSettings()).IsConfigured());
    }

    [Fact]
    public void AutoStartToggles()
    {
        var wasEnabled = AutoStartManager.IsEnabled();
        AutoStartManager.Enable();
        Assert.True(AutoStartManager.IsEnabled());
        AutoStartManager.Disable();
        Assert.False(AutoStartManager.IsEnabled());
        if (wasEnabled) AutoStartManager.Enable();
    }

    [Fact]
    public async Task UpdateWindowSaysNotInstalledWhenVelopackDidNotInstallTheProgram()
    {
        Velopack.VelopackApp.Build().Run();
        using var window = new UpdateForm("https://updates.vendorportal.example/tray");
        Assert.Equal(InteractiveUpdateOutcome.NotInstalled, await window.UpdateAsync());
        Assert.Equal(Strings.UpdateNotInstalled, window._status.Text);
    }
}
