/*
 * Types one string out letter by letter into a TextMeshProUGUI. The letter count comes from the
 * time since SetText, speed and the MessageSpeed slider. isFinished turns true once all letters
 * show, and Finish forces that at once. Opacity and UserOpacity, which right and left clicks
 * change, multiply into the canvas group alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TextWindow : MonoBehaviour
{
	public int TextWindowNum;
	TextMeshProUGUI text;
	public float speed = 10;//1秒間に表示する文字数

	float StartTime;
	string CurrentString;
	int CurrentLetter;
	TimeFloat Opacity = new TimeFloat(1.0f);
	TimeFloat UserOpacity = new TimeFloat(1.0f);

	public CanvasGroup canvasGroup;
	public Image textBack;
	public Image nameBack;
	Color backColor;

	void Awake()
	{
		CM.textWindow = this;
	}

	public void Reset()
	{
		Color color = new Color(0, 144 / 255.0f, 170 / 255.0f, 200 / 255.0f);
		SetColor(color);
	}

	public void SetOpacity(float opacity, float time)
	{
		Opacity.Start(time, opacity);
	}
	public void SetUserOpacity(float opacity, float time)
	{
		UserOpacity.Start(time, opacity);
	}
	public void SetColor(Color c)
	{
		backColor = c;
	}

	public float GetUserOpacity()
	{
		return UserOpacity.Value;
	}

	public void SetText(string txt)
	{
		GetTextComponent();

		if (txt.Length == 0)
		{
			txt = " ";
		}

		text.text = "";
		CurrentString = txt;
		CurrentLetter = 0;
		StartTime = Time.time;
	}

	public bool isFinished()
	{
		if (CurrentString == null)
		{
			return true;
		}
		// Before any SetText, CurrentString is null and the window counts as finished, so the
		// first Next goes ahead.
		return CurrentLetter == CurrentString.Length;
	}

	public void Finish()
	{
		// A start far in the past makes the letter count reach the full length. The direct Update
		// applies it in this frame, so isFinished is true immediately.
		StartTime = -9999;
		Update();
	}

	void GetTextComponent()
	{
		if (text == null)
		{
			text = GetComponent<TextMeshProUGUI>();
		}
	}

	void Update()
	{
		canvasGroup.alpha = Opacity.Value * UserOpacity.Value;

		// The window-opacity setting scales the colour's alpha on both backgrounds.
		Color back = backColor;
		back.a *= CM.configPanel.WindowOpacity.value;
		textBack.color = back;
		nameBack.color = back;

		GetTextComponent();

		if (CurrentString == null)
		{
			return;
		}

		if (CurrentString.Length > 0)
		{
			float s = CM.configPanel.MessageSpeed.value * speed;
			float time = Time.time - StartTime;
			// With speed 10 and the slider at 0.5, s is 5 letters per second; after 1.1 s,
			// Ceil(5.5) shows 6 letters.
			CurrentLetter = (int)Mathf.Ceil(s * time);

			CurrentLetter = Mathf.Min(CurrentLetter, CurrentString.Length);
			text.text = CurrentString.Substring(0, CurrentLetter);
		}
		else
		{
			text.text = "";
		}
	}
}
