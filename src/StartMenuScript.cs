/*
 * Runs the start menu scene. On Start it wires each menu button to a handler, seeds PlayerPrefs on
 * a first run, shows the level marker for the saved level, and swaps in locked buttons for modes
 * not yet earned. After two seconds it fades the music in, plays the title clip and fades the
 * black overlay out. The overlay's alpha is the shared state that gates input: it is 1 at start,
 * exactly 0 once the fade-in ends, and rises again when a mode is chosen. Mode handlers write
 * "mode" and start fadeOutScreen, which loads GameScene.
 */
using UnityEngine;
using System.Collections;

public class StartMenuScript : CustomMenu
{
    /// <summary>
    /// Energy value written by the first-run seeding block below.
    /// </summary>
    private const int START_GAME_ENERGY = 77;
    public GameObject proMenuButton;
    public GameObject otherGamesButton;
    public GameObject optionsMenuButton;
    public GameObject backFromOptionsMenuButton;
    public GameObject tutorialButton;
    public GameObject getMusicButton;
	public GameObject restorePurchaseButton;
    public GameObject optionsMenu;
    public GameObject playMenu;
    public GameObject playMenuButton;
    public GameObject backFromPlayMenuButton;
    public GameObject hyperModeButton;
    public GameObject minimalModeButton;
    public GameObject lockedMinimalButton;
    public GameObject lockedExtremeButton;
    public GameObject extremeModeButton;
	/// <summary>
	/// Start activates only the marker whose number matches the saved "lv" (1 to 6); any other
	/// level activates none.
	/// </summary>
	public GameObject p1;
	public GameObject p2;
	public GameObject p3;
	public GameObject p4;
	public GameObject p5;
	public GameObject p6;
    public AudioClip titleAudioClip;
    public AudioClip hyperAudioClip;
    public AudioClip minimalAudioClip;
    public Material mainMat;
    public Material playerMat;
    public GameObject getOnAppStoreButton;

    /// <summary>
    /// Full-screen overlay panel; mode handlers act only while its alpha is exactly 0.
    /// </summary>
    private UIPanel blackScreen;
    private UILabel unlockMinimalInstructions;
    private UILabel unlockExtremeInstructions;
    /// <summary>
    /// Set when playMenuMethod accepts a start, so later space presses in Update stop calling it.
    /// </summary>
    private bool pressedSpace;

