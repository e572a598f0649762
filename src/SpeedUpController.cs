/*
 * Counts down a room's remaining time as MM:SS text and, on request, moves the room's end time
 * earlier in fixed steps spread over frames. ShortenTime starts a cut and pulses the object.
 * Update applies a step every third frame until the requested seconds are reached. It then saves
 * the new end time under the room's name, shows a localized minus-minutes label and clears
 * GameValues.Playing. Both rely on _parentRoom, which Start reads from the parent object.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class SpeedUpController : MonoBehaviour
{
	private void Start()
	{
		this._timeText = base.transform.GetChild(0).GetComponent<Text>();
		this._minusText = base.transform.GetChild(1).GetComponent<Text>();
		this._decreaseBy = 1;
		this._decreasing = false;
		this._decreaseCounter = 0;
		this._parentRoom = base.transform.parent.GetComponent<Room>();
	}

	public void Initialize(Room parentRoom)
	{
		if (this._initialized)
		{
			return;
		}
		this._initialized = true;
		this._parentRoom = parentRoom;
	}

	public void ShortenTime(int decreaseBy)
	{
		this._decreaseBy = 1;
		this._decreasing = false;
		this._decreaseCounter = 0;
		this._decreaseBy = decreaseBy;
		base.transform.DOKill(false);
		// Killing running tweens first keeps pulses from stacking; the scale rises to 1.2 over one
		// second and yoyos back.
		base.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 1f).SetEase(Ease.InQuad).SetLoops(2, LoopType.Yoyo);
		this._decreasing = true;
	}

	public void StopDecreasing()
	{
		this._decreasing = false;
	}

	private void Update()
	{
		if (this._decreaseDelay == 2 && this._decreasing)
		{
			// Each step removes 60 × customDecreaseBooster seconds, 120 with the default of 2.
			int stepSeconds = 60 * this.customDecreaseBooster;
			this._parentRoom.TimeEnd = this._parentRoom.TimeEnd.Subtract(new TimeSpan(0, 0, stepSeconds));
			this._decreaseCounter += stepSeconds;
			// Steps stop once the amount is reached. For example, decreaseBy 600 removes 600
			// seconds, and the label shows 600/60 = 10 minutes.
			if (this._decreaseCounter >= this._decreaseBy)
			{
				this._decreasing = false;
				// Stored in the DateTime binary form under the key "<RoomName> TimeEnd".
				PlayerPrefs.SetString(this._parentRoom.RoomName + " TimeEnd", this._parentRoom.TimeEnd.ToBinary().ToString());
				this._minusText.gameObject.SetActive(true);
				this._minusText.DOKill(false);
				this._minusText.transform.localScale = Vector3.zero;
				this._minusText.transform.DOScale(Vector3.one, 1f).SetEase(Ease.InOutQuad).SetLoops(2, LoopType.Yoyo).OnComplete(delegate()
				{
					this._minusText.gameObject.SetActive(false);
				});
				this._minusText.text = Localizator.localized("minus_n_minutes", SystemLanguage.Unknown).AsFormat(new object[]
				{
					this._decreaseBy / 60
				});
				GameValues.Playing = false;
			}
		}
		// Across frames the check sees _decreaseDelay as 0, 2, 4 in turn (0→2, 2→4, 4→5→0), so a
		// step lands every third frame.
		this._decreaseDelay++;
		if (this._decreaseDelay != 5)
		{
			this._decreaseDelay++;
		}
		else
		{
			this._decreaseDelay = 0;
		}
		string timeString = this.GetTimeString();
		if (timeString == string.Empty)
		{
			return;
		}
		this._timeText.text = timeString;
	}

	public string GetTimeString()
	{
		TimeSpan timeSpan = this._parentRoom.TimeEnd - DateTime.Now;
		if (timeSpan.TotalSeconds <= 0.0)
		{
			timeSpan = TimeSpan.Zero;
		}
		// Only the minute and second parts are used, so 1:05:30 reads 05:30, and past times show
		// 00:00.
		return string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
	}

	private Text _timeText;

	private Text _minusText;

	private int _decreaseBy;

	public bool _decreasing;

	private int _decreaseCounter;

	private int _decreaseDelay;

	private Room _parentRoom;

	private bool _initialized;

	private int customDecreaseBooster = 2;
}
