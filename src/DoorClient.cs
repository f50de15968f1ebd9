using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class DoorClient : MonoBehaviour
{
	private NavMeshAgent navMeshAgent;

	private void Start()
	{
		navMeshAgent = GetComponent<NavMeshAgent>();
	}

	/// <summary>
	/// True when the agent's position and a point up to 2.5 units ahead on its path lie strictly on
	/// opposite sides of the plane. Plane xyz is the normal and w the offset.
	/// </summary>
	public bool PassingThrough(Vector4 plane)
	{
		NavMeshHit hit;
		navMeshAgent.SamplePathPosition(-1, 2.5f, out hit);
		// A sample at zero distance is the agent's own spot, so it cannot count as crossing.
		if (hit.distance == 0f)
		{
			return false;
		}
		Vector3 position = hit.position;
		Vector3 position2 = base.transform.position;
		// Dot takes the xyz of the plane, dropping w, which is then added back as the offset.
		float num = Vector3.Dot(position, plane) + plane.w;
		float num2 = Vector3.Dot(position2, plane) + plane.w;
		return num * num2 < 0f;
	}
}
