// Stand-in for LostPolygon Swift Shadows: the blob-shadow component (no shadow is drawn).
using UnityEngine;

namespace LostPolygon.SwiftShadows
{
    public class SwiftShadow : MonoBehaviour
    {
        public void UnregisterShadow() { }
    }
}
