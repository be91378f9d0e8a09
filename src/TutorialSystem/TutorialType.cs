namespace PELNEZA
{
    /// <summary>
    /// Each tutorial, named as its class; saved by name.
    /// </summary>
    public enum TutorialType
    {
        CommercialBuildingTutorial,
        WrapUpTutorial
    }
}
