/*
 * Enables the Animator only while the RectTransform's world-space corners reach from x≤0 to at
 * least the visible world width, which is measured once in Start.
 */
using UnityEngine;

public class CriticalUI : MonoBehaviour
{
	RectTransform _rt;
	Animator _animator;
	float _width;

	void Start()
	{
		_rt = GetComponent<RectTransform>();
		_animator = GetComponent<Animator>();
		var bottomLeft = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
		var topRight = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

		_width = topRight.x - bottomLeft.x;
	}

	/// <summary>
	/// A reused buffer for the four world corners.
	/// </summary>
	Vector3[] _corners = new Vector3[4];
	void Update ()
	{
		_rt.GetWorldCorners(_corners);
		float xMax = Mathf.Max(_corners[0].x, _corners[1].x, _corners[2].x, _corners[3].x);
		float xMin = Mathf.Min(_corners[0].x, _corners[1].x, _corners[2].x, _corners[3].x);
		_animator.enabled = xMin <= 0 && xMax >= _width;
	}
}
