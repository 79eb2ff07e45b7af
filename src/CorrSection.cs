/*
 * Moves a corridor section backward each frame at Spawner.Speed and lets one of its three floor
 * slots be swapped for an obstacle.
 */
using UnityEngine;

public class CorrSection : MonoBehaviour
{
	public Renderer[] floors;
	public Collider[] floorTrigs;

	private int curObst = 0;

	void LateUpdate()
	{
		transform.Translate(Vector3.back * Spawner.Speed * Time.deltaTime);
	}

	/// <summary>
	/// Slot 0 means no obstacle, and slots 1 to 3 index floors and floorTrigs at pos-1. The
	/// previous slot's floor comes back before the new slot's floor is hidden.
	/// </summary>
	public void SetObstacle(int pos)
	{
		if (pos != curObst)
		{
			if (curObst != 0)
			{
				floors[curObst-1].enabled = true;
				floorTrigs[curObst-1].enabled = false;
                foreach (Renderer r in floorTrigs[curObst-1].GetComponentsInChildren<Renderer>())
                {
                    r.enabled = false;
                }
			}

			curObst = pos;

			if (curObst != 0)
			{
				floors[curObst-1].enabled = false;
				floorTrigs[curObst-1].enabled = true;
                foreach (Renderer r in floorTrigs[curObst - 1].GetComponentsInChildren<Renderer>())
                {
                    r.enabled = true;
                }
			}
		}
	}
}
