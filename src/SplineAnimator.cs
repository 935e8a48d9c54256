/*
 * Moves and turns this object along the spline each frame, using elapsed time times speed, plus
 * offSet, wrapped into 0 to 1 by wrapMode as the spline parameter.
 */
using UnityEngine;

public class SplineAnimator : MonoBehaviour 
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
        transform.position = spline.GetPositionOnSpline(param);
        transform.rotation = spline.GetOrientationOnSpline(param);
	}
}
