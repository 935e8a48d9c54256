/*
 * Places the player at this object's position and rotation and shows the wolf instructions. When
 * all wolves are dead, it scores the fight; once the text is closed, it moves the player onto the
 * herb path.
 */
using UnityEngine;

public class WolfScene : MonoBehaviour {
	private string wolfText = "The rabid wolves have chased you up a tree!\nYou cannot get down until you have killed the entire pack with your bow and arrow.\n\nYou can aim the arrow with the i/j/k/l keys.\n(i = point up, k = point down, j = point left, l = point right)\nPress the control key to fire the arrow.\nYou can move around in the branches a little by using the arrow keys,\nbut you cannot get down while the wolves are waiting for you below.\n\nIf you need a reminder of what keys to use, press '?'.\n";
	private string killedPackWithExtraArrowsText = "You have eliminated all of the rabid wolves.\nYou have received 100 points plus {0} points for only using {1} arrows.\nNow you can jump down from the tree and continue your search for the herbs.";
	private string killedPackText        = "You have eliminated all of the rabid wolves.\nYou have received 100 points.\nNow you can jump down from the tree and continue your search for the herbs.";
	private string helpText              = "Move with cursor keys or w/a/s/d.\nAim arrow with i/j/k/l.\nFire arrow with control key.";

	public void GoToWolfScene () {
		GameObject player = GameObject.FindWithTag("Player");
		player.transform.position = transform.position;
		player.transform.rotation = transform.rotation;
		GameHUD.TheGameHUD ().PutFullScreenText (wolfText, null);
		GameHUD.TheGameHUD ().SetHelpText (helpText);
	}
	
	public void AllWolvesDead () {
		int arrowsFired = Arrow.ArrowsFired();
		// The shared arrow count is reset before scoring, so the next fight starts from zero.
		Arrow.ResetArrowsFired();
		
		GameHUD hud = GameHUD.TheGameHUD ();
		GameState gameState = GameState.TheState();
		// The arrow allowance is wolves times arrows per wolf, and each unused arrow earns 5
		// points on top of 100. For example, 7 × 5 = 35 arrows with 20 fired gives a bonus of 5 ×
		// 15 = 75, so 175 in all.
		int totalArrows = gameState.currentNumberOfWolves * gameState.currentNumberOfArrowsPerWolf;
		// When the arrows fired reach or pass the allowance, only the 100 points are given.
		if (arrowsFired < totalArrows) {
			int bonusScore = 5 * (totalArrows - arrowsFired);
			gameState.score += 100 + bonusScore;
			hud.PutFullScreenText(string.Format(killedPackWithExtraArrowsText, bonusScore, arrowsFired),  MovePlayerToHerbPath);
		} else {
			gameState.score += 100;
			hud.PutFullScreenText(killedPackText, MovePlayerToHerbPath);
		}
	}
	
	/// <summary>
	/// Runs as the callback after the final text: places the player at the HerbPathStart object,
	/// sets the herb hunt stage to GoingToHerbPatch and limits movement to the named path.
	/// </summary>
	private static void MovePlayerToHerbPath () {
		GameObject player = GameObject.FindWithTag("Player");
        GameObject pathBeginning = GameObject.FindWithTag("HerbPathStart");
		player.transform.position = pathBeginning.transform.position;
		player.transform.rotation = pathBeginning.transform.rotation;
		GameHUD.TheGameHUD ().RestoreDefaultHelpText ();
		GameState.TheState().herbHuntStage = GameState.HerbHuntStage.GoingToHerbPatch;
		player.GetComponent<ConstrainToPath>().SetCurrentPath("Wolves To Flowers Path");
	}
}
