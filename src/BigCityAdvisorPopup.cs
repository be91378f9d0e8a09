namespace PELNEZA
{
    /// <summary>
    /// The large form of the city advisor, which the HUD's advisor button opens: the same advice as
    /// CityAdvisorPopup.
    /// </summary>
    public class BigCityAdvisorPopup : CityAdvisorPopup
    {
    }
}
