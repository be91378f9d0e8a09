using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// One promoted game of the studio, read from the cross-promotion list's JSON entry.
    /// </summary>
    public abstract class CrossPromoItem
    {
        private const string NameKey = "name";
        private const string PackageNameKey = "packageName";
        private const string StoreUrlKey = "storeUrl";
        private const string PackageCheckerClassName = "net.obnevex.apps.PackageChecker";

        protected CrossPromoItem(Dictionary<string, object> jsonDict)
        {
            Name = GetValue<string>(jsonDict, NameKey);
            PackageName = GetValue<string>(jsonDict, PackageNameKey);
            StoreUrl = GetValue<string>(jsonDict, StoreUrlKey);
        }

        public string Name { get; private set; }

        public string PackageName { get; private set; }

        public string StoreUrl { get; private set; }

        /// <summary>
        /// Asks the device whether the game is installed, each time it is read; false when the
        /// device cannot tell.
        /// </summary>
        public bool IsInstalled
        {
            get
            {
                try
                {
                    using (var jc = new AndroidJavaClass(PackageCheckerClassName))
                    {
                        return jc.CallStatic<bool>("isInstalled", PackageName);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarningFormat("[CrossPromoItem] Cannot tell whether '{0}' is installed: {1}", PackageName, e.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// The entry's value under the key, or the type's default when it is missing.
        /// </summary>
        protected static T GetValue<T>(Dictionary<string, object> jsonDict, string key)
        {
            object value;
            return jsonDict.TryGetValue(key, out value) ? (T)value : default(T);
        }
    }
}
