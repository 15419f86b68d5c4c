using UnityEngine;

public class LineScript : MonoBehaviour
{
	
	public GameObject innerLineObject;
	private LineRenderer line;
	private LineRenderer innerLine;

	private bool lineActivated;
	private float width = 0.1f;

	private void Start ()
	{
		lineActivated = false;
		line = GetComponent<LineRenderer> ();
		innerLine = innerLineObject.GetComponent<LineRenderer> ();

		lineActivated = true;
	}

	private void Update ()
	{
		if (lineActivated) {
			// PingPong over length 8 at 20x speed makes a 0.8 s cycle, so the outer width spans
			// 7–15 and the inner width 1–9.
			width = Mathf.PingPong (Time.time * 20, 8) + 7;
			line.SetWidth (width, width);
			width -= 6;
			innerLine.SetWidth (width, width);
		}
	}

}
