namespace Privitix.VendorPortal.WebChat.TrayNotifier.UI;

public class SetupWizardForm : Form
{
    private readonly AppSettings _settings;
    internal readonly TextBox _webApiUrl = new() { Width = 400 }, _tenant = new() { Width = 400 }, _polling = new();

    public SetupWizardForm(AppSettings settings)
    {
        _settings = settings;
        Text = Strings.WizardTitle;
        ClientSize = new Size(420, 185);
        StartPosition = FormStartPosition.CenterScreen;
        (_webApiUrl.Text, _tenant.Text, _polling.Text) = (settings.WebApiUrl, settings.Tenant, settings.PollingIntervalSeconds.ToString());
        var save = new Button { Text = Strings.WizardSaveButton, AutoSize = true };
        var cancel = new Button { Text = Strings.WizardCancelButton, AutoSize = true, DialogResult = DialogResult.Cancel };
        save.Click += (_, _) =>
        {
            if (TrySave() is { } error) MessageBox.Show(error.Message, error.Title);
            else DialogResult = DialogResult.OK;
        };
        var buttons = new FlowLayoutPanel { AutoSize = true };
        buttons.Controls.AddRange(new Control[] { save, cancel });
        Controls.Add(Stack(Caption(Strings.WizardIntro), Caption(Strings.WizardWebApiLabel), _webApiUrl,
            Caption(Strings.WizardTenantLabel), _tenant, Caption(Strings.WizardPollingLabel), _polling, buttons));
        AcceptButton = save;
        CancelButton = cancel;
    }

    internal static Label Caption(string text) => new() { Text = text, AutoSize = true, MaximumSize = new Size(400, 0) };

    internal static FlowLayoutPanel Stack(params Control[] controls)
    {
        var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, Dock = DockStyle.Fill };
        panel.Controls.AddRange(controls);
        return panel;
    }

    // Valida e salva; se non valido, titolo e messaggio dell'errore.
    internal (string Title, string Message)? TrySave()
    {
        var (url, tenant) = (_webApiUrl.Text.Trim(), _tenant.Text.Trim());
        if (url.Length == 0 || tenant.Length == 0) return (Strings.WizardIncompleteTitle, Strings.WizardIncompleteMessage);
        if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            return (Strings.WizardInvalidUrlTitle, Strings.WizardInvalidUrlMessage);
        if (!int.TryParse(_polling.Text.Trim(), out var seconds) || seconds < 10)
            return (Strings.WizardPollingInvalidTitle, Strings.WizardPollingInvalidMessage);
        (_settings.WebApiUrl, _settings.Tenant, _settings.PollingIntervalSeconds) = (url, tenant, seconds);
        ConfigStore.Save(_settings);
        return null;
    }
}
