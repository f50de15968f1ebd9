// Stand-in for NGUI 2 (outside code): the widgets UIWidget, UISprite, UIFilledSprite, UILabel and UITexture, which keep their values (nothing is drawn).
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	protected virtual void Awake() { }
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UIFilledSprite : UISprite
{
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mMaxLineCount;

	public string text { get { return mText; } set { mText = value; } }
	// 0: no limit.
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; } }
	// Without a font there is no wrapping: the text is shown as written.
	public string processedText { get { return mText; } }
	// The printed size in lines: x the longest line (in characters), y the number of lines.
	public Vector2 relativeSize
	{
		get
		{
			string[] lines = (mText ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Math.Max(longest, line.Length);
			return new Vector2(longest, lines.Length);
		}
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}
