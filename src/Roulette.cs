using System;
using UnityEngine;
using UnityEngine.UI;

public class Roulette : MonoBehaviour
{
    public GameObject[] Characters;
    int _currentCharacter;
    ScrollRect _scroll;
    public Action<int> ChooseItem;
    bool _snaping;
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
        if (!_initialized)
            Start();
        int currentC = (int)(_scroll.horizontalNormalizedPosition * Characters.Length);
        if (currentC > Characters.Length - 1)
            currentC = Characters.Length - 1;
        if (currentC < 0)
            currentC = 0;

        if (currentC != _currentCharacter)
        {
            _currentCharacter = currentC;
            SnapTo(Characters[currentC].GetComponent<RectTransform>());
            ChooseItem.Invoke(_currentCharacter);
        }
        for (var i = 0; i < Characters.Length; i++)
        {
            float x = Characters[i].GetComponent<RectTransform>().position.x;
            float stepper = x - _scroll.flexibleWidth * (0.58f * _scroll.horizontalNormalizedPosition - 0.28f);
            float _currentScale = 0.01f - (stepper * stepper) / 15f + 1f;
            if (_currentScale < 0.01f)
                _currentScale = 0.01f;
            Characters[i].transform.localScale = new Vector3(_currentScale, _currentScale, 1);
        }
    }

    public void ScrollChangeListener(Vector2 position)
    {
        _scrollUpdate();
    }

    public void SnapTo(RectTransform target)
    {
        Canvas.ForceUpdateCanvases();

        _snaping = true;
        _targetPosition = (Vector2)_scroll.transform.InverseTransformPoint(_contentPanel.position) - (Vector2)_scroll.transform.InverseTransformPoint(target.position);
        _targetPosition.y = _originY;
        _targetPosition.x += _contentPanel.transform.parent.GetComponent<RectTransform>().rect.width / 2;
    }

    public void StopSnaping()
    {
        _snaping = false;
    }

    void Update()
    {
        if (!_snaping)
            return;
        _contentPanel.anchoredPosition += (_targetPosition - _contentPanel.anchoredPosition) / 10;
        if ((_contentPanel.anchoredPosition - _targetPosition).SqrMagnitude() < 0.1f)
        {
            _contentPanel.anchoredPosition = _targetPosition;
            _snaping = false;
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
