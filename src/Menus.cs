/*
 * Drives the menu flow through a set of show flags that OnGUI reads on each pass, with
 * HideAllMenus clearing them before any screen switch. Buttons are handled in OnGUI, while level
 * tiles, controller choices and the sound toggle are hit-tested against raw touches in Update, and
 * only after the intro has finished (introStep 0). Settings are written both to the shared
 * playerInfo object and to PlayerPrefs. OnLevelWasLoaded picks the starting panel from the loaded
 * scene index, and the intro overlay is drawn last so it covers everything else.
 */
using UnityEngine;

public class Menus : MonoBehaviour
{

    //**** Scripts ****
    public PlayerInfo playerInfo;


    //**** Variables ****
    public int levelSelected;
    /// <summary>
    /// 0 once the intro has finished; 1 fades the logo in, 2 fades it out, 3 fades the full-screen
    /// backdrop away. Update ignores touches until it is 0.
    /// </summary>
    public int introStep;
    /// <summary>
    /// Serves both as the timer for each intro step and as the alpha the intro draws with.
    /// </summary>
    public float introTime;

    //**** MenuState ****
    public bool loadingScreen;
    public Texture2D loadingBackground;
    public bool showMainMenu, showLevelSelect, showLevelError, showSettings, showAbout, showHorseSelect;
    //**** GUIStyles ****
    public GUIStyle playButton;
    public GUIStyle defButtons1, defButtons2;
    public GUIStyle titles;
    public GUIStyle bigText;
    public Texture boolTrue, boolFalse;
    public Texture till, tillp, press, pressp;
	public Texture level1, level1p, nolevel;

    void Start()
    {
        introStep = 1;
    }

    void Update()
    {
        if (Input.touchCount > 0 && introStep == 0)
        {
            foreach (Touch touch in Input.touches)
            {
                if (showLevelSelect)
                {
                    // Touch positions are measured from the bottom of the screen and GUI rects
                    // from the top, so y 80 with height 216 here spans the same pixels as the tile
                    // OnGUI draws at Screen.height - 296.
                    if (new Rect(Screen.width / 2 - 389, 80, 384, 216).Contains(touch.position))
                    {
                        levelSelected = 1;
                    }
                }
                if (showSettings)
                {
                    if (new Rect(Screen.width / 2 - 150, 130, 140, 100).Contains(touch.position))
                    {
                        playerInfo.playerController = 0;
                        // The controller choice is saved as 0 or 1; this runs on every frame the
                        // touch lasts, which only rewrites the same value.
                        PlayerPrefs.SetInt("Controller", 0);
                    }
                    if (new Rect(Screen.width / 2 + 10, 130, 140, 100).Contains(touch.position))
                    {
                        playerInfo.playerController = 1;
                        PlayerPrefs.SetInt("Controller", 1);
                    }

                    if(new Rect(Screen.width / 2 - 60, 80, 40, 40).Contains(touch.position))
                    {
                        // Only the first frame of a touch toggles sound; otherwise a held finger
                        // would flip it on every frame.
                        if(touch.phase == TouchPhase.Began)
                        {
                            if (playerInfo.playerSound == true)
                            {
                                playerInfo.playerSound = false;
                                GetComponent<AudioSource>().volume = 0;
                                GetComponent<AudioSource>().Stop();
                                // The stored Sound value is the inverse of playerSound: 1 means
                                // muted, 0 means playing.
                                PlayerPrefs.SetInt("Sound", 1);
                            }
                            else
                            {
                                GetComponent<AudioSource>().clip = playerInfo.backgroundMusic;
                                GetComponent<AudioSource>().volume = 1;
                                GetComponent<AudioSource>().Play();
                                playerInfo.playerSound = true;
                                PlayerPrefs.SetInt("Sound", 0);
                            }
                        }

                    }
                }
            }
        }
    }

