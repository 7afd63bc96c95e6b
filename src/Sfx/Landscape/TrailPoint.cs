/*
 * Data for one trail point: its position, surface normal and lifetime.
 */
using UnityEngine;

namespace Sfx.Landscape
{
	public struct TrailPoint
	{
		public Vector3 position;
		public Vector3 normal;
		public float lifeTime;
	}
}
