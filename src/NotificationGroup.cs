namespace PELNEZA
{
    /// <summary>
    /// What a local notification is about.
    /// </summary>
    public enum NotificationGroup
    {
        ComeBack,
        ConstructionSite,
        CommercialBuilding
    }
}
