/*
 * Exposes a per-object trail width as an editable field defaulting to 1.
 */
using UnityEngine;
using Sfx.Landscape;

public class TrailRef : MonoBehaviour
{
	public float trailWidth = 1;
}
