using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Configuration;
using Serilog;

namespace Privitix.VendorPortal.WebChat.TrayNotifier.Services;

/// <summary>
/// Impostazioni dell'utente in LocalAppData/VendorPortal.TrayNotifier/settings.json.
/// </summary>
public static class ConfigStore
{
    private static readonly JsonSerializerOptions Options = new()
    {
        WriteIndented = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    public static string DataFolder => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "VendorPortal.TrayNotifier");

    private static string FilePath => Path.Combine(DataFolder, "settings.json");

    /// <summary>
    /// I default sovrascritti da quanto salvato dall'utente.
    /// </summary>
    public static AppSettings Load(AppSettings defaults)
    {
        new ConfigurationBuilder()
            .AddJsonFile(FilePath, optional: true, reloadOnChange: false)
            .Build()
            .Bind(defaults);
        return defaults;
    }

    public static void Save(AppSettings settings)
    {
        Directory.CreateDirectory(DataFolder);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(settings, Options));
        Log.Information("Impostazioni salvate in {Path}", FilePath);
    }
}
