/*
 * Drives the end-of-run results panel. initialize caches its labels, hooks click handlers and
 * hides the panel. showResult then saves energy and the per-mode best time, works out the run's
 * experience and shows the panel. One second later resultRoutine counts that experience into the
 * saved total, levelling up and granting energy along the way; when the Pro check fails it only
 * shows the retry prompt instead. Clicking the background sets a flag that makes the count finish
 * at once, and exitResults hides everything and re-arms the space-key retry in Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultScreenScript : CustomMenu {

	private UIPanel resultScreen;

	private MazeManager.GameType gType;

	private float oldRecord;

	private int exp;

	private int totalExp;

	private int lv;

	public GameObject timeObject;
	private UILabel timeLabel;

	public GameObject oldRecordObject;
	private UILabel oldRecordLabel;

	public GameObject newRecordObject;
	public GameObject gainedPointsObject;
	private UILabel gainedPointsLabel;

	public GameObject totalPointsObject;
	private UILabel totalPointsLabel;

	public GameObject lvUpObject;
	private UILabel bonusPerLvUpLabel;
	public GameObject bonusPerLvUpObject;

	public GameObject resultSubMenu;
	public GameObject gameModeLabel;
	public GameObject shareFbButton;
	public GameObject shareTwButton;
	public GameObject goProButton;
	public GameObject unlockProObject;
	public GameObject resultScreenBg;

	public AudioClip blipSfx;
	public AudioClip lvUpSfx;

	public GameObject retrySubTextForWeb;

	/// <summary>
	/// Set by a background click and cleared by each showResult; makes resultRoutine finish the
	/// count in one step.
	/// </summary>
	private bool skipExpAnimation;

	private float playedTime;

	public GameObject webRetryObject;

	public GameObject getOnAppStoreObject;

	/// <summary>
	/// Ensures one space press triggers only one retry until exitResults clears it.
	/// </summary>
	private bool pressedSpace;


	/// <summary>
	/// Must run before showResult, which uses the cached labels and gType; the mode label falls
	/// back to HYPER for any type other than MINIMAL or EXTREME.
	/// </summary>
	public void initialize(MazeManager.GameType gt ) {

		

		resultScreen = GetComponent<UIPanel>();
		resultScreen.alpha = 0;

		gType = gt;

		timeLabel = timeObject.GetComponent<UILabel>();
		oldRecordLabel = oldRecordObject.GetComponent<UILabel>();
		gainedPointsLabel = gainedPointsObject.GetComponent<UILabel>();
	    totalPointsLabel = totalPointsObject.GetComponent<UILabel>();
		bonusPerLvUpLabel = bonusPerLvUpObject.GetComponent<UILabel>();


		resultSubMenu.SetActive(false);
		newRecordObject.SetActive(false);
		lvUpObject.SetActive(false);

		UIEventListener.Get(shareFbButton).onClick += shareFbMethod;
		UIEventListener.Get(shareTwButton).onClick += shareTwMethod;
		UIEventListener.Get(goProButton).onClick += goProMethod;

		UIEventListener.Get(resultScreenBg).onClick += skipExpAnimationMethod;


		if ( gType == MazeManager.GameType.MINIMAL) {
			gameModeLabel.GetComponent<UILabel>().text = "MINIMAL MODE";
		} else if (gType == MazeManager.GameType.EXTREME){
			gameModeLabel.GetComponent<UILabel>().text = "EXTREME MODE";
		} else {
			gameModeLabel.GetComponent<UILabel>().text = "HYPER MODE";
		}

		GameObject.Find("unlock_pro").SetActive(false);
		getOnAppStoreObject.SetActive(true);
		totalPointsLabel.enabled = false;
		gainedPointsLabel.enabled = false;
		GameObject.Find("buyEnergyFromResult").SetActive(false);
		
		UIEventListener.Get(getOnAppStoreObject).onClick += getAppStoreMethod;
		
	}

	private void shareFbMethod(GameObject g ) {
	}

	private void shareTwMethod(GameObject g ) {
	}

	private void goProMethod(GameObject g ) {
	}

	private void getAppStoreMethod(GameObject g) {
		Application.OpenURL("http://appstore.com/hypermazearcade");
	}

	/// <summary>
	/// On success, hides the unlock object and reruns the result count after one second, so the Pro
	/// check in resultRoutine is made again.
	/// </summary>
	public override void returnFromItunes(bool success) {
		if (success) {
			unlockProObject.SetActive(false);
				Invoke("callResultRoutine", 1f);
		}

	}
	
	
	public void showResult( float pTime, int energy ) {
		playedTime = pTime;
		// Energy is saved first so the level-up bonuses added in resultRoutine build on this
		// value.
		PlayerPrefs.SetInt("Energy",energy);
		
		timeLabel.text = "TIME: "+ GameManagerScript.formatTime(playedTime);

		// A longer time beats the record, but an equal time does not; a missing key reads as 0, so
		// the first run above zero sets the record.
		if ( gType == MazeManager.GameType.MINIMAL) {
			oldRecord = PlayerPrefs.GetFloat("minimalRecord");
	
		if (playedTime > oldRecord ) {
				newRecordObject.SetActive(true);
				PlayerPrefs.SetFloat("minimalRecord",playedTime);
				oldRecordLabel.text = "RECORD: "+GameManagerScript.formatTime(playedTime);
			} else {
				oldRecordLabel.text = "RECORD: "+GameManagerScript.formatTime(oldRecord);
			}


		} else if (gType == MazeManager.GameType.EXTREME) {
			
			oldRecord = PlayerPrefs.GetFloat("extremeRecord");
			if (playedTime > oldRecord ) {
				newRecordObject.SetActive(true);
				PlayerPrefs.SetFloat("extremeRecord",playedTime);
				oldRecordLabel.text = "RECORD: "+GameManagerScript.formatTime(playedTime);
			} else {
				oldRecordLabel.text = "RECORD: "+GameManagerScript.formatTime(oldRecord);
			}


		} else {
			oldRecord = PlayerPrefs.GetFloat("hyperRecord");
			if (playedTime > oldRecord ) {
				newRecordObject.SetActive(true);
				PlayerPrefs.SetFloat("hyperRecord",playedTime);
				oldRecordLabel.text = "RECORD: "+GameManagerScript.formatTime(playedTime);
			} else {
				oldRecordLabel.text = "RECORD: "+GameManagerScript.formatTime(oldRecord);
			}
		}

		// Experience per mode, truncated by the int cast: 95.7 s gives 47 in HYPER, 31 in MINIMAL
		// and 191 in EXTREME.
		totalExp = PlayerPrefs.GetInt("exp");
		if ( gType == MazeManager.GameType.HYPER) {
			exp = (int) (playedTime/2);
		} else if (gType == MazeManager.GameType.MINIMAL) {
			exp = (int) (playedTime/3);
		} else if (gType == MazeManager.GameType.EXTREME) {
			exp = (int) (playedTime*2);
		}
		
		lv = PlayerPrefs.GetInt("lv");
		
		gainedPointsLabel.text = "EXP: "+exp;
		
		// Level 6 is the cap, matching the checks in resultRoutine and lvUp.
		if ( lv >= 6 ) {
			totalPointsLabel.text = "SAVED: MAX";
		} else {
			totalPointsLabel.text = "SAVED: "+totalExp;	
		}
		
		resultScreen.alpha = 1f;

		skipExpAnimation = false;

			Invoke("callResultRoutine", 1f);

	}

	private void callResultRoutine() {
		
		StartCoroutine("resultRoutine");
	}

	private void skipExpAnimationMethod(GameObject g ) {
		skipExpAnimation = true;
	}

	/// <summary>
	/// Counts only when Pro equals 7 and the level is below 6; otherwise the experience is not
	/// saved and the retry prompt appears after one second. Each pass moves one point into totalExp
	/// with a blip every 0.05 s, so 47 points take about 2.35 s.
	/// </summary>
	private IEnumerator resultRoutine() {
		if (PlayerPrefs.GetInt("Pro") == 7 && PlayerPrefs.GetInt("lv") < 6) {
			while (exp > 0) {
				
				// A skip moves all but one point at once and leaves the last for the normal step
				// below; the threshold is checked here and again after that step, so a skip can
				// gain at most two levels.
				if (skipExpAnimation) {
					totalExp += exp-1;
					exp = 1;
					if (totalExp > Mathf.Pow(lv,2)*35) {
						lvUp();		
					}
				}
				
				exp--;
				totalExp++;
				
				totalPointsLabel.text = "TOT: "+totalExp;
				
				audio.PlayOneShot(blipSfx);
				
				// The level-up threshold is 35 × lv²: at lv 2 a total of 141 passes 140 and raises
				// lv to 3, whose threshold is 315.
				if (totalExp > Mathf.Pow(lv,2)*35) {
					lvUp();
				}

				yield return new WaitForSeconds(0.05f);
			}
			PlayerPrefs.SetInt("exp", totalExp);
			resultSubMenu.SetActive(true);
		} else {
			yield return new WaitForSeconds(1.0f);
			webRetryObject.SetActive(true);
		}
		
	}
	
	/// <summary>
	/// Hides the panel and its result-only objects and clears pressedSpace so the next result
	/// screen can retry with space again.
	/// </summary>
	public void exitResults() {
	
		resultScreen.alpha = 0;	
		pressedSpace = false;
		
		webRetryObject.SetActive(false);
		resultSubMenu.SetActive(false);
		newRecordObject.SetActive(false);
		lvUpObject.SetActive(false);
	}


	void Update(){
		// Space retries only while the retry prompt is shown, which happens only on the
		// non-counting branch of resultRoutine.
		if (Input.GetKeyDown("space") && webRetryObject.activeSelf && !pressedSpace) {
			pressedSpace = true;
			GameObject.Find("GameManager").GetComponent<GameManagerScript>().retry();
		}
	}

	/// <summary>
	/// Raises lv by one up to 6, shows the bonus and adds lv × 10 energy using the new level, so
	/// reaching lv 3 adds 30; energy and lv are both saved at once.
	/// </summary>
	private void lvUp(){
		if (lv < 6) {
			audio.PlayOneShot(lvUpSfx);
			lvUpObject.SetActive(true);
			lv++;
			int energyToGive = lv*10;
			bonusPerLvUpLabel.text = "LV "+lv+": +"+energyToGive+" ENERGY";
			PlayerPrefs.SetInt("Energy",PlayerPrefs.GetInt("Energy")+energyToGive);
			PlayerPrefs.SetInt("lv",lv);
		}
	}
}
