/*
 * Decides what happens when the level-zero player reaches an exit. A right-answer exit moves the
 * user to level one, shows the passed screen and, five seconds later, hides it and goes to another
 * page. A wrong exit freezes the player's movement and shows messages whose callback restarts the
 * level.
 */
using UnityEngine;

public class LevelZeroExitCollider : MonoBehaviour
{
	public bool isRightAnswer;
	public string correctTotal;
	public string problem;
	
	private bool firstTime = true;
	private static string gameOverURL = "spirit_intro4.html";
	private static string playerTag = "level0player";
	
	void OnTriggerEnter (Collider other) {
		
		// Only the right-answer path clears this flag, so a wrong exit fires again after each
		// restart.
		if (!firstTime) return;
		if (!other.CompareTag(playerTag)) return;
		
		if (isRightAnswer) {
			firstTime = false;
			GoToNextLevel();
		}
		else {
			other.gameObject.GetComponent<CharacterMotorModifier>().MotorControlEnable(false);				
			GameHUD.ShowMessages(
				() => StartOver(),
				"Wrong answer! " + problem + " does not equal " + correctTotal,
				"You have to start over!"
			);
			
		}
	}
	
	void StartOver()
	{
		LevelZeroPlayer player = LevelZeroPlayer.ThePlayer();
		if (player != null)
		{
			player.StartOver();
			// Undoes the MotorControlEnable(false) made when the wrong answer was shown.
			player.gameObject.GetComponent<CharacterMotorModifier>().MotorControlEnable(true);
		}	
	}

	void GoToNextLevel() {
		GameState.TheState().SetUserLevel(GameState.UserLevel.One, GameState.LevelZeroStage.UserInfoFormDone);
		
		GameHUD.ShowPassedScreen();
		Invoke("ProceedToNextLevel", 5f);
	}
	
	void ProceedToNextLevel()
	{
		// Re-armed so this exit can succeed again if it is reached later.
		firstTime = true;
		StartScript.DoDisableLevelZeroPlayer();
	
		GameHUD.HidePassedScreen();	
		GameController.controller.GoToPage(gameOverURL);
	}

}
