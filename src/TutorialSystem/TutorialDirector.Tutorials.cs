namespace PELNEZA
{
    public partial class TutorialDirector
    {
        partial void BuildTutorial(TutorialType type, StorageDictionary storage, ref Tutorial tutorial)
        {
            switch (type)
            {
                case TutorialType.CommercialBuildingTutorial:
                    tutorial = storage == null
                        ? new CommercialBuildingTutorial(this, Game.Props.CommercialTutorialProperties)
                        : new CommercialBuildingTutorial(storage);
                    break;
                case TutorialType.WrapUpTutorial:
                    tutorial = storage == null
                        ? new WrapUpTutorial(this, Game.Props)
                        : new WrapUpTutorial(storage);
                    break;
            }
        }
    }
}
