/*
 * Message polling states: not yet known, working, network failure, or token rejected.
 */
namespace Privitix.VendorPortal.WebChat.TrayNotifier.Services;

public enum PollState
{
    Unknown,
    Ok,
    NetworkError,
    TokenInvalid
}
