/*
 * Shows comic pages in a horizontal scroll view, with the first room screen placed after them as
 * the final page, and moves one page per drag. SetPages builds the pages from a template child and
 * moves the room screen into the scroll content; it runs Start first if needed, and Start has
 * already moved FrontDecals under the room screen. The scroll listener tilts each page by its x
 * position. OnEndDrag picks the next or previous page, SnapTo sets the target, and Update eases
 * toward it. Landing on the last page puts the room screen and decals back under their saved
 * parents and clears _initialized.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Comic : MonoBehaviour, IEndDragHandler
{
	Sprite[] _pages;
	RectTransform[] _pagesRT;
	ScrollRect _scroll;
	Image _scrollDark;
	int _currentPage;
	bool _active;
	Vector2 _targetPosition;
	float _lastPositionX;
	Image _pageExample;
	RectTransform _viewport;
	RectTransform _content;
	RectTransform _mainScreen;
	RectTransform _mainParent;
	RectTransform _decalParent;
	Rect _mainRect;
	int _mainIndex;
	public Transform FrontDecals;
	int _decalIndex;

	bool _initialized;

	void _scrollUpdate ()
	{
		if (!_initialized)
			return;
		for (int i = 0; i < _pagesRT.Length; i++) {
			float x = _pagesRT[i].position.x;
			// The factor is 1 at x=0 and falls to 0 at x²=12, so |x|≈3.46; for example, x=2 gives
			// 1-4/12≈0.67 and a 30° turn, and pages further out are clamped to a full 90° edge-on
			// turn.
			float angle = -x * x / 12f + 1f;
			if (angle < 0f)
				angle = 0f;
			_pagesRT[i].transform.localRotation = Quaternion.Euler(0f, 90f - 90f * angle, 0f);
		}
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		float dir = _scroll.horizontalNormalizedPosition - _lastPositionX;
		// The threshold shrinks as the page count grows: with 3 pages plus the room (4 entries),
		// drags under 0.025 are ignored and _lastPositionX keeps its old value.
		if (Mathf.Abs(dir) < 0.1f / _pagesRT.Length)
			return;
		_lastPositionX = _scroll.horizontalNormalizedPosition;
		if (dir < 0f && _currentPage > 0)
			_currentPage -= 1;
		else if (dir > 0f && _currentPage < _pagesRT.Length - 1)
			_currentPage += 1;
		else
			return;
		SnapTo(_pagesRT[_currentPage]);
	}

	public void SnapTo (RectTransform target)
	{
		Canvas.ForceUpdateCanvases();
		_active = true;
		// This is the content offset that brings the target to the scroll origin; adding half the
		// viewport width centres the bottom-centre-pivoted page.
		_targetPosition = (Vector2)_scroll.transform.InverseTransformPoint(_content.position) - (Vector2)_scroll.transform.InverseTransformPoint(target.position);
		_targetPosition.y = _viewport.rect.height;
		_targetPosition.x += _viewport.rect.width / 2;
	}

	void Update ()
	{
		if (!_active)
			return;
		// Lerp with factor 6·deltaTime eases in exponentially; the snap completes once the squared
		// distance drops below 5.5.
		_content.anchoredPosition = Vector2.Lerp(_content.anchoredPosition, _targetPosition, 6 * Time.deltaTime);
		if ((_content.anchoredPosition - _targetPosition).SqrMagnitude() < 5.5f) {
			_content.anchoredPosition = _targetPosition;
			// The settled position becomes the reference for the next drag's direction.
			_lastPositionX = _scroll.normalizedPosition.x;
			_active = false;
			// The last entry is the room screen itself, so reaching it ends the comic.
			if (_currentPage == _pagesRT.Length - 1) {
				_mainScreen.parent = _mainParent;
				_mainScreen.rect.Set(_mainRect.x, _mainRect.y, _mainRect.width, _mainRect.height);
				_mainScreen.SetSiblingIndex(_mainIndex);
				FrontDecals.SetParent(_decalParent, false);
				FrontDecals.SetSiblingIndex(_decalIndex);
				ScreenControllerCat.Instance.mainScreen.Tutorial_ShowCat();
				ScreenControllerCat.Instance.chest.SetActive(true);
				_initialized = false;
				Amplitude.Instance.logEvent("Comics_finished", new Dictionary<string, object> ()
						{
							{ "Empty", 0 }
						});
			}
		}
		// The overlay is fully black at normalized position 0 and clear at 1.
		_scrollDark.color = new Color(0f, 0f, 0f, 1f - _scroll.horizontalNormalizedPosition);
	}

	public void ScrollChangeListener (Vector2 position)
	{
		_scrollUpdate();
	}

	void Start ()
	{
		// SetPages may already have run this, and running it again would record the room screen as
		// the decals' parent.
		if (_initialized)
			return;
		_scroll = GetComponent<ScrollRect>();
		// The hierarchy must be scroll, then viewport as child 0, then content as child 0.
		_viewport = _scroll.transform.GetChild(0).GetComponent<RectTransform>();
		_content = _viewport.GetChild(0).GetComponent<RectTransform>();
		_mainScreen = RoomController.Instance.Rooms[0].GetComponent<RectTransform>();
		_mainParent = _mainScreen.parent.GetComponent<RectTransform>();
		_mainRect = _mainScreen.rect;
		_mainIndex = _mainScreen.GetSiblingIndex();
		_decalIndex = FrontDecals.GetSiblingIndex();
		_decalParent = FrontDecals.parent as RectTransform;
		FrontDecals.SetParent(_mainScreen, false);
		_scrollDark = _scroll.GetComponent<Image>();
		_initialized = true;
	}

	public void SetPages (Sprite[] pages)
	{
		if (!_initialized)
			Start();
		_pages = pages;
		_content.anchoredPosition = new Vector2(0, _viewport.rect.height);
		// The width covers every page plus the room screen: 3 pages in a 600-wide viewport give
		// 2400.
		_content.sizeDelta = new Vector2(_viewport.rect.width * (pages.Length + 1), _viewport.rect.height);
		_pagesRT = new RectTransform[_pages.Length + 1];
		// The template is read before its destruction, which Unity defers to the end of the frame,
		// so cloning it still works.
		_pageExample = _content.GetChild(0).GetComponent<Image>();
		foreach (Transform page in _content)
			Destroy(page.gameObject);
		_currentPage = 0;
		int i = 0;
		foreach (Sprite p in pages) {
			Image page = Instantiate(_pageExample, _content, false);
			page.sprite = p;
			page.GetComponent<RectTransform>().sizeDelta = new Vector2(_viewport.rect.width, _viewport.rect.height);
			page.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0f);
			// Page i is centred at width·(0.5+i): with width 600, page 0 sits at 300 and page 1 at
			// 900.
			page.GetComponent<RectTransform>().anchoredPosition = new Vector2(_viewport.rect.width * (0.5f + i), 0f);
			page.transform.localRotation = new Quaternion();
			page.gameObject.SetActive(true);
			page.enabled = true;
			_pagesRT[i] = page.GetComponent<RectTransform>();
			++i;
		}
		_mainScreen.parent = _content;
		// After the loop, i equals the page count, so the room screen follows the last page and
		// fills the extra slot.
		_mainScreen.anchoredPosition += new Vector2(_viewport.rect.width * i, 0);
		_pagesRT[i] = _mainScreen;
	}
}
