/*
 * Runs a daily gift where the player opens either a basic box worth 100 coins or a premium box
 * worth 350. After a one second pause it records today's day of the year under "Last Day", swaps
 * the boxes for a spinning shine and a coin text, and closes itself three seconds later. The _gave
 * flag lets only the first box choice pay out for the life of this component.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class DailyScreen : MonoBehaviour
{
    public Image BoxPremium;
    public Image BoxBasic;
    public Sprite SpritePremiumOpened;
    public Sprite SpriteBasicOpened;
    public GameObject Shine;
    public Text MoneyText;

    private bool _gave;
    private bool _showReward;
    private int money;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void ChooseBasic()
    {
        // Because _gave is never reset, a second tap on either box does nothing, even after the
        // screen is shown again.
        if (_gave)
            return;

        _gave = true;

        money = 100;
        GameValues.Money += money;

        BoxBasic.sprite = SpriteBasicOpened;

        StartCoroutine(GiveReward());
    }

    public void ChoosePremium()
    {
        if (_gave)
            return;

        _gave = true;

        money = 350;
        GameValues.Money += money;

        BoxPremium.sprite = SpritePremiumOpened;

        StartCoroutine(GiveReward());
    }

    private IEnumerator GiveReward()
    {
        yield return new WaitForSeconds(1);

        PlayerPrefs.SetInt("Last Day", DateTime.Today.DayOfYear);

        // Hides the first child, which holds the box choice, so only the shine and reward text
        // stay visible.
        gameObject.transform.GetChild(0).gameObject.SetActive(false);
        Shine.SetActive(true);
        MoneyText.text = Localizator.localized("plus_coins").AsFormat(money);
        MoneyText.gameObject.SetActive(true);
        _showReward = true;
        StartCoroutine(Hide());
    }

    private IEnumerator Hide()
    {
        yield return new WaitForSeconds(3);

        gameObject.SetActive(false);
    }

    public void Update()
    {
        if (_showReward == false)
            return;

        // Turns the shine by one degree each frame, so its speed follows the frame rate.
        Shine.transform.localRotation *= Quaternion.Euler(0, 0, 1);
    }
}
