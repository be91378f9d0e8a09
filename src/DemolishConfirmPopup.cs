using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Demolition mode: while the popup is open the DemolisherView marks the buildings and roads
    /// the player taps. Confirm demolishes what is marked; Cancel, or a close without confirming,
    /// clears the marks and leaves the island as it was.
    /// </summary>
    public class DemolishConfirmPopup : Popup
    {
        [SerializeField] DemolisherView _demolisherView = null;

        public override bool IsModal
        {
            get { return false; }
        }

        public override void Open(PopupRequest request)
        {
            base.Open(request);
            _demolisherView.StartDemolishing();
        }

        public override void Close()
        {
            _demolisherView.CancelProcess();

            base.Close();
        }

        public void OnConfirmClicked()
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
            _demolisherView.FinishProcess();
            OnCloseClicked();
        }

        public void OnCancelClicked()
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
            OnCloseClicked();
        }
    }
}
