using Privitix.VendorPortal.WebChat.TrayNotifier.Localization;
using Privitix.VendorPortal.WebChat.TrayNotifier.Services;
using Privitix.VendorPortal.WebChat.TrayNotifier.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Privitix.VendorPortal.WebChat.TrayNotifier.Tests;

public class SetupTests
{
    // Cartella dati dei test, non quella dell'utente (Mono legge XDG_DATA_HOME).
    static SetupTests() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "traynotifier-tests"));

    public SetupTests() => File.Delete(Path.Combine(ConfigStore.DataFolder, "settings.json"));

    private static (string Title, string Message)? Submit(string url, string tenant, string polling)
    {
        using var wizard = new SetupWizardForm(new AppSettings());
        (wizard._webApiUrl.Text, wizard._tenant.Text, wizard._polling.Text) = (url, tenant, polling);
        return wizard.TrySave();
    }

    [Fact]
    public void WizardSavesValidInputThatLoadReadsBack()
    {
        Assert.Null(Submit("https://api.company.example", "acme", "15"));
        var loaded = ConfigStore.Load(new AppSettings());
        Assert.Equal(("https://api.company.example", "acme", 15), (loaded.WebApiUrl, loaded.Tenant, loaded.PollingIntervalSeconds));
    }

    [Fact]
    public void WizardRejectsInvalidInputAndSavesNothing()
    {
        Assert.Equal(Strings.WizardIncompleteMessage, Submit("https://a.example", " ", "30")?.Message);
        Assert.Equal(Strings.WizardInvalidUrlMessage, Submit("a.example", "acme", "30")?.Message);
        Assert.Equal(Strings.WizardInvalidUrlMessage, Submit("ftp://a.example", "acme", "30")?.Message);
        Assert.Equal(Strings.WizardPollingInvalidMessage, Submit("https://a.example", "acme", "9")?.Message);
        Assert.False(ConfigStore.Load(new AppSettings()).IsConfigured());
    }

    [Fact]
    public void SavedValuesOverlayDefaultsButNotTheUpdateFeed()
    {
        ConfigStore.Save(new AppSettings { Tenant = "acme", PollingIntervalSeconds = 20, UpdateUrl = "https://old.example" });
        var loaded = ConfigStore.Load(new AppSettings { WebApiUrl = "https://a.example", UpdateUrl = "https://feed.example" });
        Assert.Equal(("https://a.example", "acme", 20, "https://feed.example"),
            (loaded.WebApiUrl, loaded.Tenant, loaded.PollingIntervalSeconds, loaded.UpdateUrl));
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
}
