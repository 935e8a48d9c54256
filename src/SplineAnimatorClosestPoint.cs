/*
 * Keeps this object on the spline at the point closest to the target, shifted by offset and
 * wrapped into 0 to 1. iterations is passed to the closest-point search, and nothing moves until
 * target and spline are both set.
 */
using UnityEngine;

public class SplineAnimatorClosestPoint : MonoBehaviour {
    public Spline spline;

    public Transform target;
    public WrapMode wMode = WrapMode.Loop;
    public int iterations = 5;
    public float diff = 0.5f;
    public float offset = 0;

    void Update()
    {
        if (target == null || spline == null)
            return;

        float param = SplineUtilities.SplineUtils.WrapValue(spline.GetClosestPointParam(target.position, iterations) + offset, 0, 1, wMode);
        transform.position = spline.GetPositionOnSpline(param);
        transform.rotation = spline.GetOrientationOnSpline(param);
    }

}
