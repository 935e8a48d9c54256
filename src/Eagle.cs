/*
 * Runs a one-off eagle fly-by. When the player enters the path trigger and either the bison-hunt
 * task is completed or alwaysTrigger is set, a HUD message is shown; its callback freezes the
 * player at a fixed viewpoint and calls StartGlide. Update then moves the eagle along the spline
 * at glideSpeed distance units per second, starts the landing animation once landParam is passed,
 * and at the end of the path calls EndOfSequence, which lets a click on the eagle open a web page.
 * AfterEagleMovie, registered as a resume hook, gives control back and hides the eagle and both
 * colliders.
 */
using UnityEngine;

public class Eagle : MonoBehaviour {

    public float glideSpeed = 1.0f;
    public float landParam = 0.9f;
    public AudioClip eagleScreech;
    /// <summary>
    /// Added to the spline position on every glide frame; EagleAnimateRoot sets it when the landing
    /// animation starts, and StartGlide zeroes it.
    /// </summary>
    Vector3 positionOffset = new Vector3(0, 0, 0 );
    public bool gliding;
    public bool startGliding;
    public bool alwaysTrigger = false;

    string eagleMsg = "Stop and Listen! An eagle is approaching!";

    GameObject eagle;
    GameObject eagleModel;
    Renderer eagleRenderer;

    ColliderProxy eagleMouseclickProxy;
    ColliderProxy eaglePathTriggerProxy;

    Spline eaglePath;
    Transform playerPosition;

    bool landing;
    Animator anim;
    GameObject player;

    /// <summary>
    /// Normalised position along the glide path, 0 at the start and clamped to 1 at the end.
    /// </summary>
    float pathParam;

	// Use this for initialization
	void Start ()
    {
        eagle = transform.Find("Eagle Frame").gameObject;
        eagleModel = eagle.transform.Find("Eagle_Flap").gameObject;
        eaglePath = transform.Find("Eagle Glide Path").GetComponent<Spline>();

        anim = eagleModel.GetComponent<Animator>();
        // The renderer starts hidden, so the eagle only appears once a glide starts.
        eagleRenderer = GetComponentInChildren<Renderer>();
        if (eagleRenderer != null)
        {
            eagleRenderer.enabled = false;
        }

        eagleMouseclickProxy = transform.Find("Eagle Frame/Eagle Collider").GetComponent<ColliderProxy>();
        eaglePathTriggerProxy = transform.Find("Eagle Trigger Collider").GetComponent<ColliderProxy>();
        // Start has to assign this callback before the player can reach the trigger, or
        // EaglePathTrigger never runs.
        eaglePathTriggerProxy.onTriggerEnter = EaglePathTrigger;

        player = GameObject.FindWithTag("Player");
        playerPosition = transform.Find("FP Position");
    }
	
	// Update is called once per frame
	void Update ()
    {
		// startGliding is a one-shot flag, cleared here so that setting it starts a single glide.
		if (startGliding)
        {
            startGliding = false;
            StartGlide();
        }

        if (gliding)
        {
            // Speed stays constant along the curve: the parameter is turned into a distance,
            // glideSpeed × deltaTime is added, and the result is turned back into a parameter. For
            // example, glideSpeed 1 at 50 fps adds 0.02 distance per frame, however the spline
            // parameter is spaced.
            float gliderDistance = glideSpeed * Time.deltaTime;
            float degrees = eaglePath.ConvertNormalizedParameterToDistance(pathParam);
            degrees += gliderDistance;
            pathParam = eaglePath.ConvertDistanceToNormalizedParameter(degrees);

            // The landing flag keeps the Land trigger from firing on every frame after landParam
            // (0.9 by default) is passed.
            if ((pathParam >= landParam) && (!landing))
            {
                landing = true;
                anim.SetTrigger("Land");
                anim.SetBool("Landing", true);
            }

            // Clamping to 1 before positioning keeps the eagle at the path end on the frame that
            // overshoots. Clearing gliding makes EndOfSequence run once.
            if (pathParam > 1)
            {
                pathParam = 1;
                gliding = false;
                EndOfSequence();
            }

            eagle.transform.position = eaglePath.GetPositionOnSpline(pathParam) + positionOffset;
            eagle.transform.rotation = eaglePath.GetOrientationOnSpline(pathParam);

        }

    }


    public void StartGlide()
    {

        // The offset is reset so that a previous landing offset does not shift a new glide.
        positionOffset = Vector3.zero;
        eagle.transform.position = eaglePath.GetPositionOnSpline(0);
        eagle.transform.rotation = eaglePath.GetOrientationOnSpline(0);
        eagleRenderer.enabled = true;

        gliding = true;
        pathParam = 0;

        landing = false;

        anim.Play("Flying");

        PlayEagleScreech();
        // Together with the call just above, the screech plays at 0, 5 and 10 seconds after the
        // glide starts.
        Invoke("PlayEagleScreech", 5);
        Invoke("PlayEagleScreech", 10);

    }

    void PlayEagleScreech()
    {
        if (eagleScreech != null)
        {
            GetComponent<AudioSource>().PlayOneShot(eagleScreech);
        }
    }


    public void SetPositionOffset(Vector3 newOffset)
    {
        positionOffset = newOffset;
        Debug.Log("Eagle script: position offset changed to " + positionOffset);
    }

    void EndOfSequence()
    {
        GetComponent<AudioSource>().Play();
        if (eagleMouseclickProxy != null)
        {
            // A click on the eagle opens the movie page only after the glide has finished.
            eagleMouseclickProxy.onMouseDown = PlayEagleMovie;
        }
    }

    void PlayEagleMovie()
    {
        // The hook runs when the web view resumes and undoes the locked player state.
        WebPlayerMessageScript.AddResumeHook(AfterEagleMovie);
        GameController.controller.GoToPage("eagle_pits_easteregg.html");
    }

    void AfterEagleMovie()
    {
        player.GetComponent<CharacterMotorModifier>().MotorControlEnable(true);
        eagleRenderer.enabled = false;
        eagleMouseclickProxy.SetColliderEnabled(false);
        eaglePathTriggerProxy.SetColliderEnabled(false);
    }

    void EaglePathTrigger(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (GameState.TheState().GetTaskCompleted("bison-hunt") || alwaysTrigger)
            {
                // Nothing happens until the message callback runs. It then locks movement, moves
                // the player to the FP Position viewpoint, zooms the camera and starts the glide.
                GameHUD.ShowMessage(eagleMsg, delegate ()
                {
                    player.GetComponent<CharacterMotorModifier>().MotorControlEnable(false);
                    player.transform.position = playerPosition.position;
                    player.transform.rotation = playerPosition.rotation;
                    player.GetComponentInChildren<ZoomPeriod>().ZoomTo(120, 13);

                    StartGlide();

                });
            }
        }
    }

}
