// Stand-in for the studio's TelraTia.Math.Line: a 2D segment from P1 to P2.
// Written from the game's calls, not from the original library.
using UnityEngine;

namespace TelraTia.Math
{
	public class Line
	{
		public Line(Vector2 p1, Vector2 p2)
		{
			P1 = p1;
			P2 = p2;
		}

		public Vector2 P1 { get; }

		public Vector2 P2 { get; set; }

		/// <summary>
		/// The x of the line through P1 and P2 at height y (P1.x for a level line).
		/// </summary>
		public float GetX(float y)
		{
			float dy = P2.y - P1.y;
			return (dy == 0.0f) ? P1.x : P1.x + (y - P1.y) * (P2.x - P1.x) / dy;
		}

		/// <summary>
		/// The dot product of the two direction vectors (P2 - P1), not normalized: the game only reads
		/// its sign.
		/// </summary>
		public static float Dot(Line first, Line second)
		{
			return (first.P2.x - first.P1.x) * (second.P2.x - second.P1.x) + (first.P2.y - first.P1.y) * (second.P2.y - second.P1.y);
		}
	}
}
