/*
 * Shows one of four sprites on its Image, chosen by language (English or Russian) and by active or
 * inactive state. Setting Active re-picks the sprite and uses English unless the localizer reports
 * Russian.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LocalTab : MonoBehaviour 
{
	public Sprite ImageEnglishActive;
	public Sprite ImageRussianActive;
	public Sprite ImageEnglishInactive;
	public Sprite ImageRussianInactive;
	public bool English;

	Image _image;
	bool isRus { get { return Dordevel.Localizator.GetLanguage() == SystemLanguage.Russian; } }
	bool _initialized;
	bool _active = true;

	public bool Active
	{
		get { return _active; }
		// The getter reads _active, so it must be assigned before switchLanguage runs.
		set { _active = value; switchLanguage(!isRus); }
	}

	public void init()
	{}

	void _init()
	{
		if (_initialized) return;
		_image = GetComponent<Image>();
		_initialized = true;
	}

	public void Start()
	{
		_init();
	}

	public void switchLanguage(bool english)
	{
		// The Image is cached on first use, so this works even before Start.
		_init();
		English = english;
		if (English)
		{
			_image.sprite = Active ? ImageEnglishActive : ImageEnglishInactive;
		}
		else
		{
			_image.sprite = Active ? ImageRussianActive : ImageRussianInactive;
		}
	}
}
