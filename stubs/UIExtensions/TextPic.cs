// Stand-in for the UI extension library's TextPic (a Text with inline pictures and links): only its link-click event.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class TextPic : Text
    {
        [Serializable]
        public class HrefClickEvent : UnityEvent<string>
        {
        }

        /// <summary>Raised with a link's name when the player taps it.</summary>
        public UnityEvent<string> onHrefClick = new HrefClickEvent();

        /// <summary>The host's tap on the link of that name: raised as the library's click on a link raises it.</summary>
        public void ClickHref(string hrefName)
        {
            onHrefClick.Invoke(hrefName);
        }
    }
}
