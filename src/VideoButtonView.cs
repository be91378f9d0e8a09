using UnityEngine;

namespace PELNEZA
{
  /// <summary>
  /// The HUD's video button: shown while the HUD's video offer is available (a video is there and
  /// the cooldown is over); a tap plays the video, whose reward the offer pays.
  /// </summary>
  public class VideoButtonView : MonoBehaviour
  {
    [SerializeField] private GameObject _button;

    private HUDVideoAds _hudVideoAds;

    private void OnDestroy()
    {
      if (_hudVideoAds != null)
      {
        _hudVideoAds.AvailabilityChangedEvent -= OnAvailabilityChanged;
      }
    }

    public void Init(HUDVideoAds hudVideoAds)
    {
      _hudVideoAds = hudVideoAds;
      _hudVideoAds.AvailabilityChangedEvent += OnAvailabilityChanged;
      UpdateButton();
    }

    /// <summary>
    /// The end of the cooldown raises no event, so the offer is checked every frame too.
    /// </summary>
    private void Update()
    {
      if (_hudVideoAds != null && _button.activeSelf != _hudVideoAds.IsAvailable)
      {
        UpdateButton();
      }
    }

    public void OnVideoButtonClicked()
    {
      if (_hudVideoAds != null)
      {
        _hudVideoAds.WatchVideo();
      }
    }

    private void UpdateButton()
    {
      _button.SetActive(_hudVideoAds.IsAvailable);
    }

    private void OnAvailabilityChanged(HUDVideoAds hudVideoAds) => UpdateButton();
  }
}
