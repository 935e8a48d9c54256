/*
 * Keeps one JSONData alive across scene loads by marking its own GameObject to survive them.
 */
using Procurios.Public;
using UnityEngine;



public class JSONGameData : MonoBehaviour {
    private JSONData gameData = new JSONData();
    public JSONData GameData {
        get {
            return gameData;
        }
    }

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }
}
