/*
 * Title screen drawn with immediate-mode GUI: a 700×400 box centred on screen, showing one of two
 * views. The intro view offers a new game, which loads scene index 1, or a saved game, which
 * switches to a name prompt. OK sends the typed name to the web function FetchPlayerdData through
 * GameController. FetchedPlayerData takes a JSON reply, restores the saved player data into the
 * shared game data and loads scene 1.
 */
using UnityEngine;

public class GUIScript : MonoBehaviour {
    enum GUIState { intro, nameQuery };

    public Texture texture;
    GUIState guiState = GUIState.intro;
    string nameString = "";

    void OnGUI ()
    {
        int topX, topY;

        // Centres the box. For example, on a 1280×800 screen topX = 290 and topY = 200.
        topY = (Screen.height - 400) / 2;
        topX = (Screen.width - 700) / 2;
        GUI.Box (new Rect(topX,topY,700,400), texture);

        switch (guiState)
        {
            case GUIState.intro:
                // The layout area is placed relative to the box corner, so the buttons keep the
                // same place on the backdrop at any screen size.
                GUILayout.BeginArea (new Rect(topX+400, topY+100, 200, 300));
                GUILayout.Label("Welcome To Our Game!");
            
                if (GUILayout.Button ("New Game")) StartNewGame();
                
                if (GUILayout.Button ("Saved Game"))
                {
                    guiState = GUIState.nameQuery;
                }

                GUILayout.EndArea();
                break;

            case GUIState.nameQuery:

                GUILayout.BeginArea(new Rect(topX + 335, topY + 110, 350, 300));
                GUILayout.BeginVertical();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Please enter your name:");
                nameString = GUILayout.TextField(nameString, GUILayout.MaxWidth(200));
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("OK"))
                {
                    GetSavedGame(nameString);
                }

                if (GUILayout.Button ("Cancel")) guiState = GUIState.intro;

                GUILayout.EndHorizontal();
                GUILayout.EndVertical();
                GUILayout.EndArea();
                break;
        }

    }

    void StartNewGame()
    {
        Application.LoadLevel(1);
    }

    void GetSavedGame(string userName)
    {
        GameController.controller.RunWebFunction("FetchPlayerdData", userName);
    }

    public void FetchedPlayerData(string jsonString)
    {
        JSONData jsonDataObject = new JSONData();
        jsonDataObject.Restore(jsonString);
        // When success is false nothing changes and the current view stays up.
        if (jsonDataObject["success"].GetBool())
        {
            JSONData gameData = GameObject.FindWithTag("GameState").GetComponent<JSONGameData>().GameData;
            string playerDataStr = jsonDataObject["playerData"].GetString();
            // The player data arrives as a JSON string inside the reply and is parsed a second
            // time into the shared game data before the level loads.
            gameData.Restore(playerDataStr);
            Application.LoadLevel(1);
        }
    }

}
