/*
 * Takes each sprite handed to the UpdateSprite override of AnimatedSpriteBase and shows it on a
 * SpriteRenderer linked in the Inspector, warning at Awake if none is linked.
 */
using UnityEngine;

namespace PELNEZA {
    
    public class AnimatedSprite : AnimatedSpriteBase {
        /*************************** INSPECTOR FIELDS ***************************/
        
        [SerializeField] private SpriteRenderer _spriteRenderer = null;
		
		/*************************** INSPECTOR FIELDS ***************************/

        /*************************** UNITY METHODS ***************************/

        private void Awake() {
            // Awake only logs and does not disable the component, so UpdateSprite still expects
            // the renderer to be linked.
            if (_spriteRenderer == null) {
                Debug.LogWarningFormat("Did you forget to link the SpriteRenderer for '{0}'?", name);
            }
        }
		
		/*************************** UNITY METHODS ***************************/


        /*************************** PROTECTED METHODS ***************************/

        protected override void UpdateSprite(Sprite sprite) {
            _spriteRenderer.sprite = sprite;
        }
        
        /*************************** PROTECTED METHODS ***************************/
    }
}
