using UnityEngine;

namespace PELNEZA
{
	/// <summary>
	/// The one instance of T that the views reach through Instance. The scene's singleton prefabs
	/// make it (GameSceneBootstrapper instantiates them in Awake); a scene that holds none makes it
	/// on first use, built as its prefab would be. A second instance destroys itself, and a
	/// destroyed one (its scene unloaded) is made again on the next use.
	/// </summary>
	public abstract class SingletonMonobehaviour<T> : MonoBehaviour where T : SingletonMonobehaviour<T>
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					// One that has not run Awake yet is still found here.
					_instance = FindObjectOfType<T>();
					if (_instance == null)
					{
						_instance = Create();
					}
				}
				return _instance;
			}
		}

		protected virtual void Awake()
		{
			if (_instance == null)
			{
				_instance = (T)this;
			}
			else if (_instance != this)
			{
				Destroy(gameObject);
			}
		}

		protected virtual void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		/// <summary>
		/// An instance of a prefab that carries only T: the prefab sits under an inactive holder, so
		/// it never runs itself, and is dropped once copied.
		/// </summary>
		private static T Create()
		{
			GameObject holder = new GameObject(typeof(T).Name + "Prefab");
			holder.SetActive(false);
			GameObject prefab = new GameObject(typeof(T).Name);
			prefab.transform.SetParent(holder.transform, false);
			prefab.AddComponent<T>();

			T instance = Instantiate(prefab).GetComponent<T>();
			Destroy(holder);
			return instance;
		}
	}
}
