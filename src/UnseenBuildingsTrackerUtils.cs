/*
 * Maps a shop category to the matching unseen-building category, so shop code can query
 * UnseenBuildingsTracker by category.
 */
namespace PELNEZA
{
    public static class UnseenBuildingsTrackerUtils
    {
        public static UnseenBuildingsTracker.TypeToView ShopCategoryToViewType(ShopCategory category)
        {
            switch (category)
            {
                case ShopCategory.Residential:
                    return UnseenBuildingsTracker.TypeToView.Residential;
                case ShopCategory.Commercial:
                    return UnseenBuildingsTracker.TypeToView.Commercial;
                case ShopCategory.Community:
                    return UnseenBuildingsTracker.TypeToView.Community;
                case ShopCategory.Decoration:
                    return UnseenBuildingsTracker.TypeToView.Decoration;
            }

            // A category without a case logs an error and falls back to Commercial instead of
            // throwing, so the caller still gets a usable view type.
            UnityEngine.Debug.LogErrorFormat("Shop Category of Type {0} not yet set as TypeToView Type", category.ToString());
            return UnseenBuildingsTracker.TypeToView.Commercial;
        }
    }
}