    // Use this for initialization
    void Start()
    {
        proMenuButton.SetActive(false);
        optionsMenuButton.SetActive(false);
        getOnAppStoreButton.SetActive(true);
        QualitySettings.antiAliasing = 2;

        // A stored value of exactly 7 counts as set; anything else, including the 0 returned for a
        // missing key, counts as unset.
        if (PlayerPrefs.GetInt("Pro") == 7)
        {
            proMenuButton.SetActive(false);
        }
        else
        {
            UIEventListener.Get(proMenuButton).onClick += new UIEventListener.VoidDelegate(proMenuMethod);
        }

        UIEventListener.Get(otherGamesButton).onClick += new UIEventListener.VoidDelegate(otherGamesMethod);
        UIEventListener.Get(optionsMenuButton).onClick += new UIEventListener.VoidDelegate(optionsMenuMethod);
        UIEventListener.Get(tutorialButton).onClick += new UIEventListener.VoidDelegate(tutorialButtonMethod);
        UIEventListener.Get(getMusicButton).onClick += new UIEventListener.VoidDelegate(getMusicMethod);
        UIEventListener.Get(restorePurchaseButton).onClick += new UIEventListener.VoidDelegate(restorePurchaseMethod);
        UIEventListener.Get(backFromOptionsMenuButton).onClick += new UIEventListener.VoidDelegate(backFromOptionsMenuMethod);
        UIEventListener.Get(getOnAppStoreButton).onClick += new UIEventListener.VoidDelegate(getOnAppStoreMethod);
        UIEventListener.Get(playMenuButton).onClick += new UIEventListener.VoidDelegate(playMenuMethod);
        UIEventListener.Get(backFromPlayMenuButton).onClick += new UIEventListener.VoidDelegate(backFromPlayMenuMethod);
        UIEventListener.Get(minimalModeButton).onClick +=new UIEventListener.VoidDelegate(minimalModeMethod);
        UIEventListener.Get(hyperModeButton).onClick +=new UIEventListener.VoidDelegate(hyperModeMethod);
        UIEventListener.Get(extremeModeButton).onClick +=new UIEventListener.VoidDelegate(extremeModeMethod);
        UIEventListener.Get(lockedExtremeButton).onClick +=new UIEventListener.VoidDelegate(lockedExtremeModeMethod);
        UIEventListener.Get(lockedMinimalButton).onClick +=new UIEventListener.VoidDelegate(lockedMinimalModeMethod);

        // Needs a scene object named BlackScreen with a UIPanel. Starting it opaque keeps the menu
        // covered and the mode buttons inert until fadeInScreen brings it to 0.
        blackScreen = GameObject.Find("BlackScreen").GetComponent<UIPanel>();
        blackScreen.alpha = 1f;

		// GetInt returns 0 for a missing key, so lv 0 means no save exists yet and triggers the
		// seeding below.
		int lv = PlayerPrefs.GetInt("lv");
		
		if(lv==0)
		{
			lv =1;
			PlayerPrefs.SetInt("lv",lv);
			PlayerPrefs.SetInt("exp",0);
			PlayerPrefs.SetInt("unlockMinimal",0);
			PlayerPrefs.SetFloat("minimalRecord",0);
			PlayerPrefs.SetFloat("hyperRecord",0);
			PlayerPrefs.SetInt("Energy",START_GAME_ENERGY);
			PlayerPrefs.SetInt("Tutorial",0);
			PlayerPrefs.SetInt("ExpTutorial",6);
			PlayerPrefs.SetInt("Pro",0);
		}

		// For example, lv 3 activates only p3.
		switch(lv)
		{
		case 1: 
			p1.SetActive(true);
			break;
		case 2: 
			p2.SetActive(true);
			break;
		case 3: 
			p3.SetActive(true);
			break;
		case 4: 
			p4.SetActive(true);
			break;
		case 5: 
			p5.SetActive(true);
			break;
		case 6: 
			p6.SetActive(true);
			break;
		}
        
		PlayerPrefs.SetInt("Energy", 33);

        // Prepares menu music here; begin fades it in two seconds later.
        MusicManager.instance.menuInit();

        // When minimal mode is not unlocked, the locked button replaces the real one and its "l2"
        // instruction label is made fully transparent until tapped.
        if (PlayerPrefs.GetInt("unlockMinimal") != 7)
        {
            lockedMinimalButton.SetActive(true);
            minimalModeButton.SetActive(false);
            unlockMinimalInstructions = lockedMinimalButton.transform.FindChild("l2").GetComponent<UILabel>();
            unlockMinimalInstructions.color = new Color(255f/255f,255f/255f,255f/255f,0f);
        }
        // Fewer than 7 letters keeps extreme mode locked. The label shows the collected prefix
        // padded to seven characters, so 3 letters gives "EXT    ". Values outside 0 to 6 leave
        // the label text unchanged.
        int letters = PlayerPrefs.GetInt("Letters");
        if (letters < 7)
        {
            lockedExtremeButton.SetActive(true);
            extremeModeButton.SetActive(false);
            unlockExtremeInstructions = lockedExtremeButton.transform.FindChild("l2").GetComponent<UILabel>();
            unlockExtremeInstructions.color = new Color(255f/255f,255f/255f,255f/255f,0f);

            UILabel s = lockedExtremeButton.transform.FindChild("collectedLetters").GetComponent<UILabel>();
            switch(letters) {
                case 0:
                s.text = "       ";
                break;
                case 1:
                s.text = "E      ";
                break;
                case 2:
                s.text = "EX     ";
                break;
                case 3:
                s.text = "EXT    ";
                break;
                case 4:
                s.text = "EXTR   ";
                break;
                case 5:
                s.text = "EXTRE  ";
                break;
                case 6:
                s.text = "EXTREM ";
                break;
            }

        }


        // convertColor takes 0 to 255 components, so 170 becomes about 0.667.
        mainMat.color = convertColor(170, 255, 255);
        playerMat.color = convertColor(90, 190, 150);
        RenderSettings.ambientLight = convertColor(230, 80, 255);


        // Invoke looks the method up by name, so renaming begin silently breaks the intro.
        Invoke("begin", 2f);
    }

