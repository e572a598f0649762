/*
 * Main room screen that mostly forwards calls to the current room held by RoomController, and
 * closes or hides mini-games. Show displays the current room before the base screen logic runs.
 * The cat tutorial either reveals the top bar once the "Tutorial Moving Cats" key exists, or
 * points a finger from the first cat on room 0's shelf to room 0's basket.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MainScreen : ScreenBase
{
    public GameObject DarkOverlay;
    public GameObject CloudReward;
    public ParticleSystem particles;

    public Image ImageReward;
    public GameObject MinigameTutorial;
    public GameObject CloseMiniGameButton;

    public void ShowNewBook()
    {
    }

    public override void Hide()
    {
    }

    public override void Show()
    {
        RoomController.Instance.CurrentRoom.Show();
        base.Show();
    }

    public void Tutorial_ShowCat()
    {
        if (PlayerPrefs.HasKey("Tutorial Moving Cats"))
            ScreenControllerCat.Instance.topBar.Show();
        else
            Finger.Instance.Set(RoomController.Instance.Rooms[0].LocalShelf.ContainerCats.transform.GetChild(0).position,
                RoomController.Instance.Rooms[0].Basket.transform.position);
    }

    public void ShowGetReward()
    {
        RoomController.Instance.CurrentRoom.ShowGetReward();
    }
    public void ShowMagic()
    {
        RoomController.Instance.CurrentRoom.ShowMagic();
    }

    public void HideForRewards()
    {
        RoomController.Instance.CurrentRoom.HideForRewards();
    }

    public void ShowBack()
    {
        RoomController.Instance.CurrentRoom.ShowBack();
    }

    public void ShowBooks()
    {
        RoomController.Instance.CurrentRoom.ShowBooks();
    }

    public void CloseMiniGame()
    {
        // Closes the two game screens named here along with the room's mini-game.
        ScreenControllerCat.Instance.gameScreen.ForceClose();
        ScreenControllerCat.Instance.connectGameScreen.ForceClose();
        RoomController.Instance.CurrentRoom.CloseMiniGame();
    }

    public void HideMiniGame()
    {
        SoundPlayer.Instance.RandomizeSfx(SoundPlayer.Instance.Button);

        // Stops any earlier backdrop tween so this one-second fade ends in the choice screen being
        // hidden.
        ScreenControllerCat.Instance.choiceScreen.Backdrop.DOKill();
        ScreenControllerCat.Instance.choiceScreen.Backdrop.DOFade(0, 1).OnComplete(() =>
        {
            ScreenControllerCat.Instance.choiceScreen.Hide();
        });

        RoomController.Instance.CurrentRoom.BringBackParticles();
    }
}
