using System.Diagnostics;

namespace Privitix.VendorPortal.WebChat.TrayNotifier.UI;

public class TrayContext : ApplicationContext
{
    private readonly AppSettings _settings;
    internal readonly NotifyIcon _icon;
    internal readonly ToolStripMenuItem _status = new() { Enabled = false };

    public TrayContext(AppSettings settings)
    {
        _settings = settings;
        var autoStart = new ToolStripMenuItem(Strings.MenuStartWithWindows) { Checked = AutoStartManager.IsEnabled() };
        autoStart.Click += (_, _) => ToggleAutoStart(autoStart);
        var menu = new ContextMenuStrip();
        menu.Items.AddRange(new ToolStripItem[]
        {
            _status,
            new ToolStripSeparator(),
            new ToolStripMenuItem(Strings.MenuReactivate, null, (_, _) => Reactivate()),
            autoStart,
            new ToolStripMenuItem(Strings.MenuConfigure, null, (_, _) => Configure()),
            new ToolStripMenuItem(Strings.MenuOpenDataFolder, null, (_, _) => Open(ConfigStore.DataFolder)),
            new ToolStripMenuItem(Strings.MenuVersion(typeof(TrayContext).Assembly.GetName().Version.ToString(3))) { Enabled = false },
            new ToolStripSeparator(),
            new ToolStripMenuItem(Strings.MenuExit, null, (_, _) => ExitThread())
        });
        _icon = new NotifyIcon
        {
            Icon = new Icon(Path.Combine(AppContext.BaseDirectory, "Resources", "tray.ico")), ContextMenuStrip = menu, Visible = true
        };
        ShowState();
        // Dentro Application.Run: un ExitThread prima non verrebbe sentito.
        Application.Idle += OnStarted;
    }

    private async void OnStarted(object? sender, EventArgs e)
    {
        Application.Idle -= OnStarted;
        if (_settings.DeviceToken != null) return;
        try
        {
            if (!await PairAsync()) Quit(Strings.ActivationFailedMessage);
        }
        catch (Exception ex)
        {
            Quit(Strings.RegistrationFailedMessage(ex.Message));
        }
    }

    // Registra (senza codice salvato) e mostra l'abbinamento; true se attivato.
    private async Task<bool> PairAsync()
    {
        using var form = new PairingForm(_settings);
        if (_settings.DeviceCode == null) await form.RegisterAsync();
        return form.ShowDialog() == DialogResult.OK;
    }

    private void Quit(string message)
    {
        Log.Warning("Attivazione non riuscita: {Message}", message);
        MessageBox.Show(message, Strings.ActivationFailedTitle);
        ExitThread();
    }

    private async void Reactivate()
    {
        if (MessageBox.Show(Strings.ReactivateConfirmMessage, Strings.ReactivateConfirmTitle, MessageBoxButtons.YesNo) != DialogResult.Yes)
            return;
        _settings.DeviceToken = _settings.DeviceCode = _settings.DeviceSecret = null;
        ConfigStore.Save(_settings);
        try
        {
            if (!await PairAsync()) Quit(Strings.ActivationFailedMessage);
        }
        catch (Exception ex)
        {
            MessageBox.Show(Strings.ReactivationFailedMessage(ex.Message), Strings.ReactivationStartedTitle);
        }
    }

    private void ShowState()
    {
        _icon.Text = Strings.TooltipNoState(_settings.Tenant ?? "");
        _status.Text = Strings.MenuStatusFormat(Strings.MenuStatusLabel, Strings.MenuStatusWaiting);
    }

    private static void ToggleAutoStart(ToolStripMenuItem item)
    {
        if (item.Checked) AutoStartManager.Disable();
        else AutoStartManager.Enable();
        item.Checked = AutoStartManager.IsEnabled();
    }

    private void Configure()
    {
        using var wizard = new SetupWizardForm(_settings);
        if (wizard.ShowDialog() != DialogResult.OK) return;
        MessageBox.Show(Strings.ConfigSavedMessage, Strings.ConfigSavedTitle);
        _icon.Visible = false;
        Application.Restart();
    }

    private static void Open(string target)
    {
        try { Process.Start(target); }
        catch (Exception ex) { Log.Warning(ex, "Apertura di {Target} fallita", target); }
    }

    protected override void ExitThreadCore()
    {
        _icon.Visible = false;
        base.ExitThreadCore();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing) _icon.Dispose();
        base.Dispose(disposing);
    }
}
