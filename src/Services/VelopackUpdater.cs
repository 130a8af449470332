using Velopack;

namespace Privitix.VendorPortal.WebChat.TrayNotifier.Services;

public static class VelopackUpdater
{
    // All'avvio, in background: scarica soltanto; Velopack applica l'aggiornamento al prossimo avvio.
    public static Task CheckAndDownloadAsync(string? updateUrl) =>
        RunInteractiveAsync(updateUrl, text => Log.Information("Aggiornamenti: {Text}", text), applyAndRestart: false);

    // Riporta i testi di avanzamento e dà l'esito; non lancia mai.
    public static async Task<InteractiveUpdateOutcome> RunInteractiveAsync(string? updateUrl, Action<string> report, bool applyAndRestart = true)
    {
        try
        {
            var manager = new UpdateManager(updateUrl!);
            if (!manager.IsInstalled)
            {
                report(Strings.UpdateNotInstalled);
                return InteractiveUpdateOutcome.NotInstalled;
            }
            var update = await manager.CheckForUpdatesAsync();
            if (update == null)
            {
                report(Strings.UpdateNoneAvailable(manager.CurrentVersion!.ToString()));
                return InteractiveUpdateOutcome.AlreadyLatest;
            }
            report(Strings.UpdateDownloading(update.TargetFullRelease.Version.ToString()));
            await manager.DownloadUpdatesAsync(update);
            if (applyAndRestart)
            {
                report(Strings.UpdateApplyingRestart);
                manager.ApplyUpdatesAndRestart(update);
            }
            return InteractiveUpdateOutcome.Restarted;
        }
        catch (Exception ex)
        {
            report(Strings.UpdateError(ex.Message));
            return InteractiveUpdateOutcome.Error;
        }
    }
}
