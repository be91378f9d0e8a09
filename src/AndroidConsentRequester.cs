/*
 * Bridges consent queries and actions to a static Java class through Unity's AndroidJavaClass.
 * Each member opens a fresh class handle and disposes it with a using block. Each call is wrapped
 * in try/catch and logs the message and stack trace on failure. Property getters then return a
 * fixed fallback, so the exception never reaches the caller. The dialog call hands the labels plus
 * a GameObject name and method name straight on to the native method.
 */
using System;
using UnityEngine;

namespace PELNEZA
{
    public class AndroidConsentRequester : IConsentRequester
    {
        /// <summary>
        /// Fully qualified Java class name that every member loads; it must match the class that
        /// exists in the Android build.
        /// </summary>
        private const string NativeClassName = "net.obnevex.consentrequester.ConsentRequester";

        /// <summary>
        /// Failures are only logged, so the caller cannot tell whether the reset took effect.
        /// </summary>
        public void ResetConsent()
        {
            try
            {
                using (var jc = new AndroidJavaClass(NativeClassName))
                {
                    jc.CallStatic("resetConsent");
                }
            }
            catch(Exception e)
            {
                Debug.LogErrorFormat("[AndroidConsentRequester] Failed to Reset the Consent. Reason: {0}{1}Stacktrace:{1}{2}", e.Message, Environment.NewLine, e.StackTrace);
            }
        }

        /// <summary>
        /// CallStatic passes arguments by position, so this order must match the Java method's
        /// parameter order exactly.
        /// </summary>
        public void ShowConsentDialog(string title, string message, string tosButtonLabel, string acceptButtonLabel, string callbackGameObjectName, string callbackMethodName)
        {
            try
            {
                using (var jc = new AndroidJavaClass(NativeClassName))
                {
                    // The callback GameObject and method names are forwarded unchanged; nothing
                    // here checks that they exist.
                    jc.CallStatic("showConsentDialog", title, message, tosButtonLabel, acceptButtonLabel, callbackGameObjectName, callbackMethodName);
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("[AndroidConsentRequester] Failed to show the Consent Dialog. Reason: {0}{1}Stacktrace:{1}{2}", e.Message, Environment.NewLine, e.StackTrace);
            }
        }

        public bool IsLocatedInEU
        {
            get
            {
                try
                {
                    using (var jc = new AndroidJavaClass(NativeClassName))
                    {
                        return jc.CallStatic<bool>("isLocatedInEU");
                    }
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("[AndroidConsentRequester] Failed to obtain Is Located In EU value. Reason: {0}{1}Stacktrace:{1}{2}", e.Message, Environment.NewLine, e.StackTrace);
                }
                // Any failure, including running off-device, reports the user as inside the EU, so
                // code branching on this takes the EU path.
                return true; // the safest default value
            }
        }

        public bool HasRequestedConsent
        {
            get
            {
                try
                {
                    using (var jc = new AndroidJavaClass(NativeClassName))
                    {
                        return jc.CallStatic<bool>("hasRequestedConsent");
                    }
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("[AndroidConsentRequester] Failed to obtain Requested Consent value. Reason: {0}{1}Stacktrace:{1}{2}", e.Message, Environment.NewLine, e.StackTrace);
                }
                // On failure consent counts as never requested.
                return false; // the safest default value
            }
        }

        public bool HasConsent
        {
            get
            {
                try
                {
                    using (var jc = new AndroidJavaClass(NativeClassName))
                    {
                        return jc.CallStatic<bool>("hasConsent");
                    }
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("[AndroidConsentRequester] Failed to obtain Consent value. Reason: {0}{1}Stacktrace:{1}{2}", e.Message, Environment.NewLine, e.StackTrace);
                }
                // On failure the user counts as not having consented.
                return false; // the safest default value
            }
        }

        /// <summary>
        /// The native long is returned as-is; this class does not convert it to a date or time.
        /// </summary>
        public long ConsentRequestTimeStamp
        {
            get
            {
                try
                {
                    using (var jc = new AndroidJavaClass(NativeClassName))
                    {
                        return jc.CallStatic<long>("getConsentTimeStamp");
                    }
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("[AndroidConsentRequester] Failed to obtain Consent value. Reason: {0}{1}Stacktrace:{1}{2}", e.Message, Environment.NewLine, e.StackTrace);
                }
                // A failed call yields 0, which callers cannot tell apart from a genuine zero
                // timestamp.
                return 0; // the safest default value
            }
        }

        public bool IsShowingConsentDialog
        {
            get
            {
                try
                {
                    using (var jc = new AndroidJavaClass(NativeClassName))
                    {
                        return jc.CallStatic<bool>("isShowingConsentDialog");
                    }
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("[AndroidConsentRequester] Failed to obtain Consent Dialog Status. Reason: {0}{1}Stacktrace:{1}{2}", e.Message, Environment.NewLine, e.StackTrace);
                }
                // On failure no dialog is reported as showing.
                return false;
            }
        }
    }
}
