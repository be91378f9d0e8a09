namespace PELNEZA
{
    public partial class GameStats
    {
        /// <summary>
        /// Counts the building under each kind it is: commercial, community, residential.
        /// </summary>
        public void CountBoughtBuilding(Building building)
        {
            if (building.Commercial != null)
            {
                BoughtCommercialBuildings++;
            }
            if (building.Community != null)
            {
                BoughtCommunityBuildings++;
            }
            if (building.Residential != null)
            {
                BoughtResidentialBuildings++;
            }
        }
    }
}
