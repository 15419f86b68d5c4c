/*
 * Scrolls a faint grid sprite behind the start menu without end: Start builds two children from
 * the same sprite side by side, and Update moves both left at 0.5 units per second, moving
 * whichever passes local x -4 to just behind the other.
 */
using UnityEngine;

public class StartMenuGrid : MonoBehaviour {
	
	public Sprite parallaxImg;
	private GameObject parallax1, parallax2;
	private float pSize;
	private Vector3 parallax1StartPosition;
	private float speed = 0.5f;

	void Start () {
		parallax1StartPosition = new Vector3(1.3f, 1.0f, 0.0f);
		
		parallax1 = new GameObject();
		SpriteRenderer sr1 = parallax1.AddComponent<SpriteRenderer>();
		sr1.sprite = parallaxImg;
		
		parallax1.transform.parent = transform;
		parallax1.transform.localPosition = parallax1StartPosition;
		parallax1.name = "grid1";
		
		// Width of the sprite in world units, read from its renderer bounds; it sets the spacing
		// for the two tiles.
		pSize = sr1.renderer.bounds.size.x;
		
		parallax2 = new GameObject();
		SpriteRenderer sr2 = parallax2.AddComponent<SpriteRenderer>();
		sr2.sprite = parallaxImg;
		
		parallax2.transform.parent = transform;
		// The tiles overlap by 0.013 units, removing the gap that could show between them.
		parallax2.transform.localPosition = new Vector3(parallax1.transform.localPosition.x + pSize - 0.013f, 
		                                                parallax1StartPosition.y, 0.0f);
		parallax2.name = "grid2";
		
		// Both tiles get 70/255 alpha, roughly 27% opacity.
		sr1.color = new Color (1.0f, 1.0f, 1.0f, (float)70/255);
		sr2.color = new Color (1.0f, 1.0f, 1.0f, (float)70/255);
	}

	void Update () {
		
		parallax1.transform.Translate(Vector3.left * Time.deltaTime * speed);
		parallax2.transform.Translate(Vector3.left * Time.deltaTime * speed);

		
		// The tile at local x -4 or less is moved to the other's x plus the sprite width, so the
		// pair stays continuous.
		if (parallax1.transform.localPosition.x <= -4.0f)
			parallax1.transform.localPosition = new Vector3(parallax2.transform.localPosition.x + pSize - 0.013f, 
			                                                parallax1StartPosition.y, 0.0f);
		if (parallax2.transform.localPosition.x <= -4.0f)
			parallax2.transform.localPosition = new Vector3(parallax1.transform.localPosition.x + pSize - 0.013f, 
			                                                parallax1StartPosition.y, 0.0f);
	}

}
