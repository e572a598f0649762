/*
 * Loops a pointer hint: it moves to SlideStart, shows a shrinking, fading Selection image, slides
 * to SlideEnd, then returns. Instance finds the scene object on first use, Set restarts the
 * animation with new points, and Kill stops it and moves the pointer to x -10.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Finger : MonoBehaviour
{
	static Finger _instance;

	public Vector3 SlideStart;
	public Vector3 SlideEnd;

	public static Finger Instance
	{
		get
		{
			if(_instance == null) _instance = GameObject.FindObjectOfType<Finger>();
			return _instance;
		}
	}

	public Image Selection;

	public void Set(Vector3 start, Vector3 end)
	{
		SlideStart = start;
		SlideEnd = end;
		Selection.transform.localScale = new Vector3(1, 1, 1);
		Selection.color = new Color(1,1,1,0);
		// Tweens on both targets and the previous sequence are stopped first, so repeated calls
		// never stack animations.
		Selection.DOKill();
		transform.DOKill();
		seq.Kill();
		seq = DOTween.Sequence();
			// The first move plays once, alongside the nested sequence, which alone restarts 50
			// times.
			seq.Append(transform.DOMove(SlideStart, 0.7f).SetEase(Ease.InQuad))
			.Join(DOTween.Sequence()
					.Append(Selection.transform.DOScale(new Vector3(0.33f, 0.33f, 0.33f), 0.3f))
					.Join(Selection.DOFade(1, 0.4f))
					.Append(transform.DOMove(SlideEnd, 1f).SetDelay(0.8f).SetEase(Ease.OutQuad))
					.Join(Selection.DOFade(0, 0.4f)).Join(Selection.transform.DOScale(new Vector3(1, 1, 1), 0.5f))
					.Append(transform.DOMove(SlideStart, 0.8f).SetDelay(0.8f).SetEase(Ease.InOutCubic))
					.SetLoops(50,LoopType.Restart));
	}

	Sequence seq;

	public void Kill()
	{
		Selection.DOKill();
		transform.DOKill();
		seq.Kill();
		transform.DOMoveX(-10, 1);
	}

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update () {
		
	}
}
