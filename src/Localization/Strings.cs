/*
 * Supplies the tray notifier's user-facing texts as static read-only members, each choosing
 * between an Italian and an English literal through the private helper T. The language choice is
 * made once, when the class is first initialized, so all members agree for the life of the
 * process. Members that take parameters format them into both variants before T returns one of
 * them. The tooltip members share BuildTooltip, which prefixes the product name and an optional
 * tenant. A few members are not localized at all and return the same text in both languages.
 */
using System.Globalization;

namespace Privitix.VendorPortal.WebChat.TrayNotifier.Localization;

/// <summary>
/// Stringhe visibili all'utente. Lingua: Italian default; se la UI culture di sistema non e' "it" si
/// applica l'inglese.
/// </summary>
public static class Strings
{
    /// <summary>
    /// Read only once, during static initialization, from the UI culture in effect at that moment,
    /// so later changes to CultureInfo.CurrentUICulture do not switch the language. Only the
    /// two-letter code is compared: it-IT and it-CH both give Italian, while de-DE or the invariant
    /// culture (code iv) give English.
    /// </summary>
    private static readonly bool UseEnglish = !string.Equals(
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, "it", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Both arguments are already built when this runs, so interpolated variants format their
    /// parameters twice and the unused string is discarded. Only the cached flag decides which one
    /// is returned.
    /// </summary>
    private static string T(string it, string en) => UseEnglish ? en : it;

    /// <summary>
    /// Not passed through T, so the text is identical in both languages. Several title members
    /// below return this same value.
    /// </summary>
    public static string AppTitle => "VendorPortal Tray Notifier";

    /// <summary>
    /// Each read runs T again because the property is expression-bodied, but the result never
    /// changes because the flag is fixed.
    /// </summary>
    public static string WizardTitle => T(
        "VendorPortal Tray Notifier - Configurazione",
        "VendorPortal Tray Notifier - Setup");
    public static string WizardIntro => T(
        "Indica l'indirizzo del WebApi del portale e il nome del tenant fornito dall'amministratore.",
        "Enter the WebApi URL of the portal and the tenant name provided by your administrator.");
    public static string WizardWebApiLabel => T(
        "Indirizzo WebApi (es. https://api.company.example):",
        "WebApi URL (e.g. https://api.company.example):");
    /// <summary>
    /// Both variants are the same literal, so this returns "Tenant:" whatever the culture.
    /// </summary>
    public static string WizardTenantLabel => T("Tenant:", "Tenant:");
    /// <summary>
    /// The 10-second minimum appears only in the wording here; nothing in this class checks a
    /// value.
    /// </summary>
    public static string WizardPollingLabel => T(
        "Intervallo polling messaggi (secondi, minimo 10):",
        "Message polling interval (seconds, minimum 10):");
    public static string WizardPollingInvalidTitle => T("Intervallo non valido", "Invalid interval");
    public static string WizardPollingInvalidMessage => T(
        "L'intervallo di polling deve essere un numero intero positivo (minimo 10 secondi).",
        "The polling interval must be a positive integer (minimum 10 seconds).");
    public static string WizardSaveButton => T("Salva e continua", "Save and continue");
    public static string WizardCancelButton => T("Annulla", "Cancel");
    public static string WizardIncompleteTitle => T("Configurazione incompleta", "Incomplete configuration");
    public static string WizardIncompleteMessage => T("URL e tenant sono obbligatori.", "URL and tenant are required.");
    public static string WizardInvalidUrlTitle => T("URL non valido", "Invalid URL");
    public static string WizardInvalidUrlMessage => T(
        "URL non valido. Esempio: https://api.company.example",
        "Invalid URL. Example: https://api.company.example");

    public static string PairingTitle => T(
        "VendorPortal Tray Notifier - Attivazione",
        "VendorPortal Tray Notifier - Activation");
    /// <summary>
    /// The tenant is inserted verbatim between single quotes. A null tenant yields empty quotes,
    /// because interpolation renders null as an empty string.
    /// </summary>
    public static string PairingIntro(string tenant) => T(
        $"Per completare l'attivazione, comunica il codice qui sotto all'amministratore del tenant '{tenant}'. L'amministratore lo abbinera' al dispositivo dal pannello di gestione.",
        $"To complete activation, share the code below with the administrator of tenant '{tenant}'. The administrator will pair it with this device from the management panel.");
    public static string PairingCopyButton => T("Copia codice", "Copy code");
    public static string PairingHint => T(
        "Puoi minimizzare questa finestra: ricomparira' quando l'attivazione e' completata.",
        "You can minimize this window: it will reappear when activation is complete.");
    public static string PairingWaiting => T("In attesa di attivazione...", "Waiting for activation...");
    public static string PairingActivated => T("Attivato. Avvio polling messaggi...", "Activated. Starting message polling...");
    public static string PairingRevoked => T("Dispositivo revocato.", "Device revoked.");
    public static string PairingSecretMismatch => T(
        "Secret mismatch: re-registrazione richiesta.",
        "Secret mismatch: re-registration required.");
    public static string PairingNotFound => T(
        "Codice non trovato sul server. Re-registrazione...",
        "Code not found on server. Re-registering...");
    public static string PairingWaitingAdmin => T(
        "In attesa di attivazione amministratore...",
        "Waiting for administrator activation...");
    /// <summary>
    /// err is appended as given after the prefix. For example, "timeout" yields "Connection error:
    /// timeout" in English.
    /// </summary>
    public static string PairingConnectionError(string err) => T(
        $"Errore connessione: {err}",
        $"Connection error: {err}");

    public static string MenuOpenChat => T("Apri WebChat", "Open WebChat");
    public static string MenuCheckForUpdates => T("Aggiorna applicazione", "Check for updates");

    public static string UpdateWindowTitle => T("Aggiornamento applicazione", "Application update");
    public static string UpdateChecking => T("Verifica aggiornamenti in corso...", "Checking for updates...");
    /// <summary>
    /// A literal v is placed before the caller's string, so "1.2.0" shows as v1.2.0. A value that
    /// already starts with v would show the letter twice.
    /// </summary>
    public static string UpdateDownloading(string version) => T(
        $"Aggiornamento trovato (v{version}). Download in corso...",
        $"Update found (v{version}). Downloading...");
    public static string UpdateApplyingRestart => T(
        "Aggiornamento scaricato. L'applicazione si riavviera' automaticamente...",
        "Update downloaded. The application will restart automatically...");
    public static string UpdateNoneAvailable(string current) => T(
        $"Sei gia' all'ultima versione (v{current}).",
        $"You are already on the latest version (v{current}).");
    public static string UpdateNotInstalled => T(
        "L'applicazione non e' stata installata via Velopack: aggiornamenti non disponibili. Reinstalla dal sito di download per abilitare l'auto-update.",
        "The application was not installed via Velopack: updates are not available. Reinstall from the download site to enable auto-update.");
    public static string UpdateError(string err) => T(
        $"Errore durante l'aggiornamento: {err}",
        $"Update error: {err}");
    public static string UpdateCloseButton => T("Chiudi", "Close");
    public static string MenuStartWithWindows => T("Avvia all'accesso a Windows", "Start with Windows");
    public static string MenuConfigure => T("Configurazione...", "Configure...");
    public static string MenuOpenDataFolder => T("Apri cartella dati", "Open data folder");
    public static string MenuExit => T("Esci", "Exit");
    public static string MenuVersion(string version) => T($"Versione {version}", $"Version {version}");

    public static string ToastUnreadTitle => T("Nuovi messaggi WebChat", "New WebChat messages");
    public static string ToastTokenInvalidTitle => T("Attivazione dispositivo richiesta", "Device activation required");

    /// <summary>
    /// The singular wording is a separate member, and this class does not choose between them.
    /// ToastUnreadMany(1) would still read as a plural.
    /// </summary>
    public static string ToastUnreadOne => T("Hai 1 nuovo messaggio non letto.", "You have 1 new unread message.");
    public static string ToastUnreadMany(int count) => T(
        $"Hai {count} nuovi messaggi non letti.",
        $"You have {count} new unread messages.");

    public static string ChatUrlNotReady => T(
        "URL chat non ancora disponibile. Aspetta il prossimo polling oppure riavvia l'app.",
        "Chat URL not yet available. Wait for the next polling cycle or restart the app.");

    /// <summary>
    /// The four tooltip members differ only in their localized suffix. Each suffix starts with " -
    /// ", so it joins cleanly after the part built by BuildTooltip.
    /// </summary>
    public static string TooltipNoState(string tenant) => BuildTooltip(tenant,
        T(" - in attesa...", " - waiting..."));
    /// <summary>
    /// With tenant "demo" and count 3 in Italian, this yields "VendorPortal WebChat - demo - 3 non
    /// letti".
    /// </summary>
    public static string TooltipUnread(string tenant, int count) => BuildTooltip(tenant,
        T($" - {count} non letti", $" - {count} unread"));
    public static string TooltipNetworkError(string tenant) => BuildTooltip(tenant,
        T(" - errore rete", " - network error"));
    public static string TooltipTokenInvalid(string tenant) => BuildTooltip(tenant,
        T(" - da attivare", " - activation required"));

    public static string MenuStatusLabel => T("Stato", "Status");
    public static string MenuStatusWaiting => T("in attesa...", "waiting...");
    public static string MenuStatusConnected => T("Connesso", "Connected");
    public static string MenuStatusNetworkError => T("Errore di rete", "Network error");
    public static string MenuStatusTokenInvalid => T("Da attivare", "Activation required");
    /// <summary>
    /// Not localized: the two parts are joined with a colon and a space. For example, ("Status",
    /// "Connected") gives "Status: Connected".
    /// </summary>
    public static string MenuStatusFormat(string label, string state) => $"{label}: {state}";

    public static string MenuReactivate => T("Riattiva dispositivo", "Reactivate device");
    /// <summary>
    /// Same text as AppTitle in both languages, as are ReactivationStartedTitle,
    /// ActivationFailedTitle and ConfigSavedTitle.
    /// </summary>
    public static string ReactivateConfirmTitle => AppTitle;
    public static string ReactivateConfirmMessage => T(
        "Il token corrente verra' rigenerato. Sara' necessario chiedere all'amministratore di abbinare il nuovo codice al dispositivo. Procedere?",
        "The current token will be regenerated. You will need to ask the administrator to pair the new code with this device. Continue?");
    /// <summary>
    /// Refers to the menu entry by its quoted text. That text matches MenuReactivate only as long
    /// as both strings are edited together.
    /// </summary>
    public static string TokenInvalidBalloon => T(
        "Il portale non riconosce piu' il token di questo dispositivo. Apri il menu del tray e clicca 'Riattiva dispositivo' per generare un nuovo codice di attivazione.",
        "The portal no longer recognizes this device token. Open the tray menu and click 'Reactivate device' to generate a new activation code.");
    public static string ReactivationStartedTitle => AppTitle;
    public static string ReactivationFailedMessage(string err) => T(
        $"Re-attivazione fallita: {err}",
        $"Reactivation failed: {err}");

    /// <summary>
    /// Concatenates the literal "VendorPortal WebChat" (not AppTitle), an optional " - tenant"
    /// segment and the caller's suffix, with nothing placed in between.
    /// </summary>
    private static string BuildTooltip(string tenant, string suffix)
    {
        // A null, empty or whitespace-only tenant drops the segment entirely, leaving no dangling
        // separator. For example, TooltipNetworkError("") in English gives "VendorPortal WebChat -
        // network error".
        var tenantPart = string.IsNullOrWhiteSpace(tenant) ? string.Empty : $" - {tenant}";
        return $"VendorPortal WebChat{tenantPart}{suffix}";
    }

    public static string ActivationFailedTitle => AppTitle;

    public static string ActivationFailedMessage => T(
        "Attivazione non completata. L'applicazione si chiude.",
        "Activation not completed. The application will close.");

    public static string InitErrorMessage(string err) => T(
        $"Errore inizializzazione: {err}",
        $"Initialization error: {err}");
    public static string FatalErrorMessage(string err) => T(
        $"Errore fatale: {err}",
        $"Fatal error: {err}");
    /// <summary>
    /// The two newlines leave a blank line between the error text and the hint about checking the
    /// settings.
    /// </summary>
    public static string RegistrationFailedMessage(string err) => T(
        $"Registrazione fallita: {err}\n\nVerifica URL portale e nome tenant nelle impostazioni.",
        $"Registration failed: {err}\n\nCheck the portal URL and tenant name in settings.");

    public static string ConfigSavedTitle => AppTitle;
    public static string ConfigSavedMessage => T(
        "Configurazione salvata. L'applicazione verra' riavviata automaticamente per applicare le modifiche.",
        "Configuration saved. The application will restart automatically to apply changes.");
}
