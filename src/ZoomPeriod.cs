/*
 * Zooms the camera for a while: ZoomTo saves the current field of view and applies the new one,
 * and Update puts the saved value back once the period runs out.
 */
using UnityEngine;

public class ZoomPeriod : MonoBehaviour {

    private float initialFieldOfView;
    private Camera camera;
    private bool counting;
    private float timeLeft;

    void Start () 
    {
        camera = GetComponent<Camera>();
    }

    void Update () 
    {
        if(counting)
        {
            timeLeft -= Time.deltaTime;
            if(timeLeft <= 0)
            {
                camera.fieldOfView = initialFieldOfView;
                counting = false;
            }
        }
    }

    public void ZoomTo(float fieldOfView, float period)
    {
        // A second call before the period ends keeps the value saved first and restarts the timer.
        if (!counting)
        {
            initialFieldOfView = camera.fieldOfView;
        }
        camera.fieldOfView = fieldOfView;
        counting = true;
        timeLeft = period;
    }
}
