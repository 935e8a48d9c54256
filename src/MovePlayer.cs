using UnityEngine;

public class MovePlayer : MonoBehaviour
{
	/// <summary>
	/// Moves the player to the marker.
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="useRotation">If set to <c>true</c> use the rotation of the marker's transform.</param>
	public void MovePlayerToObject(GameObject obj, bool useRotation = true)
	{
		this.transform.position = obj.transform.position;
		
		if(useRotation) {
			this.transform.rotation = obj.transform.rotation;
		}		
	}
	
	/// <summary>
	/// Moves the player to the marker named objName. 
	/// The object must be active in the scene.
	/// </summary>
	/// <param name="objName">Object name.</param>
	/// <param name="useRotation">If set to <c>true</c> use rotation.</param>
	public void MovePlayerToMarker(string objName, bool useRotation = true)
	{
		GameObject obj = GameObject.Find(objName);
		
		if(obj != null) {
			MovePlayerToObject(obj, useRotation);
		}
	}
}
