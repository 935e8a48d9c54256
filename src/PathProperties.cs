using UnityEngine;
using System;

/// <summary>
/// Reports whether a path's property list contains an exact match for a name.
/// </summary>
public class PathProperties : MonoBehaviour {
	public string[] properties = new string[] {};

	public bool HasProperty(string p) {
		foreach (string prop in properties) {
			// p must not be null, since p.Equals is called on it.
			if (p.Equals(prop)) return true;
		}
		return false;
	}
}
