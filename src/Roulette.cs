/*
 * A horizontal character picker on a ScrollRect. Each scroll change maps the normalized position
 * to a character index; when the index changes, it snaps the content to centre that character and
 * reports it through ChooseItem. Every character is also scaled by its distance from a moving
 * centre. SnapTo stores a target, and Update closes a tenth of the remaining gap each frame. Start
 * caches the scroll and content, records the content's Y, and runs one update.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Roulette : MonoBehaviour
{
    public GameObject[] Characters;
    int _currentCharacter;
    ScrollRect _scroll;
    public Action<int> ChooseItem;
    bool _snapping;
    Vector2 _targetPosition;
    float _originY;
    RectTransform _contentPanel;
    bool _initialized;

    public int CurrentCharacter
    {
        get
        {
            return _currentCharacter;
        }
    }

    void _scrollUpdate()
    {
        // The listener can fire before Start, so initialisation is done on demand.
        if (!_initialized)
            Start();
        // For example, 5 characters at position 0.5 give index 2, and position 1.0 gives 5, which
        // is clamped to 4.
        int characterIndex = (int)(_scroll.horizontalNormalizedPosition * Characters.Length);
        if (characterIndex > Characters.Length - 1)
            characterIndex = Characters.Length - 1;
        if (characterIndex < 0)
            characterIndex = 0;

        if (characterIndex != _currentCharacter)
        {
            _currentCharacter = characterIndex;
            SnapTo(Characters[characterIndex].GetComponent<RectTransform>());
            // ChooseItem must be assigned before the index first changes.
            ChooseItem.Invoke(_currentCharacter);
        }
        for (var i = 0; i < Characters.Length; i++)
        {
            float x = Characters[i].GetComponent<RectTransform>().position.x;
            // The scale peaks at 1.01 at offset 0 and reaches its 0.01 floor once offset² exceeds
            // 15, about 3.87 units.
            float offset = x - _scroll.flexibleWidth * (0.58f * _scroll.horizontalNormalizedPosition - 0.28f);
            float scale = 0.01f - (offset * offset) / 15f + 1f;
            if (scale < 0.01f)
                scale = 0.01f;
            Characters[i].transform.localScale = new Vector3(scale, scale, 1);
        }
    }

    public void ScrollChangeListener(Vector2 position)
    {
        _scrollUpdate();
    }

    public void SnapTo(RectTransform target)
    {
        Canvas.ForceUpdateCanvases();

        _snapping = true;
        _targetPosition = (Vector2)_scroll.transform.InverseTransformPoint(_contentPanel.position) - (Vector2)_scroll.transform.InverseTransformPoint(target.position);
        _targetPosition.y = _originY;
        // Half the width of the content's parent is added to centre the target.
        _targetPosition.x += _contentPanel.transform.parent.GetComponent<RectTransform>().rect.width / 2;
    }

    public void StopSnaping()
    {
        _snapping = false;
    }

    void Update()
    {
        if (!_snapping)
            return;
        // Each frame closes 10% of the remaining gap, so the speed depends on the frame rate.
        _contentPanel.anchoredPosition += (_targetPosition - _contentPanel.anchoredPosition) / 10;
        if ((_contentPanel.anchoredPosition - _targetPosition).SqrMagnitude() < 0.1f)
        {
            _contentPanel.anchoredPosition = _targetPosition;
            _snapping = false;
        }
    }

    void Start()
    {
        _scroll = GetComponent<ScrollRect>();
        _contentPanel = _scroll.content;
        _originY = _contentPanel.anchoredPosition.y;
        _initialized = true;
        _scrollUpdate();
    }
}
