/*
 * Shows an explanation window before the first rewarded action only; a PlayerPrefs flag makes
 * every later InvokeMethod call run the action at once. DoMethod runs the stored action and then
 * closes the window.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class RewardInfoWindow : MonoBehaviour {
	public Action successMethod;
	public void Open(Action method)
	{
		gameObject.SetActive(true);
		successMethod = method;
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	public void DoMethod()
	{
		successMethod();
		Close();
	}

	public void InvokeMethod(Action method)
	{
		if (PlayerPrefs.GetInt("isRewardInfoWindowShown") == 0)
		{
			Open(method);
			PlayerPrefs.SetInt("isRewardInfoWindowShown", 1);
		} else
		{
			method();
		}
	}
}
