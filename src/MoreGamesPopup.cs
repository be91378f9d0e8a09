/*
 * Lists promoted games that are not installed and have an icon, as rows in a scroll list. Init
 * gets the promo item provider and fills its item list once. Each Open creates one row per
 * qualifying item and scrolls to the top. Close destroys every row, so the next Open starts from
 * an empty list.
 */
using PELNEZA.Extensions;
using PELNEZA.TutorialSystem;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    public class MoreGamesPopup : Popup
    {
        #pragma warning disable 0649

        [SerializeField] private MoreGamesItem _moreGamesItemPrefab;
        [SerializeField] private Transform _moreGamesList;
        [SerializeField] private ScrollRect _scrollRect;

        #pragma warning restore 0649

        
        private AppPromoItemProvider _appItemProvider;

        public override void Init(Game game)
        {
            base.Init(game);
            
            // App provider that can retrieve all installed AND not-installed games. 
            _appItemProvider = game.CrossPromo.AppItemProvider; 
            _appItemProvider.FillItemList();
        }

        public override void Open(PopupRequest request)
        {
            base.Open(request);
            
            int items = _appItemProvider.ItemCount;
            for (int i = 0; i < items; i++)
            {
                AppPromoItem showApp = _appItemProvider.GetPromoItem(i);

                // Items with no icon or already installed are skipped, so there can be fewer rows
                // than ItemCount.
                if (showApp.AppIcon != null && !showApp.IsInstalled)
                {
                    MoreGamesItem itemView = _moreGamesItemPrefab.InstantiatePrefab(_moreGamesList);
                    itemView.Init(showApp);
                }
            }

            _scrollRect.verticalNormalizedPosition =  1f; //reset scroll to top
        }
        
        public override void Close()
        {
            int childCount = _moreGamesList.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform child = _moreGamesList.GetChild(i);
                // childCount is read once before the loop. Unity's Destroy is deferred to the end
                // of the frame, so the GetChild(i) indices stay valid while the loop runs.
                Destroy(child.gameObject);
            }
            base.Close();
        }
    }
}
