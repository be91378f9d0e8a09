using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Building mode: while the popup is open the BuilderView previews the request's building on
    /// the island, where the player moves and flips it. Confirm places it (a new one is bought) and
    /// closes; a place where it does not fit, or a price the balance cannot pay, keeps the popup
    /// open. Cancel, or a close without confirming, drops the preview.
    /// </summary>
    public class BuildConfirmPopup : Popup
    {
        [SerializeField] BuilderView _builderView = null;

        public delegate void BuildConfirmedEventHandler(BuildConfirmPopup buildConfirmPopup);

        public event BuildConfirmedEventHandler BuildConfirmedEvent;

        void FireBuildConfirmedEvent()
        {
            if (BuildConfirmedEvent != null)
                BuildConfirmedEvent(this);
        }

        public BuilderView BuilderView
        {
            get { return _builderView; }
        }

        public override bool IsModal
        {
            get { return false; }
        }

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            var req = GetRequest<BuildConfirmPopupRequest>();
            _builderView.StartPreview(req.BuildingProps, req.Building);
        }

        public override void Close()
        {
            _builderView.EndPreview();

            base.Close();
        }

        public void OnConfirmClicked()
        {
            if (!_builderView.Confirm())
                return;

            FireBuildConfirmedEvent();
            OnCloseClicked();
        }

        public void OnFlipClicked()
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
            _builderView.FlipPreview();
        }

        public void OnCancelClicked()
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
            OnCloseClicked();
        }
    }
}
