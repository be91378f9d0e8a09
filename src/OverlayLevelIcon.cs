/*
 * Info overlay icon that shows a level's sprite, taken from the LevelSpriteAssetCollection
 * singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using PELNEZA;

namespace PELNEZA
{
	public class OverlayLevelIcon : OverlayInfoIcon {

		#region FIELDS

#pragma warning disable 0612, 0618
		/// <summary>
		/// Each call to UpdateLevelSprite replaces the sprite on this Image.
		/// </summary>
		[SerializeField] private Image _levelSprite;
#pragma warning restore 0612, 0618

		#endregion

		#region METHODS
		// METHODS ---------------------------------------------------

		public void UpdateLevelSprite(int level)
		{
			// A level with no icon_level sprite shows the collection's default sprite instead.
			_levelSprite.sprite = SingletonMonobehaviour<LevelSpriteAssetCollection>.Instance.GetLevelSprite(level);
		}

        // --------------------------------------------------- METHODS
		#endregion
	}
}