    /// <summary>
    /// The music fade and the overlay fade start together, and the title clip follows 0.5 s later.
    /// </summary>
    private void begin()
    {
        MusicManager.instance.fadeInMenuMusic();

        Invoke("playTitleSpeech", .5f);

        StartCoroutine("fadeInScreen");




    }

    private void playTitleSpeech()
    {
        audio.PlayOneShot(titleAudioClip);
    }

    /// <summary>
    /// Acts only once the fade-in has finished. Starting fadeOutScreen raises alpha above 0, so
    /// repeated taps during the fade-out are ignored. Writes mode 1.
    /// </summary>
    void hyperModeMethod(GameObject g)
    {
        if (blackScreen.alpha == 0f)
        {
            PlayerPrefs.SetInt("mode", 1);
            audio.PlayOneShot(hyperAudioClip);
            MusicManager.instance.fadeOutMenuMusic();
            StartCoroutine("fadeOutScreen");
        }
    }

    /// <summary>
    /// Writes mode 2 and reuses the hyper clip; the same alpha gate applies.
    /// </summary>
    void extremeModeMethod(GameObject g)
    {
        if (blackScreen.alpha == 0f)
        {
            PlayerPrefs.SetInt("mode", 2);
            audio.PlayOneShot(hyperAudioClip);
            MusicManager.instance.fadeOutMenuMusic();
            StartCoroutine("fadeOutScreen");
        }
    }

    /// <summary>
    /// Writes mode 0 with its own clip; the same alpha gate applies.
    /// </summary>
    void minimalModeMethod(GameObject g)
    {
        if (blackScreen.alpha == 0f)
        {
            PlayerPrefs.SetInt("mode", 0);
            audio.PlayOneShot(minimalAudioClip);
            MusicManager.instance.fadeOutMenuMusic();
            StartCoroutine("fadeOutScreen");
        }
    }


    void restorePurchaseMethod(GameObject g)
	{
		
	}
	
    void proMenuMethod(GameObject g)
    {
        
    }

	/// <summary>
	/// Hides the Pro button only when called with success true; on failure nothing changes.
	/// </summary>
	public override void returnFromItunes(bool success)
	{
        if (success)
        {
            proMenuButton.SetActive(false);
        }
	}


    void optionsMenuMethod(GameObject g)
    {
      
    }

    /// <summary>
    /// Opens an external store page in the system browser.
    /// </summary>
    void getOnAppStoreMethod(GameObject g)
    {
        Application.OpenURL("http://appstore.com/hypermazearcade");
    }

    /// <summary>
    /// Resets the Tutorial flag to 0 and leaves for GameScene without changing the stored "mode".
    /// </summary>
    void tutorialButtonMethod(GameObject g)
    {
        PlayerPrefs.SetInt("Tutorial", 0);
        MusicManager.instance.fadeOutMenuMusic();
        StartCoroutine("fadeOutScreen");
    }

    /// <summary>
    /// Opens an external web page in the system browser.
    /// </summary>
    void getMusicMethod(GameObject g)
    {
        Application.OpenURL("http://composer.example/album/hyper-maze-arcade-ost");
    }

    void otherGamesMethod(GameObject g)
    {
        Application.OpenURL("http://appstore.com/examplestudio");
    }

    /// <summary>
    /// Only hides the options panel; its button bindings are untouched.
    /// </summary>
    void backFromOptionsMenuMethod(GameObject g)
    {
        optionsMenu.SetActive(false);
    }

