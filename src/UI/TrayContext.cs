using System.Diagnostics;
using Privitix.VendorPortal.WebChat.TrayNotifier.Localization;
using Privitix.VendorPortal.WebChat.TrayNotifier.Services;
using Serilog;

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
            autoStart,
            new ToolStripMenuItem(Strings.MenuConfigure, null, (_, _) => Configure()),
            new ToolStripMenuItem(Strings.MenuOpenDataFolder, null, (_, _) => Open(ConfigStore.DataFolder)),
            new ToolStripMenuItem(Strings.MenuVersion(typeof(TrayContext).Assembly.GetName().Version.ToString(3))) { Enabled = false },
            new ToolStripSeparator(),
            new ToolStripMenuItem(Strings.MenuExit, null, (_, _) => ExitThread())
        });
        _icon = new NotifyIcon
        {
            Icon = new Icon(Path.Combine(AppContext.BaseDirectory, "Resources", "tray.ico")),
            ContextMenuStrip = menu,
            Visible = true
        };
        ShowState();
    }

    private void ShowState()
    {
        _icon.Text = Strings.TooltipNoState(_settings.Tenant ?? "");
        _status.Text = Strings.MenuStatusFormat(Strings.MenuStatusLabel, Strings.MenuStatusWaiting);
    }

    private static void ToggleAutoStart(ToolStripMenuItem item)
    {
        try
        {
            if (item.Checked) AutoStartManager.Disable(); else AutoStartManager.Enable();
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "Modifica autostart fallita");
        }
        item.Checked = AutoStartManager.IsEnabled();
    }

    private void Configure()
    {
        using var wizard = new SetupWizardForm(_settings);
        if (wizard.ShowDialog() != DialogResult.OK) return;
        MessageBox.Show(Strings.ConfigSavedMessage, Strings.ConfigSavedTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        Log.Information("Configurazione salvata: riavvio.");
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
