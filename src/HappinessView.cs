/*
 * Shows happiness as a share of the population cap through a fill bar, a rounded percentage label
 * and one of three mood sprites. Init subscribes to happiness and cap changes and draws once. Each
 * event recomputes from the Population, and OnDestroy unsubscribes.
 */
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
  public class HappinessView : MonoBehaviour
  {
    [SerializeField] private LocalizedText _populationLabel;
    [SerializeField] private Image         _populationProgressbar;
    [SerializeField] private Image         _happinessImage;
    [SerializeField] private Sprite        _happinessLowSprite;
    [SerializeField] private Sprite        _happinessMediumSprite;
    [SerializeField] private Sprite        _happinessHighSprite;
    
    private Population _population;

    private void OnDestroy()
    {
      if (_population != null)
      {
        _population.HappinessChangedEvent -= OnHappinessChanged;
        _population.PopulationCapChangedEvent -= OnPopulationCapChanged;
      }
    }

    public void Init(Population population)
    {
      _population                                    =  population;
      _population.HappinessChangedEvent          += OnHappinessChanged;
      _population.PopulationCapChangedEvent += OnPopulationCapChanged;
      UpdateStats();
    }

    private void UpdateStats()
    {
      // A zero cap counts as full happiness, so the bar fills, the label reads 100% and the high
      // sprite shows.
      var happinessPercentage = _population.PopulationCap != 0 ? (float)_population.CurrentHappiness / _population.PopulationCap : 1;
      _populationProgressbar.fillAmount = happinessPercentage;
      _populationLabel.LocalizedString = Localization.Percentage(Mathf.RoundToInt(happinessPercentage * 100));

      // The thresholds are strict. For example, 45 of 50 gives exactly 0.9, which is not above
      // 0.9, so the medium sprite shows. A value of exactly 0.6 falls to the low sprite.
      if (happinessPercentage > 0.9f)
      {
        _happinessImage.sprite = _happinessHighSprite;
      }
      else if (happinessPercentage > 0.6f)
      {
        _happinessImage.sprite = _happinessMediumSprite;
      }
      else
      {
        _happinessImage.sprite = _happinessLowSprite;
      }
    }

    private void OnHappinessChanged(long oldPop, long newPop)       => UpdateStats();
    private void OnPopulationCapChanged(long oldCap, long newCap) => UpdateStats();
  }
}
