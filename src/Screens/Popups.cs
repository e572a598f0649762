using Dordevel.UI;

namespace Screens
{
    /// <summary>
    /// Leads to the match-3 level (the match-3 game is not in this code).
    /// </summary>
    public class LevelPopup : AbstractPopup
    {
    }

    /// <summary>
    /// Offers more hearts (its content is not in this code).
    /// </summary>
    public class AddHeartsPopup : AbstractPopup
    {
    }
}
