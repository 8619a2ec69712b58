/*
 * Spawns numCones copies of the cone prefab in a row along x (x = 1 to numCones, with y and z at
 * 1). With useRigidbodes set, it also launches them all upward and spins them.
 */
using UnityEngine;

public class ConeTester: MonoBehaviour
{
	public PassiveObstacle cone;
	public int numCones = 100;
	public bool useRigidbodes;

	PassiveObstacle[] cones;
	Rigidbody[] rbs;

	void Start()
	{
		cones = new PassiveObstacle[numCones];

		if (useRigidbodes)
		{
			rbs = new Rigidbody[numCones];

			for(int i = 0; i < numCones; i++)
			{
				cones[i] = Instantiate(cone, new Vector3(i + 1, 1.0f, 1.0f), Quaternion.identity) as PassiveObstacle;
				rbs[i] = cones[i].GetComponent<Rigidbody>();
			}
		}
		else
		{
			for(int i = 0; i < numCones; i++)
			{
				cones[i] = Instantiate(cone, new Vector3(i + 1, 1.0f, 1.0f), Quaternion.identity) as PassiveObstacle;
			}
		}

		if(useRigidbodes)
		{
			// One torque is drawn and shared by every cone; the int overload of Random.Range gives
			// whole values from -180 to 179.
			Vector3 torque = new Vector3(Random.Range(-180, 180), Random.Range(-180, 180), Random.Range(-180, 180));

			for(int i = 0; i < rbs.Length; i++)
			{
				// VelocityChange ignores mass, so every cone leaves with the same upward speed of
				// 2.
				rbs[i].AddForce(Vector3.up * 2.0f, ForceMode.VelocityChange);

				rbs[i].AddTorque(torque);
			}
		}
	}
}
