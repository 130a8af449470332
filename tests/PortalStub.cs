using System.Diagnostics;

namespace Privitix.VendorPortal.WebChat.TrayNotifier.Tests;

// stubs/portal_stub.py su una porta libera, con il tenant "acme".
public sealed class PortalStub : IDisposable
{
    private static readonly HttpClient Http = new();
    private readonly Process _process = Process.Start(new ProcessStartInfo("python3",
        $"\"{Path.Combine(AppContext.BaseDirectory, "../../../../stubs/portal_stub.py")}\" 0 acme")
    {
        UseShellExecute = false, RedirectStandardOutput = true
    })!;

    public string Url { get; }

    public PortalStub() => Url = $"http://127.0.0.1:{_process.StandardOutput.ReadLine()}";

    public void Admin(string path) => Http.PostAsync($"{Url}/admin/{path}", null).Result.EnsureSuccessStatusCode();

    public void Dispose() => _process.Kill();
}
