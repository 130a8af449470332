namespace Privitix.VendorPortal.WebChat.TrayNotifier;

// Generato solo da .NET 6+: su net48 lo teniamo qui.
internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }
}
