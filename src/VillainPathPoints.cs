/*
 * On Awake, appends the direct children in hierarchy order to pathPoints, after any entries set in
 * the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class VillainPathPoints : MonoBehaviour
{
	public List<Transform> pathPoints = new List<Transform>();

	void Awake()
	{
		if(transform.childCount != 0)
		{
			for(int i = 0; i < transform.childCount; i++)
			{
				pathPoints.Add(transform.GetChild(i));
			}
		}
	}
}
