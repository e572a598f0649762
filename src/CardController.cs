/*
 * Runs the pairs game. Show collects the child cards and GiveCards assigns shuffled pairs. Update
 * then deals the cards one at a time, polling each card's Begin until it returns true. Cards
 * report face-up flips through OpenCard, which keeps the first card of a turn and then either
 * marks a matching pair opened or flips both cards back. Once every card is opened, Update sweeps
 * the cards off with End, and the game resets, grants reward 0 and hides.
 */
using UnityEngine;
using System.Linq;

public class CardController : ScreenBase
{
	public Sprite[] CardFaces;

	private Card[] _cards;

	/// <summary>
	/// Public so cards can ignore clicks while dealing is under way.
	/// </summary>
	public bool givingCards;

	private bool collectingCards;

	private bool _idle = true;

	private int _opened;

	/// <summary>
	/// First face-up card of the current turn, or null when none is waiting.
	/// </summary>
	private Card _currentCard;

	private int currentCardIndex;

	public override void Show()
	{
		if (!_idle)
			return;
		gameObject.SetActive(true);
		_cards = new Card[transform.childCount];
		_currentCard = null;
		currentCardIndex = 0;
		for (int i = 0;i < transform.childCount;i++)
		{
			_cards[i] = transform.GetChild(i).GetComponent<Card>();
			_cards[i].setController(this);
		}
		GiveCards();
	}

	public override void Hide()
	{
		gameObject.SetActive(false);
        ScreenControllerCat.Instance.mainScreen.HideMiniGame();
    }

    private void _fillCards()
    {
        int[] result = new int[_cards.Length];

        for(int i = 0; i < _cards.Length; i++)
        {
            result[i]=i;
        }
        result = result.GetShuffle().ToArray();
        result.LogCollection();
        var type = 0;
        for (int i = 0; i < _cards.Length; i++ )
        {
            _cards[result[i]].transform.position = new Vector3(0, -7);
            // Type runs 0,0,1,1,2,2 and so on because it grows after every odd i, so consecutive
            // shuffled slots form pairs. Both cards of a pair read CardFaces[result[type]], the
            // same face. CardFaces needs at least as many entries as there are cards, since
            // result[type] can reach the last index.
            _cards[result[i]].Type = type;
            _cards[result[i]].FrontImage = CardFaces[result[type]];
            if (i%2 == 1)
                type++;
        }
        
    }

    public void OpenCard(Card card)
    {
        if (_currentCard == null)
        {
            _currentCard = card;
        }
        else
        {
            // The reference check stops a card from matching itself.
            if (_currentCard.Type == card.Type && _currentCard != card)
            {
                _currentCard.Opened = card.Opened = true;
                _currentCard = null;
                // Counts opened cards, not pairs, so it is compared with the card total.
                _opened += 2;
                if (_opened == _cards.Length)
                {
                    CollectCards();
                }
            }   
            else
            {
                _currentCard.FlipBack();
                card.FlipBack();
                _currentCard = null;
                currentCardIndex= 0;
            }
        }
        
    }

    public void GiveCards()
    {
        if (!_idle)
            return;
        SoundPlayer.Instance.PlaySingle(SoundPlayer.Instance.Shuffle);
        _fillCards();
        givingCards = true;
        _idle = false;
    }

    public void CollectCards()
    {
        collectingCards = true;
        SoundPlayer.Instance.PlaySingle(SoundPlayer.Instance.Shuffle);
    }
    private void Update()
    {
        if (givingCards)
        {
            // Begin returns true only once the current card has finished its slide from (0,-7), so
            // the next card starts only then.
            if (_cards[currentCardIndex].Begin(new Vector3(0, -7, 0)))
            {
                if (currentCardIndex < _cards.Length - 1)
                {
                    currentCardIndex ++;
                }
                else
                {
                    givingCards = false;
                    currentCardIndex = 0;
                }
            }
        }
        if (collectingCards)
        {
            if (_cards[currentCardIndex] == _currentCard)
            {
                if(currentCardIndex<_cards.Length)
                    currentCardIndex++;
            }
            else
            if (_cards[currentCardIndex].End(new Vector3(0, -7, 0)))
            {
                if (currentCardIndex < _cards.Length)
                {
                    currentCardIndex++;
                }
            }
            // Collection finishes once the last card is sent off, then resets and grants the reward.
            if (currentCardIndex == _cards.Length)
            {
                _reset();
            }
        }
    }

    public void EndReset()
    {
        if(_idle)
            return;
        _idle = true;
        givingCards = false;
        collectingCards = false;
        _opened = 0;
        currentCardIndex = 0;

        for (int i = 0; i < _cards.Length; i++)
        {
            _cards[i].Reset();
        }
        BreedingController.Instance.MiniGameWin(0);
        Hide();
    }

    /// <summary>
    /// Same teardown as EndReset, but without granting the reward.
    /// </summary>
    public void ForceClose()
    {
        if (_idle)
            return;
        _idle = true;
        givingCards = false;
        collectingCards = false;
        _opened = 0;
        currentCardIndex = 0;

        for (int i = 0; i < _cards.Length; i++)
        {
            _cards[i].Reset();
        }
        Hide();
    }

    private void _reset()
	{
		_idle = true;
		givingCards = false;
		collectingCards = false;
		_opened = 0;
        for (int i = 0; i < _cards.Length; i++)
        {
             _cards[i].Reset();
        }
		 BreedingController.Instance.MiniGameWin(0);
		 Hide();
	}
}
