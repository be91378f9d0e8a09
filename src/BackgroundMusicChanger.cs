using UnityEngine;

namespace PELNEZA
{
	/// <summary>
	/// Switches the background music to this scene's track.
	/// </summary>
	public class BackgroundMusicChanger : MonoBehaviour
	{
		[SerializeField]
		private AudioClip _music;

		public void Init()
		{
			SingletonMonobehaviour<AudioPlayer>.Instance.PlayMusic(_music);
		}
	}
}
