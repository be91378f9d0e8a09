/*
 * Exposes a road type set in the Inspector through a read-only property.
 */
using UnityEngine;

namespace PELNEZA
{
    public class RoadButtonInfo : MonoBehaviour
    {
        [SerializeField] RoadType _roadType;

        public RoadType RoadType { get { return _roadType; } }
    }
}
