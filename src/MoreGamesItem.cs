using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    /// <summary>
    /// One row of the More Games list: the game's icon and name; a tap opens its store page.
    /// </summary>
    public class MoreGamesItem : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _nameLabel;

        private AppPromoItem _item;

        public void Init(AppPromoItem item)
        {
            _item = item;
            _icon.sprite = item.AppIcon;
            _nameLabel.text = item.Name;
        }

        public void OnClicked()
        {
            Application.OpenURL(_item.StoreUrl);
        }
    }
}
