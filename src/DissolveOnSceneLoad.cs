/*
 * From scene start, lowers a dissolve value on this object's material each frame and stops once it
 * passes a threshold.
 */
using UnityEngine;

/// <summary>
/// Dissolve.cs is the generic script, requiring to store each object as its own material to avoid texture stacking issues.
/// </summary>
public class DissolveOnSceneLoad : MonoBehaviour
{
    public float dissolveSpeed = .1f;
    private float sliceAmount;
    private bool dissolve;

    void Start()
    {
        dissolve = true;
    }

    void Update()
    {
        if (dissolve)
        {
            sliceAmount -= Time.deltaTime * dissolveSpeed;
            // Mathf.Sin(0.9f) is a constant of about 0.783 and sliceAmount starts at 0. The power
            // therefore goes below -0.5 once sliceAmount is under about -1.47, which takes about
            // 14.7 s at speed 0.1.
            transform.GetComponent<Renderer>().material.SetFloat("_DissolvePower", .65f + Mathf.Sin(0.9f) * sliceAmount);
            if (GetComponent<Renderer>().material.GetFloat("_DissolvePower") < -0.5f)
            {
                dissolve = false;
            }
        }
    }


}
