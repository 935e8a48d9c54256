/*
 * Forwards mouse-ups on a flower bunch to the FlowerPickStation.
 */
using UnityEngine;

public class ClickOnFlowerBunch : MonoBehaviour
{
    // The flower bunch scripts send their clicks to the flower pick station
    public Transform flowerPickStation;

    void OnMouseUp()
    {
	Debug.Log("Saw mouse up");
	// This object's tag is passed on as the bunch's identifier.
	flowerPickStation.GetComponent<FlowerPickStation>().ClickedOnBunch(gameObject.tag);
    }
}
