using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This script is a part of the wolf prefab


public class KillWolfWithKnife : MonoBehaviour {
    private GameObject knife;
    private Renderer knifeRenderer;

    public AudioClip knifeSound;
    public AudioClip deathSound;

    GameObject attackTrigger;


    private string KilledTheWolfText =
        "You killed the rabid wolf!\n\nIt looks like there is a camp of settlers over on the right." +
        "\nYou ought to go through the wooden gate and investigate." +
        "\nYou might discover something important that your tribe should know!";

    // Use this for initialization
    void Start() {

        knife = transform.Find("STANDARD_WOLF_").Find("Knife").gameObject;
        knifeRenderer = knife.GetComponentInChildren<Renderer>();
        knifeRenderer.enabled = false;


        // To make the wolf lie down in the end
        GetComponent<Animation>().GetClip("dead").wrapMode = WrapMode.ClampForever;

        attackTrigger = GameObject.Find("wolf-attack-collider");

    }

    public void KillWolf() {
        // This function is called by an action set up by WeaponHandler
        // when the player throws the knife

        GetComponent<SWS.splineMove>().Stop();
        knifeRenderer.enabled = true;


        GetComponent<Animation>().Stop();
        GetComponent<Animation>().Play("death");
        GetComponent<Animation>().PlayQueued("dead");

        GetComponent<AudioSource>().Stop();
        GetComponent<AudioSource>().PlayOneShot(knifeSound);
        GetComponent<AudioSource>().PlayOneShot(deathSound);

        GetComponent<Animation>().clip = GetComponent<Animation>().GetClip("dead");

        attackTrigger.GetComponent<InitiateWolfAttack>().RestorePlayerSettings();



        // So we know the wolf is dead after establishment quests
        GameState.TheState().pitJumpingStage = GameState.PitJumpingStage.PastWolf;

        StartCoroutine(ShowKilledTheWolfText());
    }

    private IEnumerator ShowKilledTheWolfText() {
        yield return new WaitForSeconds(2.5f);

        GameHUD.TheGameHUD().PutFullScreenText(KilledTheWolfText, null);
    }
}
