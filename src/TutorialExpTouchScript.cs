/*
 * Drives a tutorial screen whose continue button loads GameScene. An optional go-Pro button is
 * hidden when Pro is 7. Start also sets the same material and ambient colours as the start menu.
 */
using UnityEngine;

public class TutorialExpTouchScript : CustomMenu {

    public GameObject continueButton;
    public GameObject goProButton;

    public Material mainMat;
    public Material playerMat;


    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(continueButton).onClick += new UIEventListener.VoidDelegate(continueMethod);
        // goProButton may be left unassigned; both the handler binding and the Pro check are then
        // skipped.
        if (goProButton != null)
        {
            if (PlayerPrefs.GetInt("Pro") == 7)
            {
                goProButton.SetActive(false);
            }
            else
            {
                UIEventListener.Get(goProButton).onClick += new UIEventListener.VoidDelegate(goProMethod);
            }
        }
        mainMat.color = new Color(170f/255f,255f/255f,255f/255f);
        playerMat.color = new Color(90f/255f,190f/255f,150f/255f);
        RenderSettings.ambientLight = new Color(230f/255f,80f/255f,255f/255f);
    }

    void continueMethod(GameObject g)
    {
        Application.LoadLevel("GameScene");
    }

    void goProMethod(GameObject g)
    {

    }
    /// <summary>
    /// On success hides the Pro button and goes straight to GameScene, the same as pressing
    /// continue.
    /// </summary>
    public override void returnFromItunes(bool success)
    {
        if (success)
        {
            goProButton.SetActive(false);
            Application.LoadLevel("GameScene");
        }
    }
}
