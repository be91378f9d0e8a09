/*
 * Base for overlays: show and hide toggle the game object's active state, while removal notifies
 * listeners and then destroys the game object.
 */
using UnityEngine;
using PELNEZA;

namespace PELNEZA
{
	public abstract class Overlay : MonoBehaviour
	{
		public delegate void RemovedEventHandler(Overlay overlay);
		public event RemovedEventHandler RemovedEvent;
		protected void FireRemovedEvent()
		{
			if (RemovedEvent != null)
			{
				RemovedEvent(this);
			}
		}

		public virtual void Hide()
		{
			gameObject.SetActive(false);
		}

		public virtual void Show()
		{
			gameObject.SetActive(true);
		}

		public virtual void Remove()
		{
			// The removed event fires before Destroy is called.
			FireRemovedEvent(); 
			if (gameObject != null)
			{
				Destroy(gameObject);
			}
		}

		/// <summary>
		/// Overridable; the base reports zero animation time.
		/// </summary>
		public virtual float AnimationTime
		{
			get
			{
				return 0.0f;
			}
		}
	}
}
