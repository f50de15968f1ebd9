/*
 * Reports whether the agent's navmesh path crosses a plane within the next 2.5 units.
 */
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class DoorClient : MonoBehaviour
{
	private NavMeshAgent navMeshAgent;

	private void Start()
	{
		navMeshAgent = GetComponent<NavMeshAgent>();
	}

	public bool PassingThrough(Vector4 plane)
	{
		NavMeshHit hit;
		navMeshAgent.SamplePathPosition(-1, 2.5f, out hit);
		if (hit.distance == 0f)
		{
			return false;
		}
		Vector3 pathAheadPosition = hit.position;
		Vector3 agentPosition = base.transform.position;
		float aheadSide = Vector3.Dot(pathAheadPosition, plane) + plane.w;
		float agentSide = Vector3.Dot(agentPosition, plane) + plane.w;
		// Opposite signs mean a crossing. For plane (1,0,0,-5), an agent at x=4 gives -1 and a
		// point ahead at x=6 gives 1, so the product is -1.
		return aheadSide * agentSide < 0f;
	}
}
