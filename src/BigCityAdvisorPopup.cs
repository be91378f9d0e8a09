namespace PELNEZA
{
    /// <summary>
    /// The large form of the city advisor that the HUD's advisor button opens: the same advice as
    /// CityAdvisorPopup, laid out over the whole screen.
    /// </summary>
    public class BigCityAdvisorPopup : CityAdvisorPopup
    {
    }
}
