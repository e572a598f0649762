/*
 * Shows the cats won in a reward one at a time, then a summary that rolls essence per cat, applies
 * bonuses and pays out. Show builds one panel per cat, new-cat or old-cat style depending on
 * OpenedTimes. Next steps through the panels and, past the last one, calls _showFinalReward. That
 * method animates the summary slots, each of which may then dissolve through _dissolveCat;
 * _countDissolve raises the finish button after the expected count. GetRewards credits the totals,
 * and Hide resets the summary and destroys the spawned panels.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RewardScreen : ScreenBase
{
    public RewardPanelNewCat NewCatPanelPrefab;
    public RewardPanelOldCat OldCatPanelPrefab;
    public Text RewardNumber;

    public Panel FinalRewardPanel;
    public Image[] FinalRewardCats;
    public Text FinalRewardEssenseCount;
    public Text FinalRewardDiamondText;
    public GameObject ButtonFinish;

    /// <summary>
    /// One panel per rewarded cat, in reward order, indexed by _currentReward.
    /// </summary>
    private Panel[] _panels;
    /// <summary>
    /// Index of the panel on screen; it equals _panels.Length once the summary is showing.
    /// </summary>
    private int _currentReward;
    private int _essenceReward;
    private int _diamondReward;
    private Cat[] _rewards;

    public static int rateUsCount = 0;
    /// <summary>
    /// Reset in Show and counted up by _countDissolve each time a dissolve sequence ends.
    /// </summary>
    private int _dissolvedCount;

    public void Show(Cat[] reward)
    {
        gameObject.SetActive(true);
        _panels = new Panel[reward.Length];
        _rewards = reward;
        RewardNumber.gameObject.SetActive(true);
        SoundPlayer.Instance.StopSong();

        _dissolvedCount = 0;

        int i = 0;
        foreach (var cat in reward)
        {
            // A cat whose OpenedTimes is exactly 1 gets the new-cat panel; any other count gets
            // the old-cat panel.
            if (cat.OpenedTimes == 1)
            {
                _panels[i] = Instantiate(NewCatPanelPrefab);
                // Passing false to SetParent keeps the prefab's local layout under this screen
                // instead of keeping its world position.
                _panels[i].GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(), false);
                _panels[i].SetCat(cat);
            }
            else
            {
                _panels[i] = Instantiate(OldCatPanelPrefab);
                _panels[i].GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(), false);
                _panels[i].SetCat(cat);
            }
            _panels[i].gameObject.SetActive(false);
            ++i;
        }
        _currentReward = 0;
        // Show needs at least one cat: with an empty reward, index 0 does not exist here.
        _panels[_currentReward].Show();
        _essenceReward = 0;
        _diamondReward = 0;
        // The counter starts at 1 of the reward count; Next sets it to _currentReward + 1.
        RewardNumber.text = Dordevel.Localizator.localized("your_reward").AsFormat(1, _rewards.Length);
    }

    public void Next()
    {
        // Once the summary is up, further Next calls return without doing anything.
        if(_currentReward >= _panels.Length)
        {

            return;
        }
        _panels[_currentReward].Hide();
        _currentReward++;
        // The label is set before the branch; on the summary path, _showFinalReward then hides it.
        RewardNumber.text = Dordevel.Localizator.localized("your_reward").AsFormat(_currentReward+1, _rewards.Length);
        if (_currentReward < _panels.Length)
        {
            _panels[_currentReward].Show();
        }
        else
        {
            _showFinalReward();
        }
    }

    private void _showFinalReward()
    {
        // Slots past the reward count are hidden; the rest get their cat's sprite and an entrance
        // delayed by 0.5 seconds per slot index.
        for(int i = 0; i < FinalRewardCats.Length; i++)
        {
            // Copies i for the lambda, so each completion callback dissolves its own slot and not
            // the loop's final index.
            int safei = i;

            if (i >= _rewards.Length)
            {
                FinalRewardCats[i].gameObject.SetActive(false);
                continue;
            }
            FinalRewardCats[i].gameObject.SetActive(true);
            FinalRewardCats[i].sprite = _rewards[i].Image;

            FinalRewardCats[i].transform.localScale = new Vector3(0, 0, 0);
            FinalRewardCats[i].transform.DOScale(new Vector3(1, 1, 1), 0.7f).SetDelay(0.5f * i).SetEase(Ease.OutBounce);
            FinalRewardCats[i].transform.DORotate(new Vector3(0, 0, 1440), 0.5f, RotateMode.FastBeyond360).SetDelay(0.5f * i)
                .OnComplete(() =>
                {
                    // The last slot index, catRewardMaxCount - 1, never dissolves and gets no
                    // essence roll; Hide resets it as the diamond slot.
                    if (safei < GameValues.catRewardMaxCount - 1)
                    {
                        _dissolveCat(FinalRewardCats[safei]);
                    }
                });

            if (i < GameValues.catRewardMaxCount - 1)
            {
                // The roll is 0 to 99. Below 70 gives 10 essence with a clear white tint, 70 to 89
                // gives 25 with red, and 90 to 99 gives 50 with yellow. For example, a roll of 85
                // gives 25.
                int roll = Random.Range(0, 100);
                int count = 0;
                Color tint = new Color(1, 1, 1, 0);
                if (roll < 70)
                {
                    count = 10;
                }
                else if (roll < 90)
                {
                    count = 25;
                    tint = new Color(1, 0, 0, 0);
                }
                else if (roll < 100)
                {
                    count = 50;
                    tint = new Color(0.8f, 0.8f, 0, 0);
                }

                // Child 5 holds the per-cat amount text and child 0 the image tinted by rarity;
                // both start at zero alpha and _dissolveCat fades them in.
                FinalRewardCats[i].transform.GetChild(5).GetComponent<Text>().text = "+" + count;
                FinalRewardCats[i].transform.GetChild(0).GetComponent<Image>().color = tint;
                _essenceReward += count;
            }
        }
        // bonus for all cats in book
        if (_rewards.Length == GameValues.catRewardMaxCount)
        {
            //diamond bonus
            _diamondReward += 1;
            // essense bonus
            _essenceReward = (int)(_essenceReward * 1.8f);
        }

        // Multipliers apply one after another, truncating after each. For example, 70 essence with
        // a full reward becomes 126, then 138 with MoreEssence. The basket has one Boost value, so
        // at most one of these three branches matches.
        if (RoomController.Instance.CurrentRoom.currentBasket.Boost == BasketBoosters.MoreEssence)
        {
            _essenceReward = (int)(_essenceReward * 1.1f);
        }
        if (RoomController.Instance.CurrentRoom.currentBasket.Boost == BasketBoosters.EssenseIncome)
        {
            _essenceReward = (int)(_essenceReward * 1.2f);
        }
        if(RoomController.Instance.CurrentRoom.currentBasket.Boost == BasketBoosters.MoreCrystall)
        {
            _diamondReward++;
        }

        // The active booster adds 20%, or 25% when the basket boost is BoostBooster, which none of
        // the three basket branches above matches.
        if (BoostersControllerCat.IsBoosting && GameValues.CurrentBooster == 2)
        {
            float multiplier = 1.2f;
            if (RoomController.Instance.CurrentRoom.currentBasket.Boost == BasketBoosters.BoostBooster)
                multiplier = 1.25f;
            _essenceReward = (int)(_essenceReward * multiplier);
        }


        RewardNumber.gameObject.SetActive(false);

        FinalRewardPanel.Show();
        FinalRewardEssenseCount.color = new Color(1, 1, 1, 0);
        // The essence total fades in after a delay, in seconds, equal to the number of rewarded
        // cats.
        FinalRewardEssenseCount.DOFade(1, 0.4f).SetDelay(_rewards.Length);
        FinalRewardDiamondText.text = "+" + _diamondReward;
        FinalRewardEssenseCount.text = "+" + _essenceReward;

        float y = FinalRewardEssenseCount.transform.position.y;
        float z = FinalRewardEssenseCount.transform.position.z;
        // Centres the total at world x 0 while keeping its y and z.
        FinalRewardEssenseCount.transform.position = new Vector3(0, y, z);
    }

    /// <summary>
    /// Shakes the slot, fades in its child-1 diamond, then flies it to the world origin while the
    /// diamond total fades in.
    /// </summary>
    private void _spawnDiamond(Image cat)
    {
        Image diamond = cat.transform.GetChild(1).GetComponent<Image>();
        diamond.gameObject.SetActive(true);
        diamond.color = new Color(1, 1, 1, 0);

        Sequence seq = DOTween.Sequence();
        seq.Append(cat.transform.DOShakeScale(0.5f, 0.8f, 19, 60, true))
            .Append(diamond.DOFade(1f, 0.8f))
            .Append(diamond.transform.DOMove(new Vector3(0, 0, diamond.transform.position.z), 1f))
            .Join(FinalRewardDiamondText.DOFade(1f, 0.4f));
    }

    private void _dissolveCat(Image cat)
    {
        // Children 0 to 5 of each summary slot are read by index, so the slot prefab's child order
        // must match.
        Image cat1 = cat.transform.GetChild(0).GetComponent<Image>();
        Image cat1Light = cat.transform.GetChild(1).GetComponent<Image>();
        Image cat2Light = cat.transform.GetChild(2).GetComponent<Image>();
        ParticleSystem particles = cat.transform.GetChild(3).GetComponent<ParticleSystem>();
        Image essenceReceived = cat.transform.GetChild(4).GetComponent<Image>();


        Text essenceReceivedText = cat.transform.GetChild(5).GetComponent<Text>();
        cat1.gameObject.SetActive(true);
        cat1Light.gameObject.SetActive(true);
        cat1Light.color = new Color(1, 1, 1, 0);
        cat2Light.gameObject.SetActive(true);
        cat2Light.color = new Color(1, 1, 1, 0);
        essenceReceived.gameObject.SetActive(true);
        essenceReceived.color = new Color(1, 1, 1, 0);
        essenceReceivedText.gameObject.SetActive(true);
        essenceReceivedText.color = new Color(1, 1, 1, 0);
        // A light flashes as the slot image turns clear, the lights cross-fade into child 0, and
        // child 0 fades out and bursts 20 particles. The essence icon and amount then appear;
        // after 0.8 seconds the icon flies to the world origin while the text fades. Completion
        // counts the dissolve.
        Sequence seq = DOTween.Sequence();
        seq.Append(cat2Light.DOFade(1f, 0.2f).OnComplete(() => {
                cat.color = new Color(1, 1, 1, 0);
            }))
            .Append(cat2Light.DOFade(0, 0.2f))
            .Join(cat1Light.DOFade(1f, 0.2f).SetEase(Ease.Linear))
            .Append(cat1Light.DOFade(0, 0.2f))
            .Join(cat1.DOFade(1f, 0.2f).SetEase(Ease.Linear))
            .Append(cat1.DOFade(0, 0.2f).SetEase(Ease.Linear).OnComplete(() => {
                particles.gameObject.SetActive(true);
                particles.Emit(20);
            }))
            .Append(essenceReceived.DOFade(1f, 0.4f))
            .Join(essenceReceivedText.DOFade(1f, 0.4f))
            .Append(essenceReceived.transform.DOMoveX(0.0f, 0.5f).SetDelay(0.8f))
            .Join(essenceReceived.transform.DOMoveY(0.0f, 0.5f))
            .Join(essenceReceivedText.DOFade(0f, 0.4f))
            .OnComplete(() => {
                _countDissolve();
            });
    }

    private void _countDissolve()
    {
        _dissolvedCount++;
        // The button moves only when the count reaches catRewardMaxCount - 1, the number of slots
        // that dissolve in a full reward.
        if (_dissolvedCount == GameValues.catRewardMaxCount - 1)
        {
            ButtonFinish.transform.DOKill();
            // Raises the button to world y -3; Hide puts it back at -7.5.
            ButtonFinish.transform.DOMoveY(-3, 1f);

        }
    }

    /// <summary>
    /// The summed essence reward is added to GameValues.Money and the diamond bonus to
    /// GameValues.Diamonds.
    /// </summary>
    public void GetRewards()
    {
        // The rate-us window opens before the totals are credited.
        ScreenControllerCat.Instance.RateUsWindow.Show();
        GameValues.Money += _essenceReward;
        GameValues.Diamonds += _diamondReward;
        // The book progress on the top bar follows the cats this reward opened.
        ScreenControllerCat.Instance.topBar.UpdateBookState();
        Hide();
    }

    public override void Hide()
    {
        // The top bar stays hidden only for book "1" with no cats opened.
        if (!(BookController.Instance.currentBook._bookName == "1" && BookController.Instance.currentBook.CatsOpened == 0))
        {
            ScreenControllerCat.Instance.topBar.Show();
        }
        
        // Resets the dissolving slots: the essence icon returns to local origin and is hidden, and
        // the slot image is made opaque again; the last slot is skipped.
        for(int i = 0; i < FinalRewardCats.Length - 1; i++)
        {
            FinalRewardCats[i].transform.GetChild(4).localPosition = new Vector3(0, 0, 0);
            FinalRewardCats[i].transform.GetChild(4).gameObject.SetActive(false);
            FinalRewardCats[i].color = new Color(1,1,1,1);
        }

        // With a full-size slot array, the last slot's diamond and the diamond total are made
        // transparent again and the diamond returns to local origin.
        if (FinalRewardCats.Length == GameValues.catRewardMaxCount)
        {
            FinalRewardDiamondText.color = new Color(1,1,1,0);
            Image diamond = FinalRewardCats[GameValues.catRewardMaxCount - 1].transform.GetChild(1).GetComponent<Image>();
            diamond.gameObject.SetActive(true);
            diamond.color = new Color(1, 1, 1, 0);
            diamond.transform.localPosition = new Vector3(0, 0, 0);
        }

        ButtonFinish.transform.DOKill();
        float x = ButtonFinish.transform.position.x;
        float z = ButtonFinish.transform.position.z;
        ButtonFinish.transform.position = new Vector3(x, -7.5f, z);

        FinalRewardPanel.gameObject.SetActive(false);

        // Destroys every child from index 2 onward, which includes the panels Show parented here;
        // the first two children stay.
        for (int i = 2; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        RoomController.Instance.CurrentRoom.ShowBack();
        
        gameObject.SetActive(false);

        // An interstitial is shown only after at least one recorded run, without NoAds, and when
        // the current book has more than 6 cats opened.
        if(PlayerPrefs.GetInt("runs", 0) >= 1)
        {
            InappScreen.ShowNoadsButton.Invoke(!GameValues.NoAds);
            if (!GameValues.NoAds)
            {
                if (BookController.Instance.currentBook.CatsOpened > 6)
                {
                    Dordevel.DordevelLocator.getPlugin().ShowInterstitial();

                }
            }
        }
        
        
    }
}
