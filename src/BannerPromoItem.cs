/*
 * Wraps a cross-promo entry that adds a banner URL, read from the "bannerUrl" key, and a banner
 * texture slot filled in later.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    public class BannerPromoItem : CrossPromoItem
    {
        private const string BannerUrlKey = "bannerUrl";

        public BannerPromoItem(Dictionary<string, object> jsonDict) : base(jsonDict)
        {
            BannerUrl = GetValue<string>(jsonDict, BannerUrlKey);
        }

        public string BannerUrl { get; private set; }

        public Texture2D BannerImage { get; set; }
    }
}
