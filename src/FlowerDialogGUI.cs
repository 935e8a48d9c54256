/*
 * Drives a small flower-picking dialog from OnGUI as a state machine. ClickedOnBunch compares the
 * clicked id with correctBunchID and sets a right or wrong state, and OnGUI shows the matching
 * prompt. For the correct bunch it asks the HUD for a typed count. An integer reply starts
 * PickFlowers on this object, with a callback that updates the HUD counter, and moves the dialog
 * to picking. Nothing is drawn while this object's renderer is not visible.
 */
using UnityEngine;

public class FlowerDialogGUI : MonoBehaviour {
    /// <summary>
    /// In waitingForReply, picking and done OnGUI shows nothing new; from those states only
    /// ClickedOnBunch changes the state.
    /// </summary>
    enum FlowerDialogState {initial, wrongChoice, getFlowerCount, picking, waitingForReply, done};
    public GUISkin dialogSkin;
    
    public float promptWidth = 400;
    public float promptHeight = 20;
    public float marginBottom = 20;
    public float counterWidth = 256;
    public float counterHeight = 128;
    public float counterMargin = 20;
    public GameHUD gameHUD;
    public Texture counterImage;

    FlowerDialogState flowerDialogState;

    public string correctBunchID = "purple_coneflower";
    
    void OnGUI () {

        if (!GetComponent<Renderer>().isVisible) return;

        int numberOfFlowers = 0;
        
        if (dialogSkin != null)
        {
            GUI.skin = dialogSkin;
        }

        switch(flowerDialogState)
        {
            case FlowerDialogState.initial:
                gameHUD.SetPromptText("Welcome. Click on the flower bunch you are looking for.");
                break;

            case FlowerDialogState.wrongChoice:
                gameHUD.SetPromptText("Incorrect Please try again.");
                break;

            case FlowerDialogState.getFlowerCount:
                gameHUD.SetPromptText("Correct. How many flowers do you want to pick?");

                gameHUD.RequestReply(delegate (string reply)
                {

                    // Any integer, including a negative one, is accepted. Text that does not parse
                    // returns false and starts no picking.
                    bool accepted = int.TryParse(reply, out numberOfFlowers);

                    if (accepted)
                    {
                        GetComponent<PickFlowers>().PickFlowersWithCount(numberOfFlowers, delegate (int i)
                        {
                            gameHUD.SetCounterValue(i);
                        });
                        flowerDialogState = FlowerDialogState.picking;
                        gameHUD.ShowCounter(counterImage, 0);
                    }

                    return accepted;
                }, "Type Here");

                // Set after the request so that later OnGUI passes do not issue it again.
                flowerDialogState = FlowerDialogState.waitingForReply;

                break;

            case FlowerDialogState.picking:
                break;

            case FlowerDialogState.done:
                break;

            case FlowerDialogState.waitingForReply:
                break;
        }
    }

    public void ClickedOnBunch(string id)
    {
        if (id == correctBunchID)
        {
            flowerDialogState = FlowerDialogState.getFlowerCount;
        } else
        {
            flowerDialogState = FlowerDialogState.wrongChoice;
        }
    }
}