    void OnGUI()
    {
        // Each panel is an independent flag check, so more than one could draw in the same pass;
        // every button goes through HideAllMenus first so only one flag stays set.
        if (showMainMenu)
        {
            if (GUI.Button(new Rect(Screen.width / 2 - 300 / 2, Screen.height -190, 300, 100), " ", playButton))
            {
                HideAllMenus();
                showLevelSelect = true;
            }
            if (GUI.Button(new Rect(20, Screen.height - 70, 180, 60), "About", defButtons2))
            {
                HideAllMenus();
                showAbout = true;
            }
            if (GUI.Button(new Rect(Screen.width / 2 - 90, Screen.height - 70, 180, 60), "Settings", defButtons2))
            {
                HideAllMenus();
                showSettings = true;
            }
            if (GUI.Button(new Rect(Screen.width - 200, Screen.height - 70, 180, 60), "Quit", defButtons2))
	    {
		Application.Quit();
	    }
        }
        if(showLevelSelect)
        {
			// Each title is drawn twice, first in black one pixel down and right and then in its
			// real colour, which gives a drop shadow.
			GUI.color = Color.black;
            GUI.Label(new Rect(Screen.width / 2 + 1, Screen.height - 340 + 1, 0, 0), "Please select a level!", titles);
            // A red title is the only feedback that Play was pressed without a level chosen.
            if (showLevelError)
                GUI.color = Color.red;
            else
                GUI.color = Color.white;
            GUI.Label(new Rect(Screen.width / 2, Screen.height - 340, 0, 0), "Please select a level!", titles);
            GUI.color = Color.white;

			if (levelSelected == 1)
            {
				GUI.DrawTexture(new Rect(Screen.width / 2 - 389, Screen.height - 296, 384, 216), level1p);
            }
			else
            {
				GUI.DrawTexture(new Rect(Screen.width / 2 - 389, Screen.height - 296, 384, 216), level1);
            }

			// The second tile is drawn with no matching touch area or button, so it can't be
			// chosen.
			GUI.DrawTexture (new Rect (Screen.width / 2 + 5, Screen.height - 296, 384, 216), nolevel);

            if (GUI.Button(new Rect(Screen.width / 2 - 160, Screen.height - 70, 140, 60), "Play", defButtons1))
            {
				if (levelSelected == 0)
                {
                    showLevelError = true;
                }
                if (levelSelected == 1)
                {
                    // loadingScreen is set before the scene load is requested; OnLevelWasLoaded
                    // clears it again.
                    loadingScreen = true;
                    Application.LoadLevel("Valley of wandering");
                }

            }

			if (GUI.Button (new Rect (Screen.width / 2 + 20, Screen.height - 70, 140, 60), "Back", defButtons1)) {
				HideAllMenus ();
				showMainMenu = true;
			}

        }
        if(showSettings)
        {
			GUI.color = Color.black;
			GUI.Label(new Rect(Screen.width / 2 + 1, Screen.height - 290 + 1, 0, 0), "Settings", titles);
			GUI.color = Color.white;
			GUI.Label(new Rect(Screen.width / 2, Screen.height - 290, 0, 0), "Settings", titles);

            // The highlighted texture (tillp or pressp) marks the current controller, read from
            // playerInfo on every pass.
            if(playerInfo.playerController == 0)
            {
				GUI.DrawTexture(new Rect(Screen.width / 2 - 150, Screen.height - 230, 140, 100), tillp);
            }
            else
            {
				GUI.DrawTexture(new Rect(Screen.width / 2 - 150, Screen.height - 230, 140, 100), till);
            }

            if(playerInfo.playerController == 1)
            {
				GUI.DrawTexture(new Rect(Screen.width / 2 + 10, Screen.height - 230, 140, 100), pressp);
            }
            else
            {
				GUI.DrawTexture(new Rect(Screen.width / 2 + 10, Screen.height - 230, 140, 100), press);
            }

            GUI.color = Color.black;
            GUI.Label(new Rect(Screen.width / 2 + 1, Screen.height - 250 + 1, 0, 0), "Controller", bigText);
            GUI.color = Color.white;
            GUI.Label(new Rect(Screen.width / 2, Screen.height - 250, 0, 0), "Controller", bigText);

            if(playerInfo.playerSound == true)
            {
				GUI.DrawTexture(new Rect(Screen.width / 2 - 60, Screen.height - 120, 40, 40), boolTrue);
            }
            else
            {
				GUI.DrawTexture(new Rect(Screen.width / 2 - 60, Screen.height - 120, 40, 40), boolFalse);
            }

            GUI.color = Color.black;
            GUI.Label(new Rect(Screen.width / 2 + 25 + 1, Screen.height - 100 + 1, 0, 0), "Audio", bigText);
            GUI.color = Color.white;
            GUI.Label(new Rect(Screen.width / 2 + 25, Screen.height - 100, 0, 0), "Audio", bigText);

			if (GUI.Button (new Rect(Screen.width / 2 - 70, Screen.height - 70, 140, 60), "Back", defButtons1))
            {
				HideAllMenus ();
				showMainMenu = true;
			}

        }
        if(showAbout)
        {
			GUI.color = Color.black;
			GUI.Label(new Rect(Screen.width / 2 + 1, Screen.height - 200 + 1, 0, 0), "About", titles);
			GUI.color = Color.white;
			GUI.Label(new Rect(Screen.width / 2, Screen.height - 200, 0, 0), "About", titles);

			GUI.color = Color.black;
			GUI.Label(new Rect(Screen.width / 2 + 1, Screen.height - 130 + 1, 0, 0), "Game created by DraroRel Games\nFor more informations and games visit\nwww.DraroRel.example", bigText);
			GUI.color = Color.white;
			GUI.Label(new Rect(Screen.width / 2, Screen.height - 130, 0, 0), "Game created by DraroRel Games\nFor more informations and games visit\nwww.DraroRel.example", bigText);

			if (GUI.Button (new Rect(Screen.width / 2 - 70, Screen.height - 70, 140, 60), "Back", defButtons1))
            {
				HideAllMenus ();
				showMainMenu = true;
			}

        }
        if(showHorseSelect)
        {
            GUI.color = Color.black;
            GUI.Label(new Rect(Screen.width / 2 + 1, Screen.height - 170 + 1, 0, 0), "Select a horse", titles);
            GUI.color = Color.white;
            GUI.Label(new Rect(Screen.width / 2, Screen.height - 170, 0, 0), "Select a horse", titles);

            if (GUI.Button(new Rect(Screen.width / 2 - 160, Screen.height - 140, 140, 60), "<", defButtons1))
            {
                // currentHorse is clamped to 0..2; SpecHorse is still called at a bound, with the
                // unchanged index.
                if (playerInfo.currentHorse > 0)
                {
                    playerInfo.currentHorse -= 1;
                }
                playerInfo.SpecHorse(playerInfo.currentHorse);
            }
            if (GUI.Button(new Rect(Screen.width / 2 + 20, Screen.height - 140, 140, 60), ">", defButtons1))
            {
                if (playerInfo.currentHorse < 2)
                {
                    playerInfo.currentHorse += 1;
                }
                playerInfo.SpecHorse(playerInfo.currentHorse);
            }

            if (GUI.Button(new Rect(Screen.width / 2 - 70, Screen.height - 70, 140, 60), "Select", defButtons1))
            {
                showHorseSelect = false;
                // Select only hides this panel and hands off to playerInfo.StartCount, which runs
                // as a coroutine on this component.
                StartCoroutine(playerInfo.StartCount());
            }
        }
        if (loadingScreen)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), loadingBackground);
            // These change the shared default label skin, and the change persists for later plain
            // GUI.Label calls, including the intro text.
            GUI.skin.label.fontStyle = FontStyle.BoldAndItalic;
            GUI.skin.label.fontSize = 24;
            GUI.Label(new Rect(Screen.width / 2 - 80, Screen.height / 2 - 15, 200, 40), "Loading...");
        }

        // The intro is drawn last so it covers the menus. Step 1 adds 0.2 × deltaTime on each
        // repaint until introTime reaches 1.5. Step 2 subtracts at the same rate down to 0.
        // Step 3 restarts at 1 so the fade-out begins fully opaque, then falls at 0.4 × deltaTime
        // until introStep becomes 0.
        if (introStep >= 1)
        {
            float deltaTime = Event.current.type == EventType.Repaint ? Time.deltaTime : 0f;
            if (introStep == 1)
            {
                introTime += deltaTime * 0.2f;
                if (introTime >= 1.5f)
                {
                    introStep = 2;
                }
            }
            if (introStep == 2)
            {
                introTime -= deltaTime * 0.2f;
                if (introTime <= 0)
                {
                    introTime = 1;
                    introStep = 3;
                }
            }
            if (introStep == 3)
            {
                introTime -= deltaTime * 0.4f;
                // From here on the backdrop below is drawn with this alpha, so it fades out while
                // the menus beneath show through.
                GUI.color = new Color(1, 1, 1, introTime);
                if(introTime <= 0)
                {
                    introStep = 0;
                }
            }
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), loadingBackground);
            if (introStep < 3)
            {
                // During steps 1 and 2 the text alpha follows introTime, so the text fades in and
                // back out over the opaque backdrop.
                GUI.color = new Color(1, 0, 0, introTime);
                GUI.skin.label.fontStyle = FontStyle.Bold;
                GUI.skin.label.fontSize = 48;
                GUI.Label(new Rect(Screen.width / 2 - 175, Screen.height / 2 - 30, 170, 80), "DraroRel");
                GUI.color = new Color(1, 1, 1, introTime);
                GUI.Label(new Rect(Screen.width / 2 - 15, Screen.height / 2 - 30, 170, 80), "Games");
            }
        }

    }

    /// <summary>
    /// Also clears showLevelError, so the red title doesn't carry over when level select is
    /// reopened; loadingScreen is left alone.
    /// </summary>
    void HideAllMenus()
    {
        showMainMenu = false;
        showLevelSelect = false;
        showSettings = false;
        showAbout = false;
        showLevelError = false;
        showHorseSelect = false;
    }

    void OnLevelWasLoaded(int level)
    {
        loadingScreen = false;
        HideAllMenus();
        // Scene index 2 opens the main menu and 3 opens horse selection; any other index leaves
        // every panel hidden.
        if (level == 2)
            showMainMenu = true;
        else if (level == 3)
            showHorseSelect = true;
    }
}
