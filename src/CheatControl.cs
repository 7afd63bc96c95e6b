/*
 * MonoBehaviour holding a debug size, which defaults to 800 by 400.
 */
using UnityEngine;

class CheatControl : MonoBehaviour
{
    public Vector2 debugSize = new Vector2(800, 400);
}
