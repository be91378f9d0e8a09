/*
 * A promoted game read from one entry of the cross-promotion list: the base class reads the shared
 * fields, this adds the icon URL, and the sprite comes later.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    public class AppPromoItem : CrossPromoItem
    {
        private const string IconUrlKey = "iconUrl";

        public AppPromoItem(Dictionary<string, object> jsonDict) : base(jsonDict)
        {
            IconUrl = GetValue<string>(jsonDict, IconUrlKey);
        }

        public string IconUrl { get; private set; }

        /// <summary>
        /// Null until the icon's download succeeds.
        /// </summary>
        public Sprite AppIcon { get; set; }
    }
}