    /// <summary>
    /// Stops any running fade and cancels any pending one first, so each tap restarts the full
    /// three-second display instead of overlapping fades.
    /// </summary>
    void lockedExtremeModeMethod(GameObject g)
    {
        StopCoroutine("fadeOutExtremeInstructionsCoroutine");
        CancelInvoke("fadeOutExtremeInstructions");
        unlockExtremeInstructions.color = new Color(255f/255f,255f/255f,255f/255f,255f/255f);
        Invoke("fadeOutExtremeInstructions", 3f);
    }
    void fadeOutExtremeInstructions()
    {
        StartCoroutine("fadeOutExtremeInstructionsCoroutine");
    }
    /// <summary>
    /// Lowers alpha by 0.1 every 0.1 s, about one second in all. Float subtraction may not land on
    /// 0, so alpha is forced to 0 after the loop.
    /// </summary>
    IEnumerator fadeOutExtremeInstructionsCoroutine()
    {
        
        float alpha = 255f/255f;
        unlockExtremeInstructions.color = new Color(255f/255f,255f/255f,255f/255f, alpha);
        while (alpha > 0)
        {
            alpha -= 0.1f;
            unlockExtremeInstructions.color = new Color(255f/255f, 255f/255f, 255f/255f, alpha);
            yield return new WaitForSeconds(0.1f);
        }
        alpha = 0;
        unlockExtremeInstructions.color = new Color(255f/255f, 255f/255f, 255f/255f, alpha);
    }


    /// <summary>
    /// Same restart-on-tap behaviour as the extreme version, but for the minimal label.
    /// </summary>
    void lockedMinimalModeMethod(GameObject g)
    {
        StopCoroutine("fadeOutMinimalInstructionsCoroutine");
        CancelInvoke("fadeOutMinimalInstructions");
        unlockMinimalInstructions.color = new Color(255f/255f,255f/255f,255f/255f,255f/255f);
        Invoke("fadeOutMinimalInstructions", 3f);
    }
    void fadeOutMinimalInstructions()
    {
        StartCoroutine("fadeOutMinimalInstructionsCoroutine");
    }
    /// <summary>
    /// Same one-second, 0.1-step fade as the extreme label.
    /// </summary>
    IEnumerator fadeOutMinimalInstructionsCoroutine()
    {
        
        float alpha = 255f/255f;
        unlockMinimalInstructions.color = new Color(255f/255f,255f/255f,255f/255f, alpha);
        while (alpha > 0)
        {
            alpha -= 0.1f;
            unlockMinimalInstructions.color = new Color(255f/255f,255f/255f,255f/255f, alpha);
            yield return new WaitForSeconds(0.1f);
        }
        alpha = 0;
        unlockMinimalInstructions.color = new Color(255f/255f,255f/255f,255f/255f, alpha);
    }

    /// <summary>
    /// Starts hyper mode with Tutorial set to 7, under the same alpha gate as the mode buttons.
    /// pressedSpace is set only when the start is accepted.
    /// </summary>
    void playMenuMethod(GameObject g)
    {
        if (blackScreen.alpha == 0f)
        {
            PlayerPrefs.SetInt("Tutorial", 7);
            PlayerPrefs.SetInt("mode", 1);
            pressedSpace = true;
            audio.PlayOneShot(hyperAudioClip);
            MusicManager.instance.fadeOutMenuMusic();
            StartCoroutine("fadeOutScreen");
        }
    }

    void backFromPlayMenuMethod(GameObject g)
    {
        playMenu.SetActive(false);
    }

    void Update()
    {
        // Passes null because the handler ignores its GameObject argument.
        if (Input.GetKeyDown("space") && !pressedSpace)
        {
            playMenuMethod(null);
        }
    }

    /// <summary>
    /// Alpha rises 0.1 every 0.1 s, so the screen is opaque after about one second. It is then
    /// clamped to 1, held 0.5 s, and GameScene is loaded.
    /// </summary>
    IEnumerator fadeOutScreen()
    {
        while (blackScreen.alpha < 1f)
        {
            blackScreen.alpha += 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
        blackScreen.alpha = 1.0f;
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel("GameScene");
    }

    /// <summary>
    /// Steps of 0.1 every 0.05 s take about half a second. The final assignment makes alpha exactly
    /// 0, which the mode handlers' == 0f checks depend on.
    /// </summary>
    IEnumerator fadeInScreen()
    {
        while (blackScreen.alpha > 0f)
        {
            blackScreen.alpha -= 0.1f;
            yield return new WaitForSeconds(0.05f);
        }
        blackScreen.alpha = 0f;
    }

    /// <summary>
    /// Maps 0 to 255 components to Unity's 0 to 1 range with alpha left at 1; (90, 190, 150) gives
    /// about (0.353, 0.745, 0.588).
    /// </summary>
    Color convertColor(int r, int g, int b)
    {
        return new Color(r / 255f, g / 255f, b / 255f);
    }
}
