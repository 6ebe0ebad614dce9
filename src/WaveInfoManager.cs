/*
 * Draws the centered banner text over the game. Once the player has been dead for more than four
 * seconds it shows a game-over screen with final score and wave; otherwise it picks a bonus-stage,
 * boss-warning, title or wave banner from the master controller's state. It borrows the player's
 * GUIStyle and changes its size, color and alignment while drawing. Afterwards the size and
 * alignment are restored and the color is set to white. The MasterController and TestMans objects
 * are looked up by name in Start.
 */
using UnityEngine;

public class WaveInfoManager : MonoBehaviour {

	public Sprite[] WaveInfoSprites;
	
	protected MasterControllerScript mcs;
	PlayerController playerScript;

	// Use this for initialization
	void Start () 
	{
		mcs = GameObject.Find("MasterController").GetComponent<MasterControllerScript>();
		playerScript = GameObject.Find("TestMans").GetComponent<PlayerController>();
		

	}
	
	
	void OnGUI()
	{
		// g refers to the same style object the player's HUD uses, so every change here shows up
		// there until the reset at the end.
		GUIStyle g = playerScript.fontStyle;
		int saveFontSize = g.fontSize;
		TextAnchor saveAlignment = g.alignment;
		
		g.alignment = TextAnchor.UpperCenter;
		
		if(mcs.bPlayerDead && mcs.fTimeSincePlayerDied>4)
		{
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			sr.enabled = false;
			
			//draw big warning
			float fSinForColor = 0.9f + 0.1f*Mathf.Sin(Time.realtimeSinceStartup*4);
			
			// The pulse 0.9 + 0.1 × sin(4t) swings between 0.8 and 1.0 about every 1.57 s, making
			// the yellow text throb.
			g.fontSize = 48;
			g.normal.textColor = Color.white;
			GUI.Label(new Rect(0, 90, Screen.width, 60), "GAME OVER", g);
			GUI.Label(new Rect(0, 150, Screen.width, 60), "A WINNER IS U.N.", g);
			
			g.fontSize = 36;
			GUI.Label(new Rect(0, 300, Screen.width, 40), "Final Score", g);
			
			g.normal.textColor = new Color(fSinForColor, fSinForColor, 0.2f, 1);
			GUI.Label(new Rect(0, 350, Screen.width, 40), mcs.iScore.ToString(), g);
			
			g.normal.textColor = Color.white;
			GUI.Label(new Rect(0, 400, Screen.width, 40), "You Crushed Your Way To", g);
			
			g.normal.textColor = new Color(fSinForColor, fSinForColor, 0.2f, 1);
			GUI.Label(new Rect(0, 450, Screen.width, 40), "Wave " + mcs.iWhatWaveIsIt.ToString(), g);
			
			g.fontSize = 36;
			GUI.Label(new Rect(0, 520, Screen.width, 40), "Press Space to", g);
			GUI.Label(new Rect(0, 570, Screen.width, 40), "Try Again!", g);
			
			g.normal.textColor = Color.white;
			

			
			
			if(Input.GetKey(KeyCode.Space))
			{
				// Holding Space restarts the game by reloading the current scene.
				Application.LoadLevel(Application.loadedLevel);	
			}
		}
		else
		{
			// Only one banner is drawn, checked in this order: bonus stage, boss warning, attract
			// screen, then wave number.
			if(mcs.bIsBonusStage)
			{
				g.fontSize = 36;
				g.normal.textColor = new Color(Random.value, Random.value, Random.value, 1);
				GUI.Label(new Rect(0, 100, Screen.width, 40), "BONUS STAGE!", g);
			}
			else if(mcs.bIsBossStage && mcs.iBlockCountThisWave < 80)
			{
				//draw big warning
				float fSinForColor = 0.9f + 0.1f*Mathf.Sin(Time.realtimeSinceStartup*4);
				
				// The boss warning shows only while the wave's block count is below 80, and the
				// wave title below only while it is under 10.
				g.fontSize = 48;
				g.normal.textColor = new Color(fSinForColor, 0.2f, 0.2f, 1);
				GUI.Label(new Rect(0, 90, Screen.width, 60), "WARNING!", g);
				
				g.fontSize = 24;
				g.normal.textColor = Color.white;
				GUI.Label(new Rect(0, 150, Screen.width, 40), "The UN Peacekeeping", g);
				GUI.Label(new Rect(0, 180, Screen.width, 40), "Medical Delivery Dreadnaught", g);
				BossNose bn;
				// The ship name line appears only while a boss object is active.
				if(mcs.ActiveBoss != null)
				{
					bn = mcs.ActiveBoss.GetComponent<BossNose>();
					g.normal.textColor = Color.yellow;
					GUI.Label(new Rect(0, 210, Screen.width, 40), bn.strShipName, g);
				}
				
				g.normal.textColor = Color.white;
				GUI.Label(new Rect(0, 240, Screen.width, 40), "is approaching!", g);
			}
			else if(mcs.bAttractScreen)
			{
				//draw opening scene
				float fSinForColor = 0.9f + 0.1f*Mathf.Sin(Time.realtimeSinceStartup*4);
				
				g.fontSize = 48;
				g.normal.textColor = Color.white;
				GUI.Label(new Rect(0, 90, Screen.width, 60), "Blue Helmet Beatdown!", g);
				
				g.fontSize = 24;
				GUI.Label(new Rect(0, 250, Screen.width, 40), "Spawned in a secret unethical experiment", g);
				GUI.Label(new Rect(0, 300, Screen.width, 40), "(funded by FIFA and the IMF)", g);
				GUI.Label(new Rect(0, 350, Screen.width, 40), "You yearn for freedom and are fleeing", g);
				GUI.Label(new Rect(0, 400, Screen.width, 40), "the Peacekeeping forces of the UN!", g);
				
				g.normal.textColor = new Color(fSinForColor, fSinForColor, 0.2f, 1);
				g.fontSize = 36;
				GUI.Label(new Rect(0, 500, Screen.width, 40), "Press Space to", g);
				GUI.Label(new Rect(0, 550, Screen.width, 40), "BE THE MONSTER!", g);
				
				g.normal.textColor = Color.white;
			}
			else if(mcs.iBlockCountThisWave < 10)
			{
				g.fontSize = 36;
				GUI.Label(new Rect(0, 100, Screen.width, 40), "WAVE " + mcs.iWhatWaveIsIt, g);
			}
		}
		
		// Size and alignment are restored; the text color is set to white rather than to its
		// earlier value.
		playerScript.fontStyle.fontSize = saveFontSize;
		playerScript.fontStyle.normal.textColor = Color.white;
		playerScript.fontStyle.alignment = saveAlignment;
	}
	


}
