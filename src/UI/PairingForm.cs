namespace Privitix.VendorPortal.WebChat.TrayNotifier.UI;

// Mostra il codice di abbinamento e interroga il portale finche' il dispositivo e' attivato.
public class PairingForm : Form
{
    private readonly AppSettings _settings;
    private readonly PortalClient _client;
    private readonly TextBox _code = new() { ReadOnly = true, Width = 400, Font = new Font(FontFamily.GenericMonospace, 24) };
    private readonly Label _status = SetupWizardForm.Caption(Strings.PairingWaiting);

    public PairingForm(AppSettings settings)
    {
        _settings = settings;
        _client = new PortalClient(settings);
        _code.Text = settings.DeviceCode;
        Text = Strings.PairingTitle;
        ClientSize = new Size(420, 200);
        StartPosition = FormStartPosition.CenterScreen;
        var copy = new Button { Text = Strings.PairingCopyButton, AutoSize = true };
        copy.Click += (_, _) => Clipboard.SetText(_code.Text);
        var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, Dock = DockStyle.Fill };
        layout.Controls.AddRange(new Control[]
        {
            SetupWizardForm.Caption(Strings.PairingIntro(settings.Tenant ?? "")), _code, copy,
            SetupWizardForm.Caption(Strings.PairingHint), _status
        });
        Controls.Add(layout);
        Shown += async (_, _) =>
        {
            while (Visible && await PollAsync()) await Task.Delay(3000);
        };
    }

    // Registra il dispositivo, salva codice e secret e mostra il codice; lancia se fallisce.
    public async Task RegisterAsync()
    {
        (_settings.DeviceCode, _settings.DeviceSecret) = await _client.RegisterAsync();
        ConfigStore.Save(_settings);
        _code.Text = _settings.DeviceCode;
    }

    // Un giro di polling; false quando l'abbinamento e' finito.
    private async Task<bool> PollAsync()
    {
        var (result, detail) = await _client.PollActivationAsync();
        _status.Text = result switch
        {
            ActivationPollResult.Pending => Strings.PairingWaitingAdmin,
            ActivationPollResult.Activated => Strings.PairingActivated,
            ActivationPollResult.Revoked => Strings.PairingRevoked,
            ActivationPollResult.NotFound => Strings.PairingNotFound,
            ActivationPollResult.SecretMismatch => Strings.PairingSecretMismatch,
            _ => Strings.PairingConnectionError(detail ?? "")
        };
        switch (result)
        {
            case ActivationPollResult.Revoked:
                return false;
            case ActivationPollResult.Activated:
                _settings.DeviceToken = detail;
                ConfigStore.Save(_settings);
                if (WindowState == FormWindowState.Minimized) WindowState = FormWindowState.Normal;
                Activate();
                await Task.Delay(1500);
                DialogResult = DialogResult.OK;
                return false;
            case ActivationPollResult.NotFound or ActivationPollResult.SecretMismatch:
                try { await RegisterAsync(); }
                catch (Exception ex) { _status.Text = Strings.PairingConnectionError(ex.Message); }
                break;
        }
        return true;
    }
}
