/*
 * Keeps the pressed state of a panel of on-screen buttons, and of any string-named keys, for other
 * scripts to query each frame. UI event callbacks (the Up and Down methods) write the state, and
 * the query methods read it. The fixed buttons are seeded as released in Start. A named key is
 * created only when it is first pressed or queried. KeyDown also raises a one-shot flag, which
 * IsButtonKeyOneShot clears when it reads it. The Forward button also records the time it went
 * down, so its hold duration can be measured.
 */
using UnityEngine;
using System.Collections.Generic;

// called by the EventListeners on the panel of buttons
// sets a flag for whether or not a button is pressed 
// then it can be queried by script to take action accordingly

public class ButtonControls : MonoBehaviour
{
    public enum Buttons
    {
        Left,
        Right,
        Forward,
        Fire,
        Jump
    };

    Dictionary<Buttons, bool> buttons = new Dictionary<Buttons, bool> ();
    Dictionary<Buttons, bool> buttonOneShot = new Dictionary<Buttons, bool> ();
    Dictionary<Buttons, string> buttonNames = new Dictionary<Buttons, string> ();

    Dictionary<string, bool> keys = new Dictionary<string, bool> ();
    Dictionary<string, bool> keysOneShot = new Dictionary<string, bool> ();

    /// <summary>
    /// Set to Time.time by ForwardDown and reset to 0 by ForwardUp.
    /// </summary>
    public float timeForButtonDown;

    /// <summary>
    /// This must run before any button is queried. IsButtonPressed reads through the indexer and
    /// throws for a button that has not been added yet.
    /// </summary>
    void Start()
    {
        buttons.Add (Buttons.Left, false);
        buttons.Add (Buttons.Right, false);
        buttons.Add (Buttons.Forward, false);
        buttons.Add (Buttons.Fire, false);
        buttons.Add (Buttons.Jump, false);

        buttonNames.Add(Buttons.Left, "Left Button");
        buttonNames.Add(Buttons.Right, "Right Button");
        buttonNames.Add(Buttons.Forward, "Forward Button");
        buttonNames.Add(Buttons.Fire, "Fire Button");
        buttonNames.Add(Buttons.Jump, "Jump Button");

    }

    public void LeftUp()
    {
        buttons [Buttons.Left] = false;
    }

    public void LeftDown()
    {
        buttons [Buttons.Left] = true;
    }

    public void RightUp()
    {
        buttons [Buttons.Right] = false;
    }

    public void RightDown()
    {
        buttons[Buttons.Right] = true;
    }

    public void ForwardUp()
    {
        buttons[Buttons.Forward] = false;
        timeForButtonDown = 0;
    }

    public void ForwardDown()
    {
        buttons[Buttons.Forward] = true;
        timeForButtonDown = Time.time;
    }

    /// <summary>
    /// Reports how long Forward has been held. For example, pressed at 3.0 s and read at 4.5 s
    /// gives 1.5. It returns 0 whenever Forward is up.
    /// </summary>
    public float TimeSinceForwardDown()
    {
        if (buttons [Buttons.Forward])
            return Time.time - timeForButtonDown;
        else
            return 0;
    }

    public void FireUp()
    {
        buttons[Buttons.Fire] = false;
    }

    public void FireDown()
    {
        buttons[Buttons.Fire] = true;
    }

    public void JumpUp()
    {
        buttons[Buttons.Jump] = false;
    }

    public void JumpDown()
    {
        buttons[Buttons.Jump] = true;
    }

    public void KeyUp(string key)
    {
        keys[key] = false;
    }

    /// <summary>
    /// Sets the one-shot flag on every press, even if an earlier press was never consumed. Several
    /// presses before a query therefore count as one.
    /// </summary>
    public void KeyDown(string key)
    {
            keys[key] = true;
            keysOneShot[key] = true;
    }

    public bool IsButtonPressed(Buttons b)
    {
        return buttons [b];
    }

    /// <summary>
    /// Querying a key that has never been pressed inserts it as released, so an unknown name reads
    /// as false rather than throwing.
    /// </summary>
    public bool IsButtonKeyPressed(string key)
    {
        if (keys.ContainsKey(key))
        {
            return keys[key];
        }
        else
        {
            keys[key] = false;
            return false;
        }
    }

    /// <summary>
    /// Returns true once per press and clears the flag. It still returns true if the key was
    /// released before the query.
    /// </summary>
    public bool IsButtonKeyOneShot(string key)
    {
        if (keysOneShot.ContainsKey(key))
        {
            if (keysOneShot[key])
            {
                keysOneShot[key] = false;
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    
    public void ButtonEnable(Buttons btn)
    {

        // The child is looked up by its display name from buttonNames. If no child has that name,
        // Find returns null and nothing is changed.
        Transform child = transform.Find(buttonNames[btn]);
        GameObject childObject = child?.gameObject;

        if (childObject != null)
            childObject.GetComponent<UnityEngine.UI.Image>().enabled = true;
    }
    public void ButtonDisable(Buttons btn)
    {
        Transform child = transform.Find(buttonNames[btn]);
        GameObject childObject = child?.gameObject;

        if (childObject != null)
            childObject.GetComponent<UnityEngine.UI.Image>().enabled = false;

    }

    /// <summary>
    /// Lists the held buttons in dictionary enumeration order. For example, Left and Fire held
    /// gives "Buttons pressed: Left Fire". With nothing held it returns an empty string.
    /// </summary>
    public string ButtonsPressed()
    {
        string buttonStr = "";
        foreach (Buttons key in buttons.Keys)
        {
            if (buttons[key])
            {
                buttonStr += " ";
                buttonStr += key.ToString();
            }
        }

        if (buttonStr != "")
        {
            buttonStr = "Buttons pressed:" + buttonStr;
        }

        return buttonStr;
    }

}
