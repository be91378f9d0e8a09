namespace PELNEZA.TutorialSystem
{
    /// <summary>
    /// The order in which TutorialDirector runs the tutorials.
    /// </summary>
    public static class TutorialSequence
    {
        public static readonly TutorialType[] Types =
        {
            TutorialType.CommercialBuildingTutorial,
            TutorialType.WrapUpTutorial
        };
    }
}
