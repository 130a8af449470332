/*
 * Outcomes that a single device-activation poll can report.
 */
namespace Privitix.VendorPortal.WebChat.TrayNotifier.Services;

public enum ActivationPollResult
{
    Pending,
    Activated,
    Revoked,
    SecretMismatch,
    NotFound,
    Error
}
