/*
 * Connects the shop cards to the slot controller: taking a card lights up the slots, and dropping
 * it passes the basket to SlotController.SetCard.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopCardsController : MonoBehaviour
{
    /// <summary>
    /// Спрайты для новых карточек
    /// </summary>
    public Sprite[] ItemSprites;

    /// <summary>
    /// Контроллер хранения карточек
    /// </summary>
    public SlotController Slots;

    public List<ShopCard> Cards;

    /// <summary>
    /// Editor menu action that gives the baskets under Resources/Baskets to the cards in order;
    /// there must be at least as many baskets as cards.
    /// </summary>
    [ContextMenu("ValidateCards")]
    void ValidateCards()
    {
        var baskets = Resources.LoadAll<BasketData>("Baskets");
        int i = 0;
        foreach(var card in Cards)
        {
            card.Validate(baskets[i]);
            i++;
        }
    }

    public void Start()
    {
        Cards.ForEach(card =>
        {
            card.Init(OnCardTaken, OnCardPut);
        });
        SetCardValues();
    }

    void OnCardTaken()
    {
        Slots.ActiveHighlights(true);
    }

    public void SetCardValues()
    {
        Cards.ForEach(card =>
        {
            card.UpdateValues();
        });
    }

    void OnCardPut(BasketData basket)
    {
        Slots.SetCard(basket);
    }

}
