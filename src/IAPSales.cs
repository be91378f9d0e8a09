namespace PELNEZA
{
    /// <summary>
    /// The time-limited sale of in-app products (the starter deal runs as one), timed in the time
    /// keeper's real time. Views follow SaleChangedEvent.
    /// </summary>
    public class IAPSales : ICanSerialize
    {
        private const string SaleEndRealTimeKey = "SaleEndRealTime";

        private StorageDictionary _storage;
        private TimeKeeper _time;

        // Real time at which the sale ends; 0 for no sale.
        private double _saleEndRealTime;

        public delegate void SaleChangedEventHandler(IAPSales sales);

        public event SaleChangedEventHandler SaleChangedEvent;

        private void FireSaleChangedEvent()
        {
            if (SaleChangedEvent != null)
                SaleChangedEvent(this);
        }

        public IAPSales(TimeKeeper time, GameServer server, PopupManager popupManager)
        {
            ResolveDependencies(time, server, popupManager);
        }

        /// <summary>
        /// Restores the running sale; ResolveDependencies must follow.
        /// </summary>
        public IAPSales(StorageDictionary storage)
        {
            _storage = storage;
            _saleEndRealTime = _storage.Get(SaleEndRealTimeKey, 0d);
        }

        public void ResolveDependencies(TimeKeeper time, GameServer server, PopupManager popupManager)
        {
            _time = time;
        }

        public bool IsSaleActive
        {
            get { return SaleRemainingSeconds > 0d; }
        }

        public double SaleRemainingSeconds
        {
            get { return System.Math.Max(0d, _saleEndRealTime - _time.RealTime); }
        }

        /// <summary>
        /// Starts a sale that lasts the given real-time seconds from now.
        /// </summary>
        public void StartSale(double durationSeconds)
        {
            _saleEndRealTime = _time.RealTime + durationSeconds;
            FireSaleChangedEvent();
        }

        public void EndSale()
        {
            _saleEndRealTime = 0d;
            FireSaleChangedEvent();
        }

        /// <summary>
        /// Follows the server's sync; a sale past its end is closed then.
        /// </summary>
        public void OnServerSync(bool success)
        {
            if (_saleEndRealTime > 0d && !IsSaleActive)
                EndSale();
        }

        public StorageDictionary Serialize()
        {
            if (_storage == null)
                _storage = new StorageDictionary();

            _storage.Set(SaleEndRealTimeKey, _saleEndRealTime);
            return _storage;
        }
    }
}
