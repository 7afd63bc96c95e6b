/*
 * Keeps one ground trail as a list of points that age and expire. Callers lock it with a width,
 * feed it positions through updatePosition, age its points with update and emit strip geometry
 * with fillVertices. The last point follows the moving position until it is at least _maxDistance
 * from the point before it. At that point it is fixed and new points are added. Each point stores
 * a sideways offset that is perpendicular to its segment, scaled to half the width.
 */
using UnityEngine;

namespace Sfx.Landscape
{
	internal class TrailData
	{
		public int _index;
		public BetterList<TrailPoint> _points = new BetterList<TrailPoint>();
		public float _fadingTime;
		public float _lifeTime;
		public float _maxDistance;
		public float _trailWidth;
		public bool _isLocked;
		public bool _isUsed;

		public void doLock (float width)
		{
			_isLocked = true;
			_isUsed = true;
			// Half the width is stored because fillVertices offsets both edges by the normal. A
			// width of 2 gives edges 1 unit to either side.
			_trailWidth = width * 0.5f;
			_points.Clear();
		}

		public void doUnlock ()
		{
			_isLocked = false;
		}

		public void update(float dt)
		{
			int ps = _points.size;
			// The index advances only for points that are kept, because RemoveAt shifts the next
			// point into slot i.
			for (int i = 0; i < ps; ) {
				TrailPoint p = _points[i];
				p.lifeTime -= dt;
				if (p.lifeTime <= 0f) {
					_points.RemoveAt(i);
					ps--;
				} else {
					_points[i] = p;
					i++;
				}
			}
		}

		public void updatePosition(Vector3 position)
		{
			position = position.toX0Z(0.05f);
			int ps = _points.size;
			// With fewer than two points there is no segment to measure against. Once two exist,
			// point 0 takes its direction toward point 1.
			if (ps < 2) {
				//trail 比较短，直接插入一个点到队尾。
				_points.Add(new TrailPoint(){ lifeTime = _lifeTime, position = position });
				if (_points.size == 2) {
					_calcPointNormal(0);
					_calcPointNormal(1);
				}
				return;
			} else {
				//trail 长度足够，需要比较距离判断是否插入一个点
				Vector3 lastPosition = _points[ps-2].position;
				Vector3 diff = position - lastPosition;
				float mag = diff.magnitude;

				if (mag >= _maxDistance) {
					//比较新点和上个点之间的距离，超过 maxDistance 时需要插入一个新点
					//需要考虑 dt 过大的情况，一次插入多个点
					Vector3 dir  = diff.normalized;
					float travel = 0;
					bool isFirst = false;
					// With _maxDistance 1 and mag 2.5, the head is fixed at 1, a point is added at
					// 2, 0.5 remains and the loop stops. The real position is then added as the
					// new head.
					while (mag >= _maxDistance) {
						float delta = Mathf.Min(mag, _maxDistance);
						mag -= delta;
						travel += delta;
						if (!isFirst) {
							isFirst = true;
							_points[ps-1] = new TrailPoint() { lifeTime = _lifeTime, position = lastPosition + dir * travel };
							_calcPointNormal(ps-1);
						} else {
							_points.Add(new TrailPoint() { lifeTime = _lifeTime, position = lastPosition + dir * travel });
							_calcPointNormal(_points.size-1);
						}
					}
					_points.Add(new TrailPoint(){ lifeTime = _lifeTime, position = position });
					_calcPointNormal(_points.size-1);
				} else {
					_points[ps-1] = new TrailPoint(){ lifeTime = _lifeTime, position = position };
					_calcPointNormal(ps-1);
				}
			}
		}

		private void _calcPointNormal (int i)
		{
			TrailPoint point = _points[i];
			if (i == 0) {
				Vector3 p0 = point.position;
				Vector3 p1 = _points[1].position;
				// Crossing with up gives a horizontal perpendicular of length _trailWidth. A
				// zero-length segment gives a zero normal.
				point.normal = Vector3.Cross((p1-p0).normalized, Vector3.up) * _trailWidth;
			} else {
				Vector3 p0 = _points[i-1].position;
				Vector3 p1 = point.position;
				point.normal = Vector3.Cross((p1-p0).normalized, Vector3.up) * _trailWidth;
			}
			_points[i] = point;
		}

		public void fillVertices(BetterList<Vector3> verts, BetterList<Vector2> uvs, 
		                         BetterList<Color32> colors, BetterList<Vector4> tangents, BetterList<int> indices)
		{
			int nps = _points.size;
			if (nps < 2) {
				return;
			}
			// The oldest point starts at alpha 0, so the tail fades out.
			Color c0 = new Color(1,1,1,0);
			Vector3 p0 = _points[0].position;
			Vector3 n0 = _points[0].normal;
			int npsLess1 = nps-1;
			for (int i = 1; i < nps; i++) {
				float A;
				if (i == npsLess1) {
					A = 0.5f;
				} else {
					A = 1;
				}
				float lt = _points[i].lifeTime;
				// With _fadingTime 0.5, a point at lifetime 0.25 gets alpha 0.5, and 0.25 if it is
				// the head.
				A *= (lt < _fadingTime) ? (lt/_fadingTime) : 1;
				Color c1 = new Color(1,1,1, A);
				Vector3 p1 = _points[i].position;
				Vector3 n1 = _points[i].normal;
				// Each segment adds four vertices and two triangles, (0,1,2) and (0,2,3), and does
				// not share vertices with its neighbours.
				int index = verts.size;
				verts.Add(p0 - n0);
				uvs.Add(new Vector2(0, 0));
				tangents.Add(new Vector4(n0.x, n0.y, n0.z, 1));
				colors.Add(c0);
				verts.Add(p0 + n0);
				uvs.Add(new Vector2(0, 1));
				tangents.Add(new Vector4(n0.x, n0.y, n0.z, 1));
				colors.Add(c0);
				verts.Add(p1 + n1);
				uvs.Add(new Vector2(1, 1));
				tangents.Add(new Vector4(n1.x, n1.y, n1.z, 1));
				colors.Add(c1);
				verts.Add(p1 - n1);
				uvs.Add(new Vector2(1, 0));
				tangents.Add(new Vector4(n1.x, n1.y, n1.z, 1));
				colors.Add(c1);
				indices.Add(index);
				indices.Add(index+1);
				indices.Add(index+2);
				indices.Add(index);
				indices.Add(index+2);
				indices.Add(index+3);
				c0 = c1;
				p0 = p1;
				n0 = n1;
			}

		}

	}

}
