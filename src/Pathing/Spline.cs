using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathing
{
	/// <summary>
	/// A Catmull-Rom curve through its nodes, whose positions are local to this transform.
	/// Evaluate and EvaluateOrientation take the progress 0..1 along the length; GetPosition,
	/// GetOrientation and GetTangeant take the distance from the first node. Results are in world
	/// space; an orientation looks along the tangent with the nodes' up vector blended.
	/// </summary>
	public class Spline : MonoBehaviour
	{
		[Serializable]
		public class Node
		{
			public Vector3 position;
			public Vector3 up = Vector3.up;
		}

		const int SamplesPerSegment = 16;

		public List<Node> nodes = new List<Node>();

		// World node positions the length table was measured from, and the table itself: the
		// length from the first node at each of SamplesPerSegment samples per segment.
		Vector3[] points;
		float[] lengths;

		public float TotalLength
		{
			get
			{
				Measure();
				return lengths[lengths.Length - 1];
			}
		}

		public Vector3 Evaluate(float progress)
		{
			return GetPosition(progress * TotalLength);
		}

		public Quaternion EvaluateOrientation(float progress)
		{
			return GetOrientation(progress * TotalLength);
		}

		public Vector3 GetPosition(float distance)
		{
			Measure();
			if (points.Length == 0)
				return transform.position;
			if (points.Length == 1)
				return points[0];
			int segment;
			float t;
			Locate(distance, out segment, out t);
			return Curve(segment, t);
		}

		public Vector3 GetTangeant(float distance)
		{
			Measure();
			if (points.Length < 2)
				return transform.forward;
			int segment;
			float t;
			Locate(distance, out segment, out t);
			return Slope(segment, t).normalized;
		}

		public Quaternion GetOrientation(float distance)
		{
			Measure();
			Vector3 up;
			if (nodes.Count == 0)
				up = Vector3.up;
			else if (nodes.Count == 1)
				up = nodes[0].up;
			else
			{
				int segment;
				float t;
				Locate(distance, out segment, out t);
				up = Vector3.Lerp(nodes[segment].up, nodes[segment + 1].up, t);
			}
			return Quaternion.LookRotation(GetTangeant(distance), transform.rotation * up);
		}

		void Measure()
		{
			int count = nodes.Count;
			if (points != null && points.Length == count)
			{
				int same = 0;
				while (same < count && points[same] == transform.TransformPoint(nodes[same].position))
					same++;
				if (same == count)
					return;
			}
			points = new Vector3[count];
			for (int i = 0; i < count; i++)
				points[i] = transform.TransformPoint(nodes[i].position);

			int samples = count < 2 ? 0 : (count - 1) * SamplesPerSegment;
			lengths = new float[samples + 1];
			Vector3 previous = count > 0 ? points[0] : Vector3.zero;
			for (int k = 1; k <= samples; k++)
			{
				int segment = Math.Min(k / SamplesPerSegment, count - 2);
				Vector3 current = Curve(segment, (float)k / SamplesPerSegment - segment);
				lengths[k] = lengths[k - 1] + Vector3.Distance(previous, current);
				previous = current;
			}
		}

		/// <summary>The segment and its parameter t (0..1) at a distance, clamped to the curve.</summary>
		void Locate(float distance, out int segment, out float t)
		{
			distance = Mathf.Clamp(distance, 0f, lengths[lengths.Length - 1]);
			int sample = Array.BinarySearch(lengths, distance);
			float parameter;
			if (sample >= 0)
				parameter = sample;
			else
			{
				sample = ~sample - 1;
				parameter = sample + (distance - lengths[sample]) / (lengths[sample + 1] - lengths[sample]);
			}
			parameter /= SamplesPerSegment;
			segment = Math.Min((int)parameter, points.Length - 2);
			t = parameter - segment;
		}

		/// <summary>Node position k; past either end, the end node mirrored across its neighbour.</summary>
		Vector3 Point(int k)
		{
			int last = points.Length - 1;
			if (k < 0)
				return 2f * points[0] - points[1];
			if (k > last)
				return 2f * points[last] - points[last - 1];
			return points[k];
		}

		Vector3 Curve(int segment, float t)
		{
			Vector3 p0 = Point(segment - 1), p1 = points[segment], p2 = points[segment + 1], p3 = Point(segment + 2);
			return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
		}

		Vector3 Slope(int segment, float t)
		{
			Vector3 p0 = Point(segment - 1), p1 = points[segment], p2 = points[segment + 1], p3 = Point(segment + 2);
			return 0.5f * ((p2 - p0) + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (2f * t) + (3f * p1 - p0 - 3f * p2 + p3) * (3f * t * t));
		}
	}
}
