// Stand-in for NGUI: the widgets, panel and click listener that the game uses. Nothing is drawn;
// each keeps its state for the scripts and the player to read.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	[SerializeField] Color mColor = Color.white;
	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
}

public class UILabel : UIWidget {
	public enum Effect { None, Shadow, Outline }
	[SerializeField] string mText = "";
	[SerializeField] Effect mEffectStyle;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Vector2 mEffectDistance = new Vector2(1, 1);
	[SerializeField] int mFontSize = 16;
	[SerializeField] Font mFont;
	public string text { get { return mText; } set { mText = value ?? ""; } }
	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
	public Vector2 effectDistance { get { return mEffectDistance; } set { mEffectDistance = value; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
	public Font trueTypeFont { get { return mFont; } set { mFont = value; } }
}

public class UISprite : UIWidget {
	[SerializeField] string mSpriteName = "";
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UIPanel : MonoBehaviour {
	[SerializeField] float mAlpha = 1f;
	public float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

// Delivers a click, which NGUI sends as OnClick, to the delegates registered on the object.
public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	void OnClick() {
		if (onClick != null) onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
