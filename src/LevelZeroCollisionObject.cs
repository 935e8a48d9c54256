using UnityEngine;

/// <summary>
/// Attach this script to a Trigger
/// </summary>
public class LevelZeroCollisionObject : MonoBehaviour
{
	public string objectName;
	
	void OnTriggerEnter(Collider other)
	{
		Debug.Log("Trigger entered: " + other.name);
		if (other.CompareTag("level0player")) {
			LevelZeroPlayer player = other.GetComponent<LevelZeroPlayer>();
			if (player != null) {
				player.CollidedWith(objectName);
			}
		}
	}
}
