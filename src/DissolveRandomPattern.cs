/*
 * At Awake, gives this object's dissolve texture a random offset between 1 and 10 on each axis, so
 * that objects dissolve in different patterns.
 */
using UnityEngine;

/// <summary>
/// Extra Script to have each barrel with a random noise image on the dissolve display
/// </summary>
public class DissolveRandomPattern : MonoBehaviour
{
    void Awake()
    {
        transform.GetComponent<Renderer>().material.SetTextureOffset("_DissolveTex", new Vector2(Random.Range(1f, 10f), Random.Range(1f, 10f)));
    }


}
