/*
 * Shows filled jobs as an image fill and an "employees/jobs" label. Init stores the Population,
 * subscribes to employee and job change events and draws once. Each event redraws from the current
 * values, and OnDestroy removes both handlers.
 */
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
  public class EmployeesView : MonoBehaviour
  {
    [SerializeField] private LocalizedText _populationLabel;
    [SerializeField] private Image         _populationProgressbar;
    
    private Population _population;

    private void OnDestroy()
    {
      if (_population != null)
      {
        _population.EmployeesChangedEvent -= OnEmployeesChanged;
        _population.JobsChangedEvent -= OnJobsChanged;
      }
    }

    public void Init(Population population)
    {
      _population               =  population;
      _population.EmployeesChangedEvent += OnEmployeesChanged;
      _population.JobsChangedEvent += OnJobsChanged;
      UpdateStats();
    }

    private void UpdateStats()
    {
      // For example, 15 employees over 20 jobs fills 0.75 of the bar.
      _populationProgressbar.fillAmount = (float)_population.CurrentEmployees / _population.TotalJobs;
      _populationLabel.LocalizedString = new LocalizedConcat(
        Localization.Integer(_population.CurrentEmployees),
        Localization.Literal("/"),
        Localization.Integer(_population.TotalJobs)
      );
    }

    /// <summary>
    /// Both handlers ignore the old and new values and re-read everything from the Population.
    /// </summary>
    private void OnEmployeesChanged(long oldPop, long newPop)       => UpdateStats();
    private void OnJobsChanged(long oldCap, long newCap) => UpdateStats();
  }
}
