/*
 * Possible results of an interactively triggered update check.
 */
namespace Privitix.VendorPortal.WebChat.TrayNotifier.Services;

public enum InteractiveUpdateOutcome
{
    Restarted,
    AlreadyLatest,
    NotInstalled,
    Error
}
