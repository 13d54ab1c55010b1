/*
 * Shows a non-negative integer as a row of digit images, each using the sprite named spriteName
 * plus that digit, and hides unused images. With Center alignment the shown digits are spaced
 * evenly around zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIImageNumbers : MonoBehaviour
{
	public enum Align
	{
		Left,
		Center,
		Right
	}

	public int value;

	public Image[] imageNumbers;

	public string spriteName;

	public float space;

	public Align align = Align.Center;

	private void Start()
	{
	}

	public void SetValue(int value)
	{
		this.value = value;
		UpdateUI();
	}

	public void UpdateUI()
	{
		if (value < 0)
		{
			value = 0;
		}
		string text = value.ToString();
		int shownCount = 0;
		for (int i = 0; i < imageNumbers.Length; i++)
		{
			// If the number has more digits than there are images, every image is hidden rather
			// than the number being cut short.
			if (text.Length <= imageNumbers.Length && i < text.Length)
			{
				char c = text[i];
				imageNumbers[i].gameObject.SetActive(true);
				imageNumbers[i].sprite = SpriteListData.GetSprite(spriteName + c.ToString());
				imageNumbers[i].Rebuild(CanvasUpdate.PreRender);
				shownCount++;
			}
			else
			{
				imageNumbers[i].gameObject.SetActive(false);
			}
		}
		// A single digit sits at zero whatever the alignment; for more digits, Left and Right
		// leave positions as they were.
		if (shownCount == 1)
		{
			imageNumbers[shownCount - 1].rectTransform.anchoredPosition = Vector2.zero;
			return;
		}
		if (align == Align.Center)
		{
			// Example: three digits with space 20 give startX -20, so x = -20, 0 and 20.
			float startX = space * (shownCount - 1);
			startX = -startX / 2f;
			for (int j = 0; j < imageNumbers.Length; j++)
			{
				if (imageNumbers[j].gameObject.activeInHierarchy)
				{
					imageNumbers[j].rectTransform.anchoredPosition = new Vector2(startX + space * j, 0f);
				}
			}
		}
	}
}
