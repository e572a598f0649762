/*
 * Logs the name of each href clicked in the attached TextPic. It subscribes in OnEnable and
 * unsubscribes in OnDisable; Awake runs first, so textPic is set before subscribing.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

[RequireComponent(typeof(TextPic))]
public class testHref : MonoBehaviour
{

	public TextPic textPic;

	void Awake()
	{
		textPic = GetComponent<TextPic>();
	}

	void OnEnable()
	{
		textPic.onHrefClick.AddListener(OnHrefClick);
	}

	void OnDisable()
	{
		textPic.onHrefClick.RemoveListener(OnHrefClick);

	}

	void OnHrefClick(string hrefName)
	{
		Debug.Log("Click on the " + hrefName);
	}
}
