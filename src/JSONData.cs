/*
 * Holds game save data as a tree of Hashtables and ArrayLists under one root Hashtable, and
 * converts it to and from JSON text. Indexing by key hands out JSONItem cursors into the root,
 * which create missing branches as they are walked. Checkpoint first runs every registered saver
 * so each can write its state into the tree, then encodes the tree. Restore replaces the tree from
 * JSON and then runs every registered restorer.
 */
using System.Collections;
using Procurios.Public;
using UnityEngine;


public class JSONData {


    Hashtable masterDictionary = new Hashtable();

    private event Saver SaveState;
    private event Restorer RestoreState;


    public JSONData() { }

    public JSONData(string JSONString) {
        Debug.Log(JSONString);
        Restore(JSONString);
    }

    private Hashtable GetDictionaryForKey(string key)
    {
        if (masterDictionary.ContainsKey(key))
        {
            return masterDictionary[key] as Hashtable;
        }
        Hashtable newDictionary = new Hashtable();
        masterDictionary[key] = newDictionary;
        return newDictionary;
    }


    public bool HasKey(string key) {
        return masterDictionary.ContainsKey(key);
    }

    public JSONItem At(string key) {
        return new JSONItem(masterDictionary, key);
    }

    public JSONItem this[string key] {
        get {
            return At(key);
        }
    }

    private bool RestoreDictionaryFromJSON(string JSONString) {
        Debug.Log(JSONString);
        object dict = JSON.JsonDecode(JSONString);
        // If the text does not decode, the current tree is kept and Restore does not run the
        // restorers.
        if (dict == null) {
            return false;
        }
        else {
            masterDictionary = dict as Hashtable;
            return true;
        }
    }

    private string EncodeMasterDictionary() {
        return JSON.JsonEncode(masterDictionary);
    }

    public string Checkpoint() {
        if (SaveState != null) {
            SaveState(this);
        }
        return EncodeMasterDictionary();
    }

    public void Restore(string JSONString) {
        if (RestoreDictionaryFromJSON(JSONString) && RestoreState != null) {
            RestoreState(this);
        }
    }

    public void AddSaverDelegate(Saver saver) {
        SaveState += saver;
    }

    public void AddRestorerDelegate(Restorer restorer) {
        RestoreState += restorer;
    }

    public void RemoveSaverDelegate(Saver saver) {
        SaveState -= saver;
    }

    public void RemoveRestorerDelegate(Restorer restorer) {
        RestoreState -= restorer;
    }

    public delegate void Saver(JSONData dict);
    public delegate void Restorer(JSONData dict);
}
