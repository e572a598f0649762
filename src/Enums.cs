/// <summary>
/// A basket's boost. A basket's index in GameData.baskets is its (int)Boost; None is the free one.
/// </summary>
public enum BasketBoosters
{
    None,
    ReduceTimeBreeding,
    ReduceTimeMiniGame,
    MoreEssence,
    EssenseIncome,
    MoreCrystall,
    BoostBooster
}

namespace MiniGames.Connect
{
    /// <summary>
    /// 0..4 are the pieces; a map's 'x' is stored as 32 and read less one, so None (a blocked cell)
    /// is 31; Empty is a cell with no piece.
    /// </summary>
    public enum PlateType
    {
        Piece0 = 0,
        Piece1 = 1,
        Piece2 = 2,
        Piece3 = 3,
        Piece4 = 4,
        Empty = 30,
        None = 31
    }

    /// <summary>
    /// The path colours, in the order of MapController.Colors.
    /// </summary>
    public enum ColorType
    {
        Yellow,
        Green,
        Red,
        Blue
    }
}

namespace UAExtentions
{
}

namespace Rewards
{
}

namespace UnityEngine.SceneManagement
{
}

namespace UnityEngine.Serialization
{
}
