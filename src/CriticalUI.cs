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

	Vector3[] v = new Vector3[4];
	void Update ()
	{
		_rt.GetWorldCorners(v);
		float xMax = Mathf.Max(v[0].x, v[1].x, v[2].x, v[3].x);
		float xMin = Mathf.Min(v[0].x, v[1].x, v[2].x, v[3].x);
		_animator.enabled = xMin <= 0 && xMax >= _width;
	}
}
