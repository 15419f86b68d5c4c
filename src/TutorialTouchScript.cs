/*
 * Gives a tutorial overlay a continue button. init must be called with the game manager; it hides
 * the button and shows it after timeDelta seconds. Clicking hands control back through
 * returnFromTutorial and destroys this object.
 */
using UnityEngine;

public class TutorialTouchScript : MonoBehaviour {


    public GameObject continueButton;
    private GameManagerScript gm;
    /// <summary>
    /// Delay in seconds before the continue button appears.
    /// </summary>
    public float timeDelta;

    public void init(GameManagerScript gManager)
    {
        continueButton.SetActive(false);
        gm = gManager;
        UIEventListener.Get(continueButton).onClick += new UIEventListener.VoidDelegate(continueMethod);
        Invoke("showContinueButton", timeDelta);
    }

    void showContinueButton()
    {
        continueButton.SetActive(true);
    }

    void continueMethod(GameObject g)
    {
        gm.returnFromTutorial();
        Destroy(gameObject);
    }
}
