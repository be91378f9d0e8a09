/*
 * Static facade that forwards every consent call and property to a single requester created in the
 * static constructor, so callers need no instance and share one implementation.
 */
using UnityEngine;

namespace PELNEZA
{
    public static class ConsentRequester
    {
        public const string ConsentDialogResultCancelled = "cancelled";

        private static IConsentRequester _consentRequester;

        /// <summary>
        /// Runs once, before the first member is used, and always installs the Android
        /// implementation with no platform check here.
        /// </summary>
        static ConsentRequester()
        {
            _consentRequester = new AndroidConsentRequester();
        }

        public static void ShowConsentDialog(string title, string message, string tosButtonLabel, string acceptButtonLabel, string callbackGameObjectName, string callbackMethodName)
        {
            _consentRequester.ShowConsentDialog(title, message, tosButtonLabel, acceptButtonLabel, callbackGameObjectName, callbackMethodName);
        }

        public static void ResetConsent()
        {
            _consentRequester.ResetConsent();
        }

        public static bool IsLocatedInEU
        {
            get
            {
                return _consentRequester.IsLocatedInEU;
            }
        }

        public static bool HasRequestedConsent
        {
            get
            {
                return _consentRequester.HasRequestedConsent;
            }
        }

        public static bool HasConsent
        {
            get
            {
                return _consentRequester.HasConsent;
            }
        }

        public static long ConsentRequestTimeStamp
        {
            get
            {
                return _consentRequester.ConsentRequestTimeStamp;
            }
        }

        public static bool IsShowingConsentDialog
        {
            get
            {
                return _consentRequester.IsShowingConsentDialog;
            }
        }

        /// <summary>
        /// This only checks that an implementation object was assigned; it does not query the
        /// device, and the static constructor always assigns one.
        /// </summary>
        public static bool IsAvailableOnPlatform
        {
            get
            {
                return _consentRequester != null;
            }
        }
    }
}
