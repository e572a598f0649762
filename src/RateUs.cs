/*
 * Shows a star-rating prompt only when the current book has more than five cats opened and the
 * shared GameValues.counterRateUs countdown has reached zero. A saved "RateUsShown" flag stops it
 * for good, and the instance's shown flag stops it for the rest of the session. Show resets the
 * stars to full and opens the main window, and star buttons call ChangeStars. Rate sends high
 * ratings to the store page and low ones to the reason window, where ChooseReason logs the pick.
 * Both the store path and ChooseReason set the saved flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RateUs : MonoBehaviour {

	int currentStep {
		get {
			return PlayerPrefs.GetInt ("RateUsStep");
		}
		set {
			PlayerPrefs.SetInt ("RateUsStep", value);
		}
	}

	string url = "https://play.google.com/store/apps/details?id=com.selrarel.cats.breeder";

	bool init;

	int maxRating = 5;
	int goodRating = 4;

	int rating;

	int stepCircle = 3;

    int counter = 4;

	public GameObject mainWindow;
	public GameObject reasonWindow;

	public Transform starsGroup;

	Image[] starsImage;

	public Sprite activeStar;
	public Sprite notactiveStar;

    private bool shown;

	void Init () {
		starsImage = starsGroup.GetComponentsInChildren<Image> ();
        init = true;
    }

    public void Show() {
        if (PlayerPrefs.GetInt("RateUsShown") > 0) return;
        if (shown) return;
       
        if (BookController.Instance.currentBook.CatsOpened <= 5) return;
        // Each call made while the countdown is nonzero spends one step, so at 2 the next two
        // eligible calls return and the third shows the prompt.
        if (GameValues.counterRateUs != 0)
        {
            GameValues.counterRateUs--;
            return;
        }
        
        
        // The star images are cached on first display, before UpdateStars reads starsImage.
        if (!init) {
			Init ();
		}

        rating = maxRating;
        UpdateStars();

        gameObject.SetActive(true);
        ShowMainWindow();

        currentStep++;

        shown = true;
        GameValues.counterRateUs--;
    }
    
	public void Close () {
		gameObject.SetActive (false);
	}

	public void ShowMainWindow () {
		mainWindow.SetActive (true);
		reasonWindow.SetActive (false);
	}

	public void CloseMainWindow () {
		mainWindow.SetActive (false);
	}

	public void ShowReasonWindow () {
		mainWindow.SetActive (false);
		reasonWindow.SetActive (true);
	}

	public void CloseReasonWindow () {
		reasonWindow.SetActive (false);
	}

	public void ChangeStars (int newRating) {
		rating = newRating;
		UpdateStars ();
	}

	public void Rate () {
		// With goodRating 4, ratings 4 and 5 open the store, and 1 to 3 ask for a reason instead.
		if (rating < goodRating) {
			ShowReasonWindow ();
		} else {
			OpenMarketPage ();
			Close ();
			PlayerPrefs.SetInt ("RateUsShown", 1);
		}
	}

	void UpdateStars () {
		for (int i = 0; i < starsImage.Length; i++) {
			// Stars fill left to right: rating 3 with five images makes indices 0 to 2 active and
			// 3 to 4 inactive.
			if (i + 1 <= rating) {
				starsImage [i].sprite = activeStar;
			} else {
				starsImage [i].sprite = notactiveStar;
			}
		}
	}

	void OpenMarketPage () {
		Application.OpenURL (url);
	}

	public void ChooseReason (int index) {
		Amplitude.Instance.logEvent ("Rate_us", new Dictionary<string, object> () { { "id", index } });
		Close ();
		PlayerPrefs.SetInt ("RateUsShown", 1);
	}

}
