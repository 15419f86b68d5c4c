/*
 * Floating score label that shows a point value, follows a world position, drifts upward and
 * destroys itself 1.2 seconds after init. init must run before the first Update, since cam is set
 * only there.
 */
using UnityEngine;

public class LabelScript : MonoBehaviour
{
	
	private Vector3 pos;
	private UILabel l;
	private float y = 0.2f;
	private Camera cam;

	public void init (Vector3 p, UILabel label, int points, Camera c)
	{
		cam = c;
		name = "pLabel";
		l = label;
		l.effectStyle = UILabel.Effect.Outline;
		l.effectColor = Color.black;
		l.effectDistance = new Vector2 (1, 1);

		// Only positive values get a plus, e.g. 5 becomes "+ 5", while 0 and -3 print as "0" and
		// "-3".
		if (points > 0) {
			l.text = "+ " + points.ToString ();
		} else {
			l.text = points.ToString ();
		}
		l.fontSize = 54;
        

		pos = p;
		Destroy (gameObject, 1.2f);
	}

	private void Update ()
	{
		// Maps pos through the main camera into the init camera's world space, flattened to z = 0.
		Vector3 p = Camera.main.WorldToViewportPoint (pos);
		p = cam.ViewportToWorldPoint (p);
		p.z = 0;
        
		p.y += y;
		// The offset grows 0.5 per second from 0.2, reaching about 0.8 at destruction.
		y += Time.deltaTime / 2;

		transform.position = p;
	}
    
}
