using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Configuration;

namespace Privitix.VendorPortal.WebChat.TrayNotifier.Services;

// Impostazioni dell'utente in LocalAppData/VendorPortal.TrayNotifier/settings.json, sopra i default.
public static class ConfigStore
{
    private static readonly JsonSerializerOptions Options = new() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

    public static string DataFolder => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VendorPortal.TrayNotifier");

    private static string FilePath => Path.Combine(DataFolder, "settings.json");

    public static AppSettings Load(AppSettings defaults)
    {
        new ConfigurationBuilder().AddJsonFile(FilePath, optional: true).Build().Bind(defaults);
        return defaults;
    }

    public static void Save(AppSettings settings)
    {
        Directory.CreateDirectory(DataFolder);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(settings, Options));
    }
}
