/*
 * Axis-aligned box over dvec3 points, with null standing for the empty box. Every operator and
 * factory here treats a null box as empty, so adding a point to null starts a box at that point.
 * Boxes are never changed after creation; growing, translating and transforming each return a new
 * instance.
 */
using System;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools
{
	public class BoundingBox
	{
		/// <summary>
		/// Empty is null, and no == operator is overloaded, so comparing with Empty is a reference
		/// null check. Instance members such as ToTuple must not be called on it.
		/// </summary>
		public static BoundingBox Empty => null;
		
		public dvec3 Minimum { get; init; }
		public dvec3 Maximum { get; init; }
		
		public static BoundingBox operator +(BoundingBox box, dvec3 point)
		{
			if (box == Empty)
				return new BoundingBox { Minimum = point, Maximum = point };
			
			return new BoundingBox
			{
				Minimum = dvec3.Min(box.Minimum, point),
				Maximum = dvec3.Max(box.Maximum, point),
			};
		}
		
		/// <summary>
		/// Union of two boxes; when one side is empty, the other box itself is returned, not a
		/// copy.
		/// </summary>
		public static BoundingBox operator +(BoundingBox a, BoundingBox b)
		{
			if (a == Empty)
				return b;
			
			if (b == Empty)
				return a;
			
			return new BoundingBox
			{
				Minimum = dvec3.Min(a.Minimum, b.Minimum),
				Maximum = dvec3.Max(a.Maximum, b.Maximum),
			};
		}
		
		/// <summary>
		/// Points (1,5,0) and (3,2,4) give Minimum (1,2,0) and Maximum (3,5,4). No points gives
		/// Empty.
		/// </summary>
		public static BoundingBox Create(params dvec3[] points)
		{
			if (points.Length == 0)
				return Empty;
			
			dvec3 min = points[0];
			dvec3 max = min;
			
			for (int i = 1; i < points.Length; i++)
			{
				dvec3 p = points[i];
				min = dvec3.Min(min, p);
				max = dvec3.Max(max, p);
			}
			
			return new BoundingBox
			{
				Minimum = min,
				Maximum = max
			};
		}
		
		public static BoundingBox Create(dmat4 m, params dvec3[] points)
		{
			// Each point is multiplied as a position with w set to 1, so translation in m applies;
			// the resulting w is then dropped without dividing by it.
			return Create(Array.ConvertAll(points, x => (m * new dvec4(x, 1)).xyz));
		}

		public Tuple<dvec3, dvec3> ToTuple()
		{
			return new Tuple<dvec3, dvec3>(Minimum, Maximum);
		}

		public static BoundingBox Translate(BoundingBox box, dvec3 v)
		{
			if (box == Empty)
				return Empty;
			
			return new BoundingBox
			{
				Minimum = box.Minimum + v,
				Maximum = box.Maximum + v,
			};
		}

		public static BoundingBox Transform(BoundingBox box, dmat4 m)
		{
			if (box == Empty)
				return Empty;

			// All eight corners are transformed and enclosed again, so rotating a box yields the
			// possibly larger axis-aligned box around the rotated corners.
			return Create(m, box.GetCorners());
		}

		private dvec3[] GetCorners()
		{
			return new dvec3[]
			{
				Minimum,
				new(Minimum.x, Minimum.y, Maximum.z),
				new(Minimum.x, Maximum.y, Minimum.z),
				new(Minimum.x, Maximum.y, Maximum.z),
				new(Maximum.x, Minimum.y, Minimum.z),
				new(Maximum.x, Minimum.y, Maximum.z),
				new(Maximum.x, Maximum.y, Minimum.z),
				Maximum
			};
		}
	}
}
