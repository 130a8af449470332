using Velopack;

namespace Privitix.VendorPortal.WebChat.TrayNotifier.Services;

public static class VelopackUpdater
{
    // In background: scarica l'aggiornamento, Velopack lo applica al prossimo avvio. Non lancia.
    public static async Task CheckAndDownloadAsync(string? updateUrl)
    {
        try
        {
            var manager = string.IsNullOrWhiteSpace(updateUrl) ? null : new UpdateManager(updateUrl!);
            if (manager is not { IsInstalled: true })
            {
                Log.Information("Nessun UpdateUrl o non installato da Velopack: niente aggiornamenti.");
                return;
            }
            var update = await manager.CheckForUpdatesAsync();
            if (update == null) return;
            await manager.DownloadUpdatesAsync(update);
            Log.Information("Aggiornamento v{Ver} scaricato.", update.TargetFullRelease.Version);
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "Controllo aggiornamenti fallito");
        }
    }
}
