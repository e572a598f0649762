/*
 * Loads one shared game configuration asset on first access and, when Init is called, fills its
 * basket, slot and purchase lists with every asset found in the matching Resources folders.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GameData", menuName = "RE-Cats-Alchemy/GameData")]
public class GameData : ScriptableObject
{
    static GameData _instance = null;
    public static GameData instance
    {
        get
        {
            if (_instance == null)
            {
                // Loading is retried on each access while the asset is still missing.
                _instance = Resources.Load<GameData>("Data/GameData");
            }
            return _instance;
        }
    }

    public List<BasketData> baskets;
    public List<SlotData> slots;
    public List<IAPItemData> IAPItemsData;

    public void Init()
    {
        baskets = Resources.LoadAll<BasketData>("Baskets").ToList();
        slots = Resources.LoadAll<SlotData>("Slots").ToList();
        IAPItemsData = Resources.LoadAll<IAPItemData>("IAPItems").ToList();
    }
}
