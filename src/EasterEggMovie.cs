/*
 * Hidden easter egg. When the player or horse enters the trigger and triggerTest passes (or
 * alwaysTrigger is set), it shows triggerMessage and arms the click proxy so that a click opens
 * movieURL.
 */
using UnityEngine;

public class EasterEggMovie : MonoBehaviour
{
    public string movieURL;
    public ColliderProxy mouseClickProxy;
    [Multiline]
    public string triggerMessage;
    public delegate bool TriggerTestDelegate();
    public TriggerTestDelegate triggerTest;
    public bool alwaysTrigger;

    bool foundEgg = false;
    bool playedMovie = false;

    void OnTriggerEnter (Collider other)
    {
        if (other.CompareTag("Player") || other.CompareTag("horse"))
        {
            // foundEgg blocks the test after the first success, but alwaysTrigger still re-arms
            // the egg on each entry.
            bool testResult = foundEgg == false && TriggerTest();
            if (alwaysTrigger || testResult)
            {
                foundEgg = true;
                TriggerAction();
            }
        }
    }

    bool TriggerTest()
    {
       // With no delegate assigned the test fails, so only alwaysTrigger can fire the egg.
       return triggerTest != null && triggerTest();
    }

    void TriggerAction()
    {
        if (mouseClickProxy)
        {
            mouseClickProxy.onMouseDown = MouseClickAction;
            GameHUD.ShowMessage(triggerMessage);
        }
    }

    void MouseClickAction()
    {
        // playedMovie limits the page load to the first click.
        if (playedMovie == false)
        {
            GameController.controller.GoToPage(movieURL);
            playedMovie = true;
        }
    }

}
