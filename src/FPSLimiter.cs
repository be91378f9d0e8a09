using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Keeps the frame rate low to save battery, except while anything has asked for unlimited
    /// frames. Each requester pushes once and pops once; the rate is unlimited while at least one
    /// request is held.
    /// </summary>
    public class FPSLimiter
    {
        private const int LimitedFrameRate = 30;
        private const int UnlimitedFrameRate = 60;

        private readonly List<object> _unlimitedFPSRequests = new List<object>();

        public FPSLimiter()
        {
            Apply();
        }

        private bool IsUnlimited
        {
            get { return _unlimitedFPSRequests.Count > 0; }
        }

        /// <summary>
        /// A requester already holding a request is not added twice.
        /// </summary>
        public void PushUnlimitedFPSRequest(object requester)
        {
            if (!_unlimitedFPSRequests.Contains(requester))
            {
                _unlimitedFPSRequests.Add(requester);
                Apply();
            }
        }

        /// <summary>
        /// Popping a requester that holds no request changes nothing.
        /// </summary>
        public void PopUnlimitedFPSRequest(object requester)
        {
            if (_unlimitedFPSRequests.Remove(requester))
            {
                Apply();
            }
        }

        private void Apply()
        {
            Application.targetFrameRate = IsUnlimited ? UnlimitedFrameRate : LimitedFrameRate;
        }
    }
}
