using Serilog;
using Velopack;

namespace Privitix.VendorPortal.WebChat.TrayNotifier.Services;

public static class VelopackUpdater
{
    /// <summary>
    /// Controllo in background: scarica l'aggiornamento, Velopack lo applica al prossimo avvio.
    /// Non lancia mai eccezioni.
    /// </summary>
    public static async Task CheckAndDownloadAsync(string? updateUrl)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(updateUrl))
            {
                Log.Information("UpdateUrl assente: nessun controllo aggiornamenti.");
                return;
            }
            var manager = new UpdateManager(updateUrl!);
            if (!manager.IsInstalled)
            {
                Log.Information("Non installato da Velopack: nessun controllo aggiornamenti.");
                return;
            }
            var update = await manager.CheckForUpdatesAsync();
            if (update == null)
            {
                Log.Information("Nessun aggiornamento disponibile.");
                return;
            }
            await manager.DownloadUpdatesAsync(update);
            Log.Information("Aggiornamento v{Ver} scaricato: applicato al prossimo avvio.",
                update.TargetFullRelease.Version);
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "Controllo aggiornamenti fallito");
        }
    }
}
