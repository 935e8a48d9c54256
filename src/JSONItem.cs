/*
 * A cursor into a JSONData tree that remembers a container, a Hashtable or an ArrayList, and a key
 * or index in it; that slot need not exist yet. At descends one level and creates a missing child
 * Hashtable or ArrayList in that slot, so a chain like data["player"]["pos"].SetVector3(v) builds
 * the path on first use. Set writes the slot, and the typed getters read it, falling back to 0,
 * false or null when the value is missing or of another kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class JSONItem {

    /// <summary>
    /// Pairs a Hashtable with a string key or an ArrayList with an int index. With any other
    /// pairing, At and GetObject return null, the getters return defaults and Set does nothing.
    /// </summary>
    object container;
    object lastKey;

    public JSONItem(object argContainer, object argLastKey) {
        container = argContainer;
        lastKey = argLastKey;
    }

    public JSONItem At(string key) {
        if (container is Hashtable && lastKey is string) {
            Hashtable containerAsHashtable = container as Hashtable;
            string lastKeyAsString = lastKey as String;
            Hashtable resultContainer;
            if (containerAsHashtable.ContainsKey(lastKeyAsString)) {
                // If the existing value is not a Hashtable, the result is a cursor with a null
                // container, whose reads return defaults and whose writes do nothing.
                resultContainer = containerAsHashtable[lastKeyAsString] as Hashtable;
            }
            else {
                resultContainer = new Hashtable();
                containerAsHashtable[lastKeyAsString] = resultContainer;
            }
            return new JSONItem(resultContainer, key);
        }
        else if (container is ArrayList && lastKey is int) {
            ArrayList containerAsArrayList = container as ArrayList;
            int lastKeyAsInt = (int)lastKey;
            Hashtable resultContainer;
            // For lists, an existing index is reused, the index equal to Count appends a new
            // Hashtable, and any larger index returns null. Example: in a list of 2, index 2
            // appends and index 3 gives null.
            if (lastKeyAsInt < containerAsArrayList.Count) {
                resultContainer = containerAsArrayList[lastKeyAsInt] as Hashtable;
            }
            else if (lastKeyAsInt == containerAsArrayList.Count) {
                resultContainer = new Hashtable();
                containerAsArrayList.Add(resultContainer);
            }
            else
                return null;
            return new JSONItem(resultContainer, key);
        }
        else
            return null;
    }

    public JSONItem At(int index) {
        if (container is Hashtable && lastKey is string) {
            Hashtable containerAsHashtable = container as Hashtable;
            string lastKeyAsString = lastKey as String;
            ArrayList resultContainer;
            if (containerAsHashtable.ContainsKey(lastKeyAsString)) {
                resultContainer = containerAsHashtable[lastKeyAsString] as ArrayList;
            }
            else {
                resultContainer = new ArrayList();
                containerAsHashtable[lastKeyAsString] = resultContainer;
            }
            // -1 means the next free position. For a list of 3 it becomes 3, so a following Set
            // appends.
            if (index == -1) {
                index = resultContainer.Count;
            }
            return new JSONItem(resultContainer, index);
        }
        else if (container is ArrayList && lastKey is int) {
            ArrayList containerAsArrayList = container as ArrayList;
            int lastKeyAsInt = (int)lastKey;
            ArrayList resultContainer;
            if (lastKeyAsInt < containerAsArrayList.Count) {
                resultContainer = containerAsArrayList[lastKeyAsInt] as ArrayList;
            }
            else if (lastKeyAsInt == containerAsArrayList.Count) {
                resultContainer = new ArrayList();
                containerAsArrayList.Add(resultContainer);
            }
            else
                return null;
            if (index == -1) {
                index = resultContainer.Count;
            }
            return new JSONItem(resultContainer, index);
        }
        else
            return null;
    }

    /// <summary>
    /// Calling Set on the result adds a new element at the end of the list in this slot.
    /// </summary>
    public JSONItem AppendToList() {
        return At(-1);
    }

    public JSONItem this[int index] {
        get {
            return At(index);
        }
    }

    public JSONItem this[string key] {
        get {
            return At(key);
        }
    }

    public void Set(object obj) {
        if (container is Hashtable && lastKey is string) {
            Hashtable containerAsHashtable = container as Hashtable;
            string lastKeyAsString = lastKey as String;
            containerAsHashtable[lastKeyAsString] = obj;
        }
        else if (container is ArrayList && lastKey is int) {
            ArrayList containerAsArrayList = container as ArrayList;
            int lastKeyAsInt = (int)lastKey;
            // An index at or past Count appends instead, so writing index 5 into a list of 2 puts
            // the value at index 2.
            if (lastKeyAsInt < containerAsArrayList.Count) {
                containerAsArrayList[lastKeyAsInt] = obj;
            }
            else
                containerAsArrayList.Add(obj);
        }
    }

    public object GetObject() {
        if (container is Hashtable && lastKey is string) {
            Hashtable containerAsHashtable = container as Hashtable;
            string lastKeyAsString = lastKey as String;
            return containerAsHashtable[lastKeyAsString];
        }
        else if (container is ArrayList && lastKey is int) {
            ArrayList containerAsArrayList = container as ArrayList;
            int lastKeyAsInt = (int)lastKey;
            // An index past the end throws here rather than returning null.
            return containerAsArrayList[lastKeyAsInt];
        }
        else
            return null;
    }

    public int GetInt() {
        object obj = GetObject();
        if (obj is ValueType) {
            // Boxed numbers are converted with Convert.ToInt32, which rounds fractions to the
            // nearest integer and halves to even: 2.5 gives 2 and 3.7 gives 4.
            return Convert.ToInt32(obj);
        }
        else
            return 0;
    }

    public float GetFloat() {
        object obj = GetObject();
        // A stored float is unboxed directly. Other numbers go through double, since a boxed value
        // can only be unboxed to its exact type.
        if (obj is float) {
            return (float)obj;
        }
        else if (obj is ValueType) {
            return (float)Convert.ToDouble(obj);
        }
        else
            return 0f;
    }

    public double GetDouble() {
        object obj = GetObject();
        if (obj is ValueType) {
            return Convert.ToDouble(obj);
        }
        else
            return 0d;
    }

    public bool GetBool() {
        object obj = GetObject();
        if (obj is bool) {
            return (bool)obj;
        }
        else
            return false;
    }

    public string GetString() {
        // Returns null when the slot holds anything other than a string.
        return GetObject() as String;
    }

    /// <summary>
    /// Empties the Hashtable or ArrayList stored in this slot but leaves it in place.
    /// </summary>
    public void ClearContainer() {
        object obj = GetObject();
        if (obj is Hashtable)
            (obj as Hashtable).Clear();
        else if (obj is ArrayList)
            (obj as ArrayList).Clear();
    }

    public void Remove(string key) {
        object obj = GetObject();
        if (obj is Hashtable)
            (obj as Hashtable).Remove(key);
    }

    public void RemoveAt(int index) {
        object obj = GetObject();
        if (obj is ArrayList)
            (obj as ArrayList).RemoveAt(index);
    }

    public bool HasKey(string key) {
        Hashtable hashTable = GetObject() as Hashtable;
        return hashTable != null && hashTable.ContainsKey(key);
    }

    /// <summary>
    /// Stores the vector as a Hashtable with x, y and z entries in this slot, created by At if
    /// missing. GetVector3 reads the same layout and returns 0 for any missing axis.
    /// </summary>
    public void SetVector3(Vector3 v) {
        At("x").Set(v.x);
        At("y").Set(v.y);
        At("z").Set(v.z);
    }

    public Vector3 GetVector3() {
        return new Vector3(At("x").GetFloat(),
                          At("y").GetFloat(),
                          At("z").GetFloat());
    }
}
