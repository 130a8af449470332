using Microsoft.Extensions.Configuration;
using Serilog;
using Privitix.VendorPortal.WebChat.TrayNotifier.Services;
using Privitix.VendorPortal.WebChat.TrayNotifier.UI;
using Velopack;

namespace Privitix.VendorPortal.WebChat.TrayNotifier;

internal static class Program
{
    private const string AumId = "Privitix.VendorPortal.WebChat.TrayNotifier";

    /// <summary>
    /// PreserveSig = false turns a failing HRESULT into an exception, which the caller's empty
    /// catch swallows.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("shell32.dll",
        CharSet = System.Runtime.InteropServices.CharSet.Unicode,
        PreserveSig = false)]
    private static extern void SetCurrentProcessExplicitAppUserModelID(
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string AppID);

    /// <summary>
    /// DisplayName che Windows toast mostra sopra il testo.
    /// </summary>
    private const string AumidDisplayName = "VendorPortal Chat";

    [STAThread]
    private static int Main(string[] args)
    {
        // MUST run prima di ogni altra logica perche' gestisce gli event lifecycle
        // di Velopack (install, update, uninstall, restart).
        //
        // Va PRIMA del mutex single-instance.
        VelopackApp.Build().Run();

        // Registra AppUserModelID globale PRIMA di qualsiasi toast.
        try { SetCurrentProcessExplicitAppUserModelID(AumId); }
        catch { /* API assente: fallback silenzioso. */ }

        // Registra DisplayName per l'AUMID in HKCU, cosi' il toast mostra il nome
        // corretto sopra il testo.
        try { RegisterAumidDisplayName(); }
        catch { /* silent fallback */ }

        // Log level Information.
        // Rollover: 1 file/giorno + retain 14 file + hard cap 1GB per file.
        // Log sotto LocalAppData/VendorPortal.TrayNotifier/logs/.
        var logDir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "VendorPortal.TrayNotifier", "logs");
        Directory.CreateDirectory(logDir);
        // With rollOnFileSizeLimit false, a day's file that reaches 1 GB stops receiving events
        // until the next day's file starts. Keeping 14 daily files covers about two weeks.
        Log.Logger = new LoggerConfiguration()
            .MinimumLevel.Information()
            .WriteTo.File(path: Path.Combine(logDir, "notifier-.log"),
                          rollingInterval: RollingInterval.Day,
                          retainedFileCountLimit: 14,
                          fileSizeLimitBytes: 1024L * 1024 * 1024,
                          rollOnFileSizeLimit: false,
                          shared: false,
                          outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{Level:u3}] {Message:lj} {Exception}{NewLine}")
            .CreateLogger();

        try
        {
            Log.Information("Avvio VendorPortal.WebChat.TrayNotifier v{Ver}",
                typeof(Program).Assembly.GetName().Version);

            // The Global\ prefix makes the mutex machine-wide, so a copy started in any user
            // session exits here. The using keeps it held until Main returns.
            using var mutex = new Mutex(true, @"Global\VendorPortal.WebChat.TrayNotifier", out var createdNew);
            if (!createdNew)
            {
                Log.Warning("Istanza gia' attiva. Esco.");
                return 0;
            }

            // Must run before any form is created, including the setup wizard.
            ApplicationConfiguration.Initialize();

            var settings = LoadSettings();

            if (!settings.IsConfigured())
            {
                using var wizard = new SetupWizardForm(settings);
                // Cancelling exits with 0 and the tray never starts.
                if (wizard.ShowDialog() != DialogResult.OK)
                {
                    Log.Information("Setup wizard annullato dall'utente.");
                    return 0;
                }
                // Dopo il primo setup abilita "avvio automatico" di default.
                // Idempotente: se gia' abilitato non fa nulla.
                try
                {
                    if (!AutoStartManager.IsEnabled())
                    {
                        AutoStartManager.Enable();
                        Log.Information("Auto-start con Windows abilitato di default (primo setup).");
                    }
                }
                catch (Exception exAuto)
                {
                    Log.Warning(exAuto, "Abilitazione autostart al primo setup fallita (non bloccante)");
                }
            }

            // Fire-and-forget on the thread pool so the update check never delays the tray; its
            // exceptions never reach the catch below.
            _ = Task.Run(() => VelopackUpdater.CheckAndDownloadAsync(settings.UpdateUrl));

            using var trayCtx = new TrayContext(settings);
            Application.Run(trayCtx);
            return 0;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Errore fatale all'avvio");
            MessageBox.Show(
                Strings.FatalErrorMessage(ex.Message),
                Strings.AppTitle,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Exit code 2 separates a fatal startup error from the normal 0 returns.
            return 2;
        }
        finally
        {
            // Runs on every exit path, including the early returns, so buffered events reach the
            // file.
            Log.CloseAndFlush();
        }
    }

    /// <summary>
    /// Registra <c>HKCU\Software\Classes\AppUserModelId\
    /// Privitix.VendorPortal.WebChat.TrayNotifier</c> con <c>DisplayName</c> +
    /// <c>IconUri</c> (se l'icona e' presente).
    /// </summary>
    private static void RegisterAumidDisplayName()
    {
        const string subKeyPath = @"Software\Classes\AppUserModelId\" + AumId;
        using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(subKeyPath);
        // If CreateSubKey returns null, no value is written.
        if (key == null) return;
        key.SetValue("DisplayName", AumidDisplayName, Microsoft.Win32.RegistryValueKind.String);
        // Icona esplicita: path assoluto a tray.ico installato.
        var iconPath = Path.Combine(AppContext.BaseDirectory, "Resources", "tray.ico");
        // IconUri is written only when the icon is installed next to the executable.
        if (File.Exists(iconPath))
        {
            key.SetValue("IconUri", iconPath, Microsoft.Win32.RegistryValueKind.String);
        }
    }

    /// <summary>
    /// Legge i default da <c>appsettings.json</c> e li passa a <see cref="ConfigStore"/>.
    /// </summary>
    private static AppSettings LoadSettings()
    {
        // Because optional is true, a missing file leaves the AppSettings defaults. Bind
        // overwrites only keys present in the JSON.
        var config = new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json", optional: true, reloadOnChange: false)
            .Build();
        var settings = new AppSettings();
        config.Bind(settings);
        return ConfigStore.Load(settings);
    }
}
