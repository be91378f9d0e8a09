/*
 * Invisible UI Graphic that clears its mesh so nothing draws, but forces raycastTarget on so it
 * still catches raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
  public class GraphicRaycastTarget : Graphic
  {
    protected override void Awake()
    {
      base.Awake();
      raycastTarget = true;
    }
    
    protected override void OnPopulateMesh(VertexHelper vh) 
    {
      vh.Clear();
    }
  }
}
