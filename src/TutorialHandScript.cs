/*
 * Plays a looping tutorial as a chain of coroutines, each starting the next by name. The hand
 * moves up with a flick circle, then the player marker slides to its first stop. The hand jumps
 * left and moves right, and the player slides through the second, third and fourth stops. restart
 * then resets positions and replays from startAnimation.
 */
using UnityEngine;
using System.Collections;

public class TutorialHandScript : MonoBehaviour {

    private Vector3 startPosition;
    private Vector3 startPositionBeforeGoRight;
    private float maxX;
    private float maxY;
    private bool goUp = true;
    private bool goRight;
    private TutorialCircleFlickScript circleFlick;
    public GameObject labelObject;
    private UILabel l;
    private float timer;
    private bool goUpNext;
    private bool goRightNext;

    /// <summary>
    /// Local positions, each differing from the one before on a single axis: up 49, right 26, up
    /// 54, right 23.
    /// </summary>
    private Vector3 playerStartPosition = new Vector3(-118, -9, 0);
    private Vector3 playerFirstStop = new Vector3(-118, 40, 0);
    private Vector3 playerSecondStop = new Vector3(-92, 40, 0);
    private Vector3 playerThirdStop = new Vector3(-92, 94, 0);
    private Vector3 playerFourthStop = new Vector3(-69, 94, 0);

    public Transform playerTransform;
    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject downArrow;
    public GameObject upArrow;
    // Use this for initialization
    void Start () {


        // GetComponentInChildren also searches this object itself; a TutorialCircleFlickScript
        // must exist on it or below it.
        circleFlick = this.gameObject.GetComponentInChildren<TutorialCircleFlickScript>();
        startPosition = new Vector3(110, -12, 0);
        startPositionBeforeGoRight = new Vector3(-10, -12, 0);
        transform.position = startPosition;
        maxX = 110f;
        maxY = 100f;
        l = labelObject.GetComponent<UILabel>();

        // The later loops compare localPosition against maxX and maxY, so this local assignment
        // sets the real starting point.
        transform.localPosition = startPosition;
        Invoke("startAnimation", 2.5f);

    }

    void startAnimation()
    {
        // [00FF00]...[-] is NGUI inline colour markup that colours only the enclosed words.
        l.text = "Flick with one finger [00FF00]everywhere on screen[-] to set its direction";
        StartCoroutine("moveHandUp");

    }
    IEnumerator moveHandUp()
    {
        circleFlick.flick();
        // Climbs from y -12 until localPosition.y reaches maxY 100.
        while (transform.localPosition.y < maxY)
        {
            transform.Translate(((Vector3.up / 10) * Time.deltaTime) * 5f);

            yield return null;
        }
        StartCoroutine("playerFirstMove");
    }
    IEnumerator playerFirstMove()
    {
        

        
        leftArrow.SetActive(false);
        rightArrow.SetActive(false);
        upArrow.SetActive(false);
        downArrow.SetActive(false);
        // MoveTowards lands exactly on the target, so the distance reaches 0 and the loop ends. At
        // 100 units per second the 49-unit move takes about 0.49 s.
        while (Vector3.Distance(playerTransform.localPosition, playerFirstStop) > 0)
        {
            playerTransform.localPosition = Vector3.MoveTowards(playerTransform.localPosition, playerFirstStop, Time.deltaTime * 100f);
            yield return null;
        }
        leftArrow.SetActive(true);
        rightArrow.SetActive(true);
        upArrow.SetActive(false);
        downArrow.SetActive(true);
        yield return new WaitForSeconds(1);
        // Jumps the hand to x -10 so moveHandRight travels to maxX 110.
        transform.localPosition = startPositionBeforeGoRight;
        StartCoroutine("moveHandRight");
    }
    IEnumerator moveHandRight()
    {
        circleFlick.flick();
        while (transform.localPosition.x < maxX)
        {
            transform.Translate(((Vector3.right / 10) * Time.deltaTime) * 5f);

            yield return null;
        }
        StartCoroutine("playerSecondMove");

    }
    IEnumerator playerSecondMove()
    {
        
        
        
        leftArrow.SetActive(false);
        rightArrow.SetActive(false);
        upArrow.SetActive(false);
        downArrow.SetActive(false);
        while (Vector3.Distance(playerTransform.localPosition, playerSecondStop) > 0)
        {
            playerTransform.localPosition = Vector3.MoveTowards(playerTransform.localPosition, playerSecondStop, Time.deltaTime * 100f);
            yield return null;
        }
        // The third and fourth moves follow with no hand motion, matching this label.
        l.text = "The cube will automatically move to the next intersection";
        StartCoroutine("playerThirdMove");

    }
    IEnumerator playerThirdMove()
    {
        while (Vector3.Distance(playerTransform.localPosition, playerThirdStop) > 0)
        {
            playerTransform.localPosition = Vector3.MoveTowards(playerTransform.localPosition, playerThirdStop, Time.deltaTime * 100f);
            yield return null;
        }
        StartCoroutine("playerFourthMove");


    }
    IEnumerator playerFourthMove()
    {
        while (Vector3.Distance(playerTransform.localPosition, playerFourthStop) > 0)
        {
            playerTransform.localPosition = Vector3.MoveTowards(playerTransform.localPosition, playerFourthStop, Time.deltaTime * 100f);
            yield return null;
        }

        leftArrow.SetActive(true);
        rightArrow.SetActive(false);
        upArrow.SetActive(true);
        downArrow.SetActive(true);
        // Holds the final arrow layout for 3 s before restarting.
        Invoke("restart", 3f);

    }

    void restart()
    {
        // Restores the player and hand. startAnimation, one second later, resets the label and
        // replays the chain.
        playerTransform.localPosition = playerStartPosition;
        transform.localPosition = startPosition;
        leftArrow.SetActive(true);
        rightArrow.SetActive(false);
        upArrow.SetActive(true);
        downArrow.SetActive(true);
        Invoke("startAnimation", 1);
    }
}
