/*
 * Projects 3D points onto the plane given by planeNormal and turns their plane coordinates into
 * UVs. It builds two in-plane axes and takes the points' 2D bounding box. The box can then be made
 * square or symmetric about the mesh origin. Each point is normalized within the box, placed in
 * the target rectangle, then scaled and shifted by fixed constants.
 */
using UnityEngine;
using System.Collections;

public class TargetUvMapper : UvMapper
{
	public bool square = false;
	
	public Vector2 targetStart = Vector2.zero;
	public Vector2 targetSize = Vector2.one;
	
	public bool centerMeshOrigo = true;
	
	public override void Map(System.Collections.Generic.IList<Vector3> points, Vector3 planeNormal, out Vector2[] uvsA, out Vector2[] uvsB)
	{
		// Crossing with world up gives an in-plane axis; a normal parallel to up yields zero, so
		// forward is used instead.
		Vector3 u = Vector3.Cross(planeNormal, Vector3.up);
		
		if (u == Vector3.zero) {
			u = Vector3.Cross(planeNormal, Vector3.forward);
		}
		
		// v is perpendicular to both u and the normal, so u and v span the plane.
		Vector3 v = Vector3.Cross(u, planeNormal);
		
		// Make sure u and v are normalized
		u.Normalize();
		v.Normalize();
		
		Vector2[] planePoints = new Vector2[points.Count];
		int i;

		for (i = 0; i < points.Count; i++)
		{
			planePoints[i].x = Vector3.Dot(points[i], u);
			planePoints[i].y = Vector3.Dot(points[i], v);
		}
		
		// Calculate bounding box for points on the 2d plane defined by u and v
		Vector2 min, max;
		min = Vector2.zero;
		max = Vector2.zero;
		
		for (i = 0; i < planePoints.Length; i++)
		{
			Vector2 p = planePoints[i];
			// The first point seeds min and max; an empty list leaves both at zero.
			if (i == 0)
			{
				min = p;
				max = p;
			}
			else
			{
				min = Vector2.Min(p, min);
				max = Vector2.Max(p, max);
			}
		}
		
		if (square)
		{
			// The shorter side grows equally on both ends; size (4,2) gives m=4 and offset (0,1).
			Vector2 size = max - min;
			float m = Mathf.Max(size.x, size.y);
			Vector2 offset = new Vector2((m - size.x) * 0.5f, (m - size.y) * 0.5f);
			min -= offset;
			max += offset;
		}
		
		if (centerMeshOrigo)
		{
			// Center mesh origo within uv
			Vector2 c = new Vector2(Mathf.Max(Mathf.Abs(min.x), Mathf.Abs(max.x)), Mathf.Max(Mathf.Abs(min.y), Mathf.Abs(max.y)));
			// Runs after the square step and replaces its box; min (-1,-3) with max (2,1) gives c
			// (2,3), so the origin lands at UV 0.5.
			min = -c;
			max = c;
		}

		Vector2 s = max - min;
		
		Vector2 invS = new Vector2(1f / s.x, 1f / s.y);
		
		// Calculate uvs
		for (i = 0; i < planePoints.Length; i++)
		{
			// Maps each point to 0..1 within the box.
			planePoints[i].x = (planePoints[i].x - min.x) * invS.x;
			planePoints[i].y = (planePoints[i].y - min.y) * invS.y;
			
			planePoints[i].x = targetStart.x + targetSize.x * planePoints[i].x;
			planePoints[i].y = targetStart.y + targetSize.y * planePoints[i].y;
	
			// With targetStart 0 and targetSize 1, x ends in 0.26..0.27.
			planePoints[i].x = 0.01f * planePoints[i].x + 0.26f;
			planePoints[i].y = 0.01f * planePoints[i].y + 0.38f;
		
		}
		
		// Both outputs reference the same array.
		uvsA = planePoints;
		uvsB = planePoints;
	}
}
