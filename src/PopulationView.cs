using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
  /// <summary>
  /// The HUD's residents: the island's population over its cap, as a label and a bar, following
  /// both totals as they change.
  /// </summary>
  public class PopulationView : MonoBehaviour
  {
    [SerializeField] private LocalizedText _populationLabel;
    [SerializeField] private Image         _populationProgressbar;

    private Population _population;

    private void OnDestroy()
    {
      if (_population != null)
      {
        _population.PopulationChangedEvent -= OnPopulationChanged;
        _population.PopulationCapChangedEvent -= OnPopulationCapChanged;
      }
    }

    public void Init(Population population)
    {
      _population = population;
      _population.PopulationChangedEvent += OnPopulationChanged;
      _population.PopulationCapChangedEvent += OnPopulationCapChanged;
      UpdateStats();
    }

    private void UpdateStats()
    {
      // 30 residents for a cap of 40 fill 0.75, labelled "30/40"; no cap yet shows an empty bar.
      _populationProgressbar.fillAmount = _population.PopulationCap != 0 ? (float)_population.CurrentPopulation / _population.PopulationCap : 0f;
      _populationLabel.LocalizedString = new LocalizedConcat(
        Localization.Integer(_population.CurrentPopulation),
        Localization.Literal("/"),
        Localization.Integer(_population.PopulationCap)
      );
    }

    private void OnPopulationChanged(long oldPop, long newPop)       => UpdateStats();
    private void OnPopulationCapChanged(long oldCap, long newCap) => UpdateStats();
  }
}
