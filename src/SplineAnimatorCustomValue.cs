/*
 * Moves along the spline like SplineAnimator and also tints the material by the spline's custom
 * value at the same parameter: 0 gives red, 1 gives blue, and 0.5 an even mix.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class SplineAnimatorCustomValue : MonoBehaviour 
{
    public Spline spline;
    public WrapMode wrapMode = WrapMode.Loop;
    public float speed = 1.0f;
    public float offSet = 0;
    public float passedTime = 0;

	void Update () 
    {
        passedTime += Time.deltaTime * speed;
        float param = SplineUtilities.SplineUtils.WrapValue(passedTime + offSet, 0, 1, wrapMode);
        float customValue = spline.GetCustomValueOnSpline(param);
        transform.position = spline.GetPositionOnSpline(param);
        transform.rotation = spline.GetOrientationOnSpline(param);
        // Renderer.material gives this object its own material copy, so other objects that share
        // the material keep their color.
        GetComponent<Renderer>().material.color = Color.red * (1-customValue) + Color.blue * customValue;
	}
}
