/*
 * Runs a counting loop of numLoops iterations every frame and does nothing else.
 */
using UnityEngine;

public class EmptyGameLogic : MonoBehaviour
{
	public int numLoops = 10;

	void Start ()
	{
	}

	void Update ()
	{
		int counter = 0;
		for (int i = 0; i < numLoops; i++)
		{
			counter++;
		}
	}
}
