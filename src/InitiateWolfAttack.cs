/*
 * Stages the wolf fight the first time the player enters this trigger. It traps the player in
 * WolfParalyzeBox, arms the thrown knife with the wolf's KillWolf as its kill action, and turns on
 * the wolf's audio. It then shows two full-screen texts in turn; dismissing the second freezes
 * player movement and starts the wolf along its spline. RestorePlayerSettings undoes the trap and
 * the weapon setup, and KillWolfWithKnife calls it when the wolf dies.
 */
using UnityEngine;

// This script is a part of the wolf prefab


public class InitiateWolfAttack : MonoBehaviour {

    public GameObject wolf;
    /// <summary>
    /// Guards the setup so re-entering the trigger does nothing. It is cleared only after the setup
    /// runs, so it stays true while wolf is unassigned.
    /// </summary>
    private bool firstTime = true;


    string WolfText = "You hear a rabid wolf approaching.\n\n You may need to defend yourself.\n\n";


    string ArmWithKnifeText = "You need to use your knife!\n\nPress the 'b' key to bring up your list of items.\n\nClick 'Use This' to fetch your knife." +
                            "\n\nThen, press the 'Control' key to throw your knife at the wolf!";



    GameHUD hud;
    GameObject wolfParalyzeBox;
    GameObject player;

    void Start() {
        hud = GameHUD.TheGameHUD();

        wolfParalyzeBox = GameObject.Find("WolfParalyzeBox");
        player = GameObject.FindWithTag("Player");

    }


    void OnTriggerEnter(Collider other) {
        // Because it's the player, we don't need to check by component or tag

        if ((firstTime == true) && (wolf != null)) {
            // These callbacks run when each text is dismissed, after the code below has already
            // moved the player. The player is therefore put back in the box again before the
            // second text and before the wolf starts.
            hud.PutFullScreenText(WolfText,
                                  delegate () {

                                      player.transform.position = wolfParalyzeBox.transform.position;

                                      hud.PutFullScreenText(ArmWithKnifeText,
                                                            delegate () {
                                                                player.GetComponent<CharacterMotorModifier>().MotorControlEnable(false);

                                                                player.transform.position = wolfParalyzeBox.transform.position;

                                                                MonoBehaviour.print("Our delegate got executed! Poor delegate...");
                                                                wolf.GetComponent<SWS.splineMove>().StartMove();
                                                            });
                                  }
                                  );




            player.transform.position = wolfParalyzeBox.transform.position;


            // Making the box solid keeps the player inside it until RestorePlayerSettings turns it
            // back into a trigger.
            wolfParalyzeBox.GetComponent<Collider>().isTrigger = false;

            player.GetComponent<WeaponHandler>().SetUpWeaponForKill(wolf.GetComponent<KillWolfWithKnife>().KillWolf,
                                wolf.transform.Find("STANDARD_WOLF_/Knife").gameObject);


            wolf.GetComponent<AudioSource>().enabled = true;

            firstTime = false;

        }
    }


    public void RestorePlayerSettings() {
        player.GetComponent<CharacterMotorModifier>().MotorControlEnable(true);


        wolfParalyzeBox.GetComponent<Collider>().isTrigger = true;


        player.GetComponent<WeaponHandler>().SetUpWeaponForKill(null, null);
    }

    public void SetWolfIdleAnimation() {
        wolf.GetComponent<Animation>().Play("idleNormal");
    }
}
