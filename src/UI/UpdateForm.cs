namespace Privitix.VendorPortal.WebChat.TrayNotifier.UI;

// Aggiornamento interattivo di Velopack: avanzamento ed esito.
public class UpdateForm : Form
{
    private readonly string? _updateUrl;
    internal readonly Label _status = SetupWizardForm.Caption(Strings.UpdateChecking);

    public UpdateForm(string? updateUrl)
    {
        _updateUrl = updateUrl;
        Text = Strings.UpdateWindowTitle;
        ClientSize = new Size(420, 120);
        var close = new Button { Text = Strings.UpdateCloseButton, AutoSize = true };
        close.Click += (_, _) => Close();
        Controls.Add(SetupWizardForm.Stack(_status, close));
        Shown += async (_, _) => await UpdateAsync();
    }

    internal Task<InteractiveUpdateOutcome> UpdateAsync() =>
        VelopackUpdater.RunInteractiveAsync(_updateUrl, text => _status.Text = text);
}
