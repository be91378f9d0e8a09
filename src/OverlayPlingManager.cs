/*
 * Spawns a pling overlay on this object from a prefab in a singleton asset collection, or logs a
 * warning and returns null when the prefab is missing.
 */
using UnityEngine;
using PELNEZA;

namespace PELNEZA
{
	public class OverlayPlingManager : MonoBehaviour
	{
		public OverlayPling SpawnPling(OverlayPlingType type)
		{
			// The lookup key is the enum member's name.
			var prefab = SingletonMonobehaviour<OverlayPlingAssetCollection>.Instance.GetAsset(type.ToString());
			if (prefab == null)
			{
				Debug.LogWarningFormat("Missing OverlayPling Prefab for Overlay Pling Type '{0}'", type);
				return null;
			}

			return SingletonMonobehaviour<OverlayManager>.Instance.CreateOverlay<OverlayPling>(gameObject, prefab);
		}
	}
}
