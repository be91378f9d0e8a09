/*
 * Manages the overlay icons attached to one object, keeping at most one icon per type and showing
 * only the highest-priority icon in each icon layer. SetIcon creates an icon from the asset
 * collection and starts it hidden, recording its type, layer and a priority taken from a static
 * table. RemoveIcon drops an icon from the list. Both then call UpdateVisible, which activates the
 * winner of each layer and deactivates the rest. Callers must pair SetIcon and RemoveIcon by type,
 * since every lookup goes by type alone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace PELNEZA
{
    public class OverlayIconManager : MonoBehaviour
    {
        /// <summary>
        /// Vision level icons rank one above HighestPriority, at 1001, so they beat every other
        /// mapped type in the same layer.
        /// </summary>
        private const int VisionPriority = HighestPriority + 1;
        private const int HighestPriority = 1000;
        private const int HighPriority = 100;
        private const int NormalPriority = 0;
        private const int LowPriority = -100;
        private const int LowestPriority = -1000;

        /// <summary>
        /// A type with no entry here falls back to NormalPriority, with a warning, when it is first
        /// set.
        /// </summary>
        private static readonly Dictionary<OverlayIconType, int> _iconPriorityMapping = new Dictionary<OverlayIconType, int>
        {
            { OverlayIconType.Profit, HighPriority },
            { OverlayIconType.Locked, NormalPriority },
            { OverlayIconType.TimerWithSpeedup, HighestPriority },
            { OverlayIconType.RoadAgentBalloon, LowestPriority },
            { OverlayIconType.Demolish, HighestPriority },
            { OverlayIconType.Upgrading, HighestPriority },
            { OverlayIconType.NoRoad, HighPriority },
            { OverlayIconType.NoEmployees, LowPriority },
            { OverlayIconType.Level0, VisionPriority }, 
            { OverlayIconType.Level1, VisionPriority }, 
            { OverlayIconType.Level2, VisionPriority }, 
            { OverlayIconType.Level3, VisionPriority }, 
            { OverlayIconType.Level4, VisionPriority }, 
            { OverlayIconType.Level5, VisionPriority }, 
            { OverlayIconType.Level6, VisionPriority }, 
            { OverlayIconType.Level7, VisionPriority }, 
            { OverlayIconType.Level8, VisionPriority }, 
            { OverlayIconType.Level9, VisionPriority }, 
            { OverlayIconType.Level10, VisionPriority }
        };

        private List<OverlayIconMetaData> _icons = new List<OverlayIconMetaData>();

        public OverlayIcon SetIcon(OverlayIconType type, UnityAction clickAction, int iconLayer = 0)
        {
            // If an icon of this type already exists, it is returned as it is, and the new
            // clickAction and iconLayer are not applied to it.
            OverlayIconMetaData metaData = FindByType(type);
            if (metaData == null)
            {
                OverlayIcon iconPrefab = SingletonMonobehaviour<OverlayIconAssetCollection>.Instance.GetAsset(type.ToString());
                if (iconPrefab == null)
                {
                    Debug.LogWarningFormat("Missing OverlayIcon Prefab for Overlay Icon Type '{0}'", type);
                    // Returns null when the asset collection has no prefab named after the type,
                    // so the caller gets no icon.
                    return null;
                }

                metaData = new OverlayIconMetaData();
                metaData.Icon = SingletonMonobehaviour<OverlayManager>.Instance.CreateOverlay<OverlayIcon>(gameObject, iconPrefab);
                metaData.Icon.Init(clickAction);
                // The icon is created hidden, and UpdateVisible decides whether it shows.
                metaData.Icon.gameObject.SetActive(false);
                metaData.Type = type;
                metaData.IconLayer = iconLayer;
                if (_iconPriorityMapping.ContainsKey(type))
                {
                    metaData.Priority = _iconPriorityMapping[type];
                }
                else
                {
                    Debug.LogWarningFormat("Missing Priority mapping for Overlay Icon Type '{0}'", type);
                    metaData.Priority = NormalPriority;
                }

                _icons.Add(metaData);
            }
            else
            {
                Debug.LogWarningFormat("Found multiple icon of type {0}, this will probably be an issue.", type);
            }
            UpdateVisible();
            return metaData.Icon;
        }

        public OverlayIcon GetIcon(OverlayIconType type)
        {
            OverlayIconMetaData metaData = FindByType(type);
            if (metaData != null)
            {
                return metaData.Icon;
            }
            return null;
        }

        public bool IsShowingIcon(OverlayIconType type)
        {
            return FindByType(type) != null;
        }

        public void RemoveIcon(OverlayIconType type)
        {
            OverlayIconMetaData metaData = FindByType(type);
            if (metaData == null)
            {
                Debug.LogWarningFormat("There is no OverlayIcon of the type '{0}'", type);
                return;
            }

            _icons.Remove(metaData);
            // Once the entry is out of the list, UpdateVisible can show the next icon in line. For
            // example, removing Demolish (1000) while Locked (0) is set on the same layer makes
            // Locked visible again.
            metaData.Icon.Remove();
            UpdateVisible();
        }

        /// <summary>
        /// Walks the list in order, starting with layer 0, and calls FindHighestPriority again
        /// whenever an entry's layer differs from the previous entry's. Each icon is active only if
        /// it is the winner of its own layer. Example: with Locked (0) and Upgrading (1000) both on
        /// layer 0, only Upgrading is active.
        /// </summary>
        private void UpdateVisible()
        {
            int iconLayer = 0;
            OverlayIconMetaData highest = FindHighestPriority(iconLayer);
            for (int i = 0, l = _icons.Count; i < l; i++)
            {
                OverlayIconMetaData metaData = _icons[i];
                if (iconLayer != metaData.IconLayer)
                {
                    iconLayer = metaData.IconLayer;
                    highest = FindHighestPriority(iconLayer);
                }

                metaData.Icon.gameObject.SetActive(highest == metaData);
            }
        }

        private OverlayIconMetaData FindByType(OverlayIconType type)
        {
            for (int i = 0, l = _icons.Count; i < l; i++)
            {
                if (_icons[i].Type == type)
                {
                    return _icons[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Only icons of the given layer can be chosen, and null is returned if the layer has none.
        /// The strict less-than keeps the earlier-added icon on a tie, so of Profit and NoRoad
        /// (both 100) the one set first is shown.
        /// </summary>
        private OverlayIconMetaData FindHighestPriority(int iconLayer)
        {
            OverlayIconMetaData highest = null;
            for (int i = 0, l = _icons.Count; i < l; i++)
            {
                OverlayIconMetaData current = _icons[i];
                if (highest == null || highest.Priority < current.Priority)
                {
                    if (current.IconLayer == iconLayer)
                    {
                        highest = current;
                    }
                }
            }

            return highest;
        }

        /// <summary>
        /// One entry per icon type, pairing the created icon with its layer and its looked-up
        /// priority.
        /// </summary>
        private class OverlayIconMetaData
        {
            public OverlayIconType Type { get; set; }
            public int Priority { get; set; }
            public OverlayIcon Icon { get; set; }
            public int IconLayer { get; set; }
        }
    }
}
