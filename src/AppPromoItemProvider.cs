/*
 * Fetches the cross-promotion list and has the base class fill its items with AppPromoItems made
 * from each entry. Once the base class reports the list downloaded, it starts fetching the icon of
 * every item that lacks one. Each finished fetch, successful or not, takes its item off a pending
 * list shared by that round's callbacks. When that list empties, IsDownloadingItemTextures goes
 * false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The promoted games for the More Games list, with their icons. Their list is the
    /// cross-promotion list that the banners come from.
    /// </summary>
    public class AppPromoItemProvider : CrossPromoItemProvider<AppPromoItem>
    {
        public AppPromoItemProvider(bool showInstalledGames) : base(showInstalledGames) { }

        public override void FillItemList()
        {
            WebClient.DownloadBannerPromoItems((result) => {
                FillItemList(result, (o) => new AppPromoItem((Dictionary<string, object>)o));
                if (ItemListDownloaded)
                    StartDownloadingItems();
            }, 1);
        }

        protected override void DownloadItems()
        {
            var itemsBeingDownloaded = new List<AppPromoItem>();
            for (var i = 0; i < _items.Count; i++)
            {
                if (_items[i].AppIcon == null)
                    itemsBeingDownloaded.Add(_items[i]);
            }

            // Every icon is already set, so no callback will run to clear the flag; it is cleared
            // here.
            if (itemsBeingDownloaded.Count == 0)
            {
                IsDownloadingItemTextures = false;
                return;
            }

            // Loops over a copy because each callback removes its item from the shared list.
            foreach (var item in itemsBeingDownloaded.ToArray())
            {
                DownloadIcon(item, itemsBeingDownloaded);
            }
        }

        private void DownloadIcon(AppPromoItem item, List<AppPromoItem> itemsBeingDownloaded)
        {
            WebClient.DownloadTexture2D((successful, texture) =>
            {
                if (successful)
                {
                    item.AppIcon = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    if (_items.Find(x => x.AppIcon == null) == null)
                        AllTexturesDownloaded = true;
                }

                // Failed items leave the list too, so the flag clears even while some icons stay
                // null, and those keep AllTexturesDownloaded false.
                itemsBeingDownloaded.Remove(item);
                if (itemsBeingDownloaded.Count == 0)
                    IsDownloadingItemTextures = false;

                FireTextureDownloadedEvent();
            }, item.IconUrl, 5);
        }
    }
}
