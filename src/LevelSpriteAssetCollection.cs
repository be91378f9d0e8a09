/*
 * Maps a level number to its icon sprite in this collection, and uses a serialized default sprite
 * when the lookup returns null.
 */
using UnityEngine;
using PELNEZA;

namespace PELNEZA
{
    public class LevelSpriteAssetCollection : ListAssetCollection<Sprite, LevelSpriteAssetCollection>
    {
		#region FIELDS

#pragma warning disable 0612, 0618
        [SerializeField] private Sprite _defaultSprite;
#pragma warning restore 0612, 0618

		#endregion


		#region METHODS
		
        public Sprite GetLevelSprite(int level)
        {
            // For example, level 3 looks up the key icon_level3.
            Sprite levelSprite = GetAsset("icon_level" + level );

            return levelSprite ?? _defaultSprite;
        }

        #endregion
    }
}
