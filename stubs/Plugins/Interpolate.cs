// Stand-in for the community "Interpolate" script (outside code): Catmull-Rom points through the nodes.
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate
{
	/// <summary>
	/// Yields the first node, then `slices` points for each segment, the last of them on the
	/// segment's end node: 1 + (n - 1) * slices points for n nodes, or 1 + n * slices with `loop`,
	/// which closes back onto the first node. The end segments of an open curve repeat their end
	/// node as the missing neighbour.
	/// </summary>
	public static IEnumerable<Vector3> NewCatmullRom(Vector3[] nodes, int slices, bool loop)
	{
		int n = nodes.Length;
		if (n == 0)
			yield break;
		yield return nodes[0];
		int segments = loop ? n : n - 1;
		for (int i = 0; i < segments; i++)
		{
			Vector3 p0 = nodes[Node(i - 1, n, loop)];
			Vector3 p1 = nodes[i];
			Vector3 p2 = nodes[Node(i + 1, n, loop)];
			Vector3 p3 = nodes[Node(i + 2, n, loop)];
			for (int s = 1; s <= slices; s++)
			{
				float t = (float)s / slices;
				float t2 = t * t;
				float t3 = t2 * t;
				yield return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
			}
		}
	}

	private static int Node(int i, int n, bool loop)
	{
		if (loop)
			return ((i % n) + n) % n;
		return Mathf.Clamp(i, 0, n - 1);
	}
}
