/*
 * Declares the platform calls ConsentRequester uses: showing a consent dialog with its texts and a
 * callback game object and method name, resetting consent, and reading the consent state.
 */
namespace PELNEZA
{
    /// <summary>
    /// The platform side of ConsentRequester.
    /// </summary>
    public interface IConsentRequester
    {
        void ShowConsentDialog(string title, string message, string tosButtonLabel, string acceptButtonLabel, string callbackGameObjectName, string callbackMethodName);
        void ResetConsent();
        bool IsLocatedInEU { get; }
        bool HasRequestedConsent { get; }
        bool HasConsent { get; }
        long ConsentRequestTimeStamp { get; }
        bool IsShowingConsentDialog { get; }
    }
}
