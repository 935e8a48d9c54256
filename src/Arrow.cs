/*
 * Aims the bow from input axes and fires copies of the arrow held on it. On fire, the held arrow
 * clones itself, marks the clone as fired and hands it to physics. It then hides itself and waits
 * arrowDuration seconds before showing again and replaying the pull animation. Fired clones turn
 * to face their velocity each physics step and can home on a target. A static counter shared by
 * every arrow tallies shots until it is reset.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    public float initialVelocity;
    public float arrowDuration = 5.0f;
    public float mouseSensitivity = 1.0f;
    public Transform bow;
    public bool showTrail = true;
    public bool autoTarget;
    public float autoTargetVerticalOffset = 3.0f;
    public GameObject target;

    private bool isFired = false;
    private bool arrowVisible = true;
    private float lastFireTime = 0.0f;

    static private int arrowsFired = 0;

    void Start()
    {
		//Set wrapMode to "once" to get rid of idle animation at start
		//of level 3.
		if (transform.parent != null) {
		    transform.parent.GetComponent<Animation>().wrapMode = WrapMode.Once;
		    transform.parent.GetComponent<Animation>().Play("LongBowFullPull");
		}
	}

    void Update()
    {
        // rotate the bow and arrow
        Vector3 input = new Vector3(-Input.GetAxis("Aim Vertical") * mouseSensitivity * Time.deltaTime, 
                                    Input.GetAxis("Aim Horizontal") * mouseSensitivity * Time.deltaTime, 0);
        bow.Rotate(input);
        // Rotating by minus the current z euler angle cancels any roll that the two axis rotations
        // introduced.
        bow.Rotate(new Vector3(0, 0, -bow.eulerAngles.z));    // don't rotate along the bow axis
		
		// Once the arrow has flown, after a bit of time we have to re-pull the bow and nock
		// a new arrow.
		if ((Time.time - lastFireTime > arrowDuration) && !arrowVisible) {
			SetArrowVisible(true);
		    transform.parent.GetComponent<Animation>().Play("LongBowFullPull");
		}

        // if the fire button is pressed, generate an arrow prefab and fire it 
        if (!isFired && Input.GetAxis("Fire1") != 0 && Time.time - lastFireTime > arrowDuration)
        {
            Transform firedArrow = Instantiate(transform, transform.position, transform.rotation);
            firedArrow.GetComponent<Arrow>().isFired = true;
            firedArrow.GetComponent<Rigidbody>().isKinematic = false;         // untether arrow from the bow
            // Flight runs along -forward, matching the -Vector3.forward used when re-aiming in
            // FixedUpdate.
            firedArrow.GetComponent<Rigidbody>().velocity = initialVelocity * -firedArrow.forward;  // give it a push
            firedArrow.GetComponent<Rigidbody>().useGravity = true;
            if (showTrail)
            {
                firedArrow.GetComponent<TrailRenderer>().enabled = true;    // show a nice trail
            }
            // With the default arrowDuration of 5, this removes the clone after 7.5 seconds.
            Destroy(firedArrow.gameObject, 1.5f * arrowDuration);            // destroys arrow after a bit of time
			
			// Hide the arrow we have, so that it won't fire again. It'll be shown again when the bow full pull triggers a new arrow.
			SetArrowVisible(false);
			lastFireTime = Time.time;
			transform.parent.GetComponent<Animation>().Play("LongBowFire");
			
			transform.GetComponent<AudioSource>().Play();
			
			// Keep track of how many arrows we've fired for counting as the quough:
			arrowsFired++;
		}
    }

    void FixedUpdate()
    {
        // rotate to face the trajectory of the projectile
        if (isFired)
        {
            transform.rotation = Quaternion.FromToRotation(-Vector3.forward, GetComponent<Rigidbody>().velocity);
        }

        // if desired, home in on the target
        if (autoTarget && isFired && target != null)
        {
            float velocity = initialVelocity;
            float rotationSpeed = Mathf.PI;

            Vector3 desiredDirection = target.transform.position - transform.position + autoTargetVerticalOffset * Vector3.up;
            desiredDirection = desiredDirection.normalized * initialVelocity;

            // RotateTowards may turn up to π radians per step, which covers any angle, so the
            // velocity swings straight at the target each step while its speed moves toward
            // initialVelocity. Gravity is switched off so it does not pull the homing arrow down.
            GetComponent<Rigidbody>().velocity = Vector3.RotateTowards(GetComponent<Rigidbody>().velocity, desiredDirection, rotationSpeed, velocity);
            GetComponent<Rigidbody>().useGravity = false;
        }
    }
	
	void SetArrowVisible(bool isVisible) {
		// The renderer of the child named Arrow01 is only touched when the visibility really
		// changes.
		if (arrowVisible != isVisible) {
			arrowVisible = isVisible;
			transform.Find("Arrow01").GetComponent<Renderer>().enabled = isVisible;
		}
	}
	
	void EnteredDeer(AudioClip impactSound) {
        if (isFired && impactSound != null) 
        {
			GetComponent<AudioSource>().PlayOneShot(impactSound);
		}
	}
	
	static public int ArrowsFired() {
		return arrowsFired;
	}

	static public void ResetArrowsFired() {
		arrowsFired = 0;
	}
}
