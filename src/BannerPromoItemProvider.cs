/*
 * Downloads the banner promo list, builds a BannerPromoItem from each entry, and once the list has
 * arrived, fetches the banner textures that are still missing. DownloadItems starts one texture
 * request per item that has no image yet. Every request started in that call shares one pending
 * list. Each callback removes its item from that list, clears IsDownloadingItemTextures when the
 * list is empty, and fires the texture event after every response.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


namespace PELNEZA {

    public class BannerPromoItemProvider : CrossPromoItemProvider<BannerPromoItem>
    {
        public BannerPromoItemProvider(bool showInstalledGames) : base(showInstalledGames) { }

        public override void FillItemList()
        {
            WebClient.DownloadBannerPromoItems((result) => {
                Func<object, BannerPromoItem> factory = (o) =>
                    { return new BannerPromoItem(o as Dictionary<string, object>); };
                FillItemList(result, factory);
            }, 1);
        }

        protected override void FillItemList(WWWResult result, Func<object, BannerPromoItem> factoryMethod)
        {
            base.FillItemList(result, factoryMethod);

            if (ItemListDownloaded)
            {
                StartDownloadingItems();
            }
        }

        protected override void DownloadItems()
        {
            var itemsBeingDownloaded = new List<BannerPromoItem>();

            for (var i = 0; i < _items.Count; i++)
            {
                var item = _items[i];

                // Items that already hold a texture are skipped, so a repeat call only requests
                // the missing banners.
                if (item.BannerImage == null)
                {
                    itemsBeingDownloaded.Add(item);
                    DownloadBanner(item, itemsBeingDownloaded);
                }
            }
        }

        private void DownloadBanner(BannerPromoItem item, List<BannerPromoItem> itemsBeingDownloaded)
        {
            Action<bool, Texture2D> onSuccess = (successful, texture) =>
            {
                if (successful == true)
                {
                    item.BannerImage = texture;

                    // Check if all banners are downloaded.
                    if (_items.Find(x => x.BannerImage == null) == null)
                    {
                        AllTexturesDownloaded = true;
                    }
                }

                // The item is removed even when its download failed, so a failure still counts as
                // finished; AllTexturesDownloaded stays false until every item has an image.
                itemsBeingDownloaded.Remove(item);
                if (itemsBeingDownloaded.Count == 0)
                {
                    IsDownloadingItemTextures = false;
                }

                FireTextureDownloadedEvent();
            };

            WebClient.DownloadTexture2D(onSuccess, item.BannerUrl, 5);
        }
    }
}
