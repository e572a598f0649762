// Stand-in for the maker's framework (Dordevel.UI): AbstractPopup and the ScreenController that opens the scene's popups by type.
using UnityEngine;

namespace Dordevel.UI
{
    public abstract class AbstractPopup : MonoBehaviour
    {
        /// <summary>Opens the popup (activates its object).</summary>
        public virtual void Show(object[] args = null)
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>The scene's holder of popups (inactive until shown).</summary>
    public class ScreenController : MonoBehaviour
    {
        public AbstractPopup[] Popups;

        /// <summary>Shows the popup of type T among those the scene's ScreenController holds; null (and a warning) when there is none.</summary>
        public static T Show<T>(object[] args = null) where T : AbstractPopup
        {
            var controller = Object.FindObjectOfType<ScreenController>();
            if (controller != null && controller.Popups != null)
            {
                foreach (var popup in controller.Popups)
                {
                    var wanted = popup as T;
                    if (wanted != null)
                    {
                        wanted.Show(args);
                        return wanted;
                    }
                }
            }
            Debug.LogWarning("ScreenController: no popup " + typeof(T).Name);
            return null;
        }
    }
}
