// Makes the blank placeholders for the art that a saved scene would hold (the game's art is not
// in this project).
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The scene's one collection of assets of a kind, found by their names. An asset that the list
    /// lacks is a blank placeholder under the asked name (for a prefab, an unused object carrying
    /// the asset's component), kept for later asks.
    /// </summary>
    public abstract class ListAssetCollection<TAsset, TSelf> : SingletonMonobehaviour<TSelf>
        where TAsset : Object
        where TSelf : ListAssetCollection<TAsset, TSelf>
    {
        [SerializeField]
        private List<TAsset> _assets = new List<TAsset>();

        private Transform _prefabHolder;

        public TAsset GetAsset(string assetName)
        {
            for (int i = 0, count = _assets.Count; i < count; i++)
            {
                if (_assets[i].name == assetName)
                {
                    return _assets[i];
                }
            }

            TAsset placeholder = CreatePlaceholder(assetName);
            placeholder.name = assetName;
            _assets.Add(placeholder);
            return placeholder;
        }

        /// <summary>
        /// The component type of the placeholder prefab for the named asset.
        /// </summary>
        protected virtual System.Type PlaceholderType(string assetName)
        {
            return typeof(TAsset);
        }

        protected virtual TAsset CreatePlaceholder(string assetName)
        {
            if (typeof(Component).IsAssignableFrom(typeof(TAsset)))
            {
                // Kept under an inactive holder, so the prefab itself never runs.
                if (_prefabHolder == null)
                {
                    _prefabHolder = new GameObject("Prefabs").transform;
                    _prefabHolder.gameObject.SetActive(false);
                    _prefabHolder.SetParent(transform, false);
                }
                GameObject prefab = new GameObject(assetName);
                prefab.transform.SetParent(_prefabHolder, false);
                return (TAsset)(Object)prefab.AddComponent(PlaceholderType(assetName));
            }
            if (typeof(TAsset) == typeof(Sprite))
            {
                return (TAsset)(Object)Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            }
            return (TAsset)(Object)ScriptableObject.CreateInstance(typeof(TAsset));
        }
    }
}
