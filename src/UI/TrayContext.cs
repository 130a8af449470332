using System.Diagnostics;

namespace Privitix.VendorPortal.WebChat.TrayNotifier.UI;

public class TrayContext : ApplicationContext
{
    private readonly AppSettings _settings;
    internal readonly NotifyIcon _icon;
    internal readonly ToolStripMenuItem _status = new() { Enabled = false };
    private readonly PortalClient _client;
    private PollState _state;
    private int _unread;
    internal string? _chatUrl;

    public TrayContext(AppSettings settings)
    {
        _settings = settings;
        _client = new PortalClient(settings);
        var autoStart = new ToolStripMenuItem(Strings.MenuStartWithWindows) { Checked = AutoStartManager.IsEnabled() };
        autoStart.Click += (_, _) =>
        {
            if (autoStart.Checked) AutoStartManager.Disable();
            else AutoStartManager.Enable();
            autoStart.Checked = AutoStartManager.IsEnabled();
        };
        var menu = new ContextMenuStrip();
        menu.Items.AddRange(new ToolStripItem[]
        {
            _status,
            new ToolStripSeparator(),
            new ToolStripMenuItem(Strings.MenuOpenChat, null, (_, _) => OpenChat()),
            new ToolStripMenuItem(Strings.MenuCheckForUpdates, null, (_, _) => ShowUpdate()),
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
        try
        {
            if (_settings.DeviceToken == null && !await PairAsync()) Quit(Strings.ActivationFailedMessage);
        }
        catch (Exception ex)
        {
            Quit(Strings.RegistrationFailedMessage(ex.Message));
        }
        // Un giro alla volta sul thread UI; senza token si salta.
        while (true)
        {
            if (_settings.DeviceToken != null) await PollAsync();
            await Task.Delay(_settings.PollingIntervalSeconds * 1000);
        }
    }

    internal async Task PollAsync()
    {
        var (state, unread, chatUrl) = await _client.GetUnreadAsync();
        if (state == PollState.Ok)
        {
            if (unread > _unread) Notify(Strings.ToastUnreadTitle, unread == 1 ? Strings.ToastUnreadOne : Strings.ToastUnreadMany(unread));
            (_unread, _chatUrl) = (unread, chatUrl);
        }
        else if (state == PollState.TokenInvalid && _state != PollState.TokenInvalid)
        {
            Notify(Strings.ToastTokenInvalidTitle, Strings.TokenInvalidBalloon);
        }
        _state = state;
        ShowState();
    }

    private void Notify(string title, string text)
    {
        (_icon.BalloonTipTitle, _icon.BalloonTipText) = (title, text);
        _icon.ShowBalloonTip(10000);
    }

    private void OpenChat()
    {
        if (_chatUrl == null) MessageBox.Show(Strings.ChatUrlNotReady, Strings.AppTitle);
        else Open(_chatUrl);
    }

    // Una sola finestra di aggiornamento alla volta.
    private void ShowUpdate()
    {
        if (Application.OpenForms.OfType<UpdateForm>().FirstOrDefault() is { } open) open.Activate();
        else new UpdateForm(_settings.UpdateUrl).Show();
    }

    // Registra se serve e mostra l'abbinamento; true se attivato.
    private async Task<bool> PairAsync()
    {
        using var form = new PairingForm(_settings);
        if (_settings.DeviceCode == null) await form.RegisterAsync();
        return form.ShowDialog() == DialogResult.OK;
    }

    private void Quit(string message)
    {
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
        var tenant = _settings.Tenant ?? "";
        var (tooltip, status) = _state switch
        {
            PollState.Ok => (Strings.TooltipUnread(tenant, _unread), Strings.MenuStatusConnected),
            PollState.NetworkError => (Strings.TooltipNetworkError(tenant), Strings.MenuStatusNetworkError),
            PollState.TokenInvalid => (Strings.TooltipTokenInvalid(tenant), Strings.MenuStatusTokenInvalid),
            _ => (Strings.TooltipNoState(tenant), Strings.MenuStatusWaiting)
        };
        // NotifyIcon.Text: massimo 63 caratteri su .NET Framework.
        _icon.Text = tooltip.Length > 63 ? tooltip.Substring(0, 63) : tooltip;
        _status.Text = Strings.MenuStatusFormat(Strings.MenuStatusLabel, status);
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
}
