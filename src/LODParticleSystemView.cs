/*
 * Plays every listed particle system when the view becomes visible and stops them when it is
 * hidden, with no fading; this runs only when Visible changes.
 */
using UnityEngine;

namespace PELNEZA
{
    public class LODParticleSystemView : LODComponentView<ParticleSystem>
    {
        protected override void UpdateVisibility()
        {
            int count = _components.Length;
            for (int i = 0; i < count; i++)
            {
                ParticleSystem _particleSystem = _components[i];

                if (!Visible)
                {
                    _particleSystem.Stop();
                }
                else
                {
                    _particleSystem.Play();
                }
            }
        }
    }
}
