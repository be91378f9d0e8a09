using System;
using System.Collections.Generic;

namespace PELNEZA
{
    /// <summary>
    /// Downloads the list of promoted games, keeps its items (without the installed games unless
    /// told to show them) and then downloads each item's picture.
    /// </summary>
    public abstract class CrossPromoItemProvider<T> where T : CrossPromoItem
    {
        protected List<T> _items = new List<T>();
        private readonly bool _showInstalledGames;

        public delegate void TextureDownloadedEventHandler(CrossPromoItemProvider<T> provider);

        /// <summary>Raised after each picture download, whether it arrived or not.</summary>
        public event TextureDownloadedEventHandler TextureDownloadedEvent;

        protected void FireTextureDownloadedEvent()
        {
            if (TextureDownloadedEvent != null)
                TextureDownloadedEvent(this);
        }

        protected CrossPromoItemProvider(bool showInstalledGames)
        {
            _showInstalledGames = showInstalledGames;
        }

        public bool ItemListDownloaded { get; private set; }

        public bool IsDownloadingItemTextures { get; protected set; }

        public bool AllTexturesDownloaded { get; protected set; }

        public int ItemCount
        {
            get { return _items.Count; }
        }

        public T GetPromoItem(int index)
        {
            return _items[index];
        }

        /// <summary>Starts the download of the item list.</summary>
        public abstract void FillItemList();

        /// <summary>
        /// Takes the downloaded list; a failed download leaves the items as they were.
        /// </summary>
        protected virtual void FillItemList(WWWResult result, Func<object, T> factoryMethod)
        {
            if (!result.Success)
                return;

            List<T> items = new List<T>();
            List<object> entries = (List<object>)result.Data;
            for (int i = 0; i < entries.Count; i++)
            {
                T item = factoryMethod(entries[i]);
                if (_showInstalledGames || !item.IsInstalled)
                    items.Add(item);
            }

            _items = items;
            AllTexturesDownloaded = false;
            ItemListDownloaded = true;
        }

        /// <summary>
        /// Downloads the items' pictures unless a download is running.
        /// </summary>
        protected void StartDownloadingItems()
        {
            if (IsDownloadingItemTextures)
                return;

            IsDownloadingItemTextures = true;
            DownloadItems();
        }

        protected abstract void DownloadItems();
    }
}
