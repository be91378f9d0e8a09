/*
 * Shows the population cap against its potential as a slider and a "cap/potential" label. Init
 * stores the Population, subscribes to both cap events and draws once. Each event then redraws
 * from the current values, and OnDestroy unsubscribes.
 */
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
  public class CommunityView : MonoBehaviour
  {
    [SerializeField] private LocalizedText _communityLabel;
    [SerializeField] private Slider _communitySlider;
    
    private Population _population;

    private void OnDestroy()
    {
      // Skips unsubscribing when Init never ran and no Population was stored.
      if (_population != null)
      {
        _population.PopulationCapChangedEvent        -= OnPopulationCapChanged;
        _population.PopulationCapPotentialChangedEvent -= OnPopulationCapPotentialChanged;
      }
    }

    public void Init(Population population)
    {
      _population                                    =  population;
      _population.PopulationCapChangedEvent          += OnPopulationCapChanged;
      _population.PopulationCapPotentialChangedEvent += OnPopulationCapPotentialChanged;
      UpdateStats();
    }

    private void UpdateStats()
    {
      // Gives the fraction of the potential reached. For example, a cap of 30 with a potential of
      // 120 gives 0.25. The float cast keeps the division from being integer division.
      _communitySlider.normalizedValue = (float)_population.PopulationCap / _population.PopulationCapPotential;
      _communityLabel.LocalizedString = new LocalizedConcat(
        Localization.Integer(_population.PopulationCap),
        Localization.Literal("/"),
        Localization.Integer(_population.PopulationCapPotential)
      );
    }

    private void OnPopulationCapChanged(long oldPop, long newPop)       => UpdateStats();
    private void OnPopulationCapPotentialChanged(long oldCap, long newCap) => UpdateStats();
  }
}
