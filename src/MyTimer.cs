/*
 * Keeps named timers in PlayerPrefs, each stored as the start time's DateTime.ToBinary value
 * written as a string under its key. Callers start a timer, read its elapsed or remaining time,
 * collect whole heart-restore periods, and delete the key to stop it. Each reader logs and returns
 * a fallback value when the key is absent.
 */
using System;
using UnityEngine;

public class MyTimer : MonoBehaviour
{

	public static bool HasCustomeTimer(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void StartCustomeTimer(string key)
	{
		// Keeps an existing start time; HardStartCustomeTimer overwrites it.
		if (PlayerPrefs.HasKey(key))
		{
			Debug.Log(string.Format("Timer with key \"{0}\" already exist!", key));
			return;
		}
		
		PlayerPrefs.SetString(key, DateTime.Now.ToBinary().ToString());
	}

    public static void HardStartCustomeTimer(string key)
    {
        PlayerPrefs.SetString(key, DateTime.Now.ToBinary().ToString());
    }

    public static int GetCustomeTimeInSeconds(string key)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			Debug.Log(string.Format("Timer with key {0} not found!", key));
			return 0;
		}


		DateTime oldDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(key)));

		var difference = DateTime.Now.Subtract(oldDate);
		return (int)difference.TotalSeconds;
		
	}

	public static string GetCustomeTimeInString(string key)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			Debug.Log(string.Format("Timer with key {0} not found!", key));
			return "not found";
		}


		DateTime oldDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(key)));

		// Shows the time left in the current period: with 1800 seconds and 600 elapsed it gives
		// 00:20:00. Only the Hours field is printed, with no days.
		var difference = TimeSpan.FromSeconds(heartRestorePeriod) - DateTime.Now.Subtract(oldDate);
		return string.Format("{0:00}:{1:00}:{2:00}", difference.Hours, difference.Minutes, difference.Seconds);
	}

	public static int CustomeTimeGetFullCiclesWithReSetTimer(string key)
	{

		if (!PlayerPrefs.HasKey(key))
		{
			Debug.Log(string.Format("Timer with key {0} not found!", key));
			return 0;
		}


		DateTime oldDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(key)));

		var difference = DateTime.Now.Subtract(oldDate);

		int fullCycles = (int)difference.TotalSeconds/heartRestorePeriod;
		if (fullCycles < 1)
			return 0;

		// Moving the start to now minus the leftover keeps partial progress: 4000 seconds elapsed
		// with period 1800 returns 2 and leaves the timer 400 seconds in.
		int remainder = (int)difference.TotalSeconds % heartRestorePeriod;
		var newDate = DateTime.Now.AddSeconds(-remainder);

		PlayerPrefs.SetString(key, newDate.ToBinary().ToString());

		return fullCycles;
	}

	public static void StopCustomeTimer(string key)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			Debug.Log(string.Format("Timer with key {0} not found!", key));
			return;
		}
		PlayerPrefs.DeleteKey(key);
	}

    /// <summary>
    /// Cheat mode shortens every period.
    /// </summary>
    public static int heartRestorePeriod = GameValues.showCheats ? 120 : 1800;
    public static int nextDay = GameValues.showCheats ? 300 : 86400;

    public static string heartKey = "heart";

    public static int breedTime = GameValues.showCheats ? 240 : 3600;
}
