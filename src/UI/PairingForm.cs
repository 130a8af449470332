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
        var copy = new Button { Text = Strings.PairingCopyButton, AutoSize = true };
        copy.Click += (_, _) => Clipboard.SetText(_code.Text);
        Controls.Add(SetupWizardForm.Stack(SetupWizardForm.Caption(Strings.PairingIntro(settings.Tenant ?? "")), _code, copy,
            SetupWizardForm.Caption(Strings.PairingHint), _status));
        Shown += async (_, _) =>
        {
            while (Visible && await PollAsync()) await Task.Delay(3000);
        };
    }

    // Registra, salva e mostra il codice; lancia se fallisce.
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
        switch (result)
        {
            case ActivationPollResult.Activated:
                _status.Text = Strings.PairingActivated;
                _settings.DeviceToken = detail;
                ConfigStore.Save(_settings);
                if (WindowState == FormWindowState.Minimized) WindowState = FormWindowState.Normal;
                Activate();
                await Task.Delay(1500);
                DialogResult = DialogResult.OK;
                return false;
            case ActivationPollResult.Revoked:
                _status.Text = Strings.PairingRevoked;
                return false;
            case ActivationPollResult.NotFound or ActivationPollResult.SecretMismatch:
                _status.Text = result == ActivationPollResult.NotFound ? Strings.PairingNotFound : Strings.PairingSecretMismatch;
                try { await RegisterAsync(); }
                catch (Exception ex) { _status.Text = Strings.PairingConnectionError(ex.Message); }
                return true;
        }
        _status.Text = result == ActivationPollResult.Pending ? Strings.PairingWaitingAdmin : Strings.PairingConnectionError(detail ?? "");
        return true;
    }
}
