/*
 * Overlay icon that stays shown while tiles are hidden, because ShowWhileTilesHidden returns true.
 */
using UnityEngine;

namespace PELNEZA
{
	public class OverlayInfoIcon : OverlayIcon {

		// OVERRIDE ------------------------------------------------------------


		public override bool ShowWhileTilesHidden { get { return true; } }


		// -------------------------------------------------------------- OVERRIDE

	}
}
