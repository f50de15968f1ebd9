/*
 * Clickable difficulty option that raises Clicked with itself, letting a listener read its Value,
 * Label and Sprite.
 */
using UnityEngine;

public class DifficultyBubble : MonoBehaviour
{
	public event DifficultyBubble.ClickHandler Clicked;

	private void OnClick()
	{
		if (this.Clicked != null)
		{
			this.Clicked(this);
		}
	}

	public int Value;

	public UILabel Label;

	public UISprite Sprite;

	public delegate void ClickHandler(DifficultyBubble difficultyBubble);
}
