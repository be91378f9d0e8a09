using UnityEngine;

namespace PELNEZA
{
  /// <summary>
  /// The HUD's video button: shown while the HUD's video offer is available (a video is there and
  /// the cooldown is over), checked every frame; a tap plays the video, whose reward the offer
  /// pays.
  /// </summary>
  public class VideoButtonView : MonoBehaviour
  {
    [SerializeField] private GameObject _button;

    private HUDVideoAds _hudVideoAds;

    public void Init(HUDVideoAds hudVideoAds)
    {
      _hudVideoAds = hudVideoAds;
      UpdateButton();
    }

    private void Update()
    {
      if (_hudVideoAds != null)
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
  }
}
