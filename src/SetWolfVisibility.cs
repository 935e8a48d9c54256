/*
 * Hides the renderer on the child named Hips when the scene starts and lets callers show or hide
 * it again; SetVisibility relies on Start having cached that child.
 */
using UnityEngine;

//************************************************************************************
//	Set whether or not the player character can be seen
//************************************************************************************

public class SetWolfVisibility : MonoBehaviour
{
	private Transform renderedObject;
	
	void Start ()
	{
		renderedObject = transform.Find ("Hips");
		renderedObject.GetComponent<Renderer>().enabled = false;
	}	
	
	public void SetVisibility (bool isVisible)
	{
		renderedObject.GetComponent<Renderer>().enabled = isVisible;
	}
}
