/*
 * Drives one card of a pairs game. Its Update runs one of three motions: a slide toward Position,
 * a flip about the vertical axis, or a continuous spin. The controller polls Begin or End every
 * frame. The first call starts the slide and sets _busy, Update sets _done on arrival, and the
 * next call clears both and returns true. A click or FlipBack starts a flip, and a flip that ends
 * face up hands the card to the controller's OpenCard.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Card: MonoBehaviour
{
	public Sprite BackImage;
	public Sprite FrontImage;

	/// <summary>
	/// Resting place on the table, captured in setController and restored by Reset.
	/// </summary>
	public Vector3 TablePosition;

	public Vector3 TableScale;

	/// <summary>
	/// Target of slides; Begin moves toward it and End replaces it first.
	/// </summary>
	public Vector3 Position;

	/// <summary>
	/// Pair id; OpenCard matches two cards when these are equal.
	/// </summary>
	public int Type;

	public bool Opened;

	public bool FaceUp;

	private SpriteRenderer renderer;

	private bool _done;

	private bool _busy;

	private bool _flipping;

    private bool _spinning;

	private CardController _controller;

	private bool _reset()
	{
		_done = false;
		_busy = false;
		return true;
	}

	public void setController(CardController controller)
	{
		_controller = controller;
		TablePosition = transform.position;
		TableScale = transform.localScale;
		renderer = GetComponent<SpriteRenderer>();
		Position = TablePosition;
	}

	public bool Begin(Vector3 from)
	{
		if (_done) {
			return _reset();
		}
		if (_busy)
		{
			return false;
		}
		transform.position = from;
		_busy = true;
		_done = false;
		return false;
	}

	public bool End(Vector3 to)
	{
		if (_done) {
			return _reset();
		}
		if (_busy)
		{
			return false;
		}
       Position = to;
        _busy = true;
        _done = false;
        return false;
	}
    

    public void OnMouseDown()
    {
        if (_controller.givingCards)
            return;
        if (Opened || FaceUp || _busy)
        {
            return;
        }
        _flipping = true;
        _busy = true;
        
    }

    public void FlipBack()
    {
        _flipping = true;
        _busy = true;
    }

	public void Reset()
	{
		transform.position = TablePosition;
		transform.localScale = TableScale;
		transform.localRotation = new Quaternion();
		Opened = false;
		FaceUp = false;
		renderer.sprite = BackImage;
		_reset();
        _flipping = false;
	    _spinning = false;

	}

	private void _flip()
	{
		FaceUp = !FaceUp;
		renderer.sprite = FaceUp ? FrontImage : BackImage;
		transform.localRotation = Quaternion.Euler(0, -90, 0);
	}

    public void Spin()
    {
        _spinning = true;
        _busy = false;
    }

	private void Update()
    {
        if (_spinning)
        {
            float rotationStep = 10f;
           transform.localRotation = Quaternion.Euler(0, transform.localRotation.eulerAngles.y + rotationStep, 0);
            // Each time the angle comes within 10 degrees of 90, the face toggles and _flip jumps
            // the angle to -90, so the face changes about every 18 frames.
            if (Mathf.Abs(transform.localRotation.eulerAngles.y - 90) < 10f)
                _flip();
            if (transform.localScale.x < 1)
            {
                transform.localScale += new Vector3(rotationStep/100,rotationStep/100);
            }
            if ((transform.position - Position).magnitude > 0.1f)
            {

                transform.position = transform.position + (Position - transform.position) / 50;
            }
        }
		if (!_busy) return;
		if (_flipping)
		{
			float rotationStep = 10f;

			transform.localRotation = Quaternion.Euler(0, transform.localRotation.eulerAngles.y + rotationStep, 0);
			if (!_done)
			{
				// At ten degrees a frame from 0, the angle passes 90 on the tenth frame (100).
				// _flip then sets -90, and nine more frames bring the angle round to about 0.
				if (transform.localRotation.eulerAngles.y > 90)
				{
					_done = true;
					_flip();
				}
			}
			if (_done)
			{
				if (Mathf.Abs(transform.localRotation.eulerAngles.y) < 0.5f)
				{
					_flipping = false;
					_reset();
					// Only a flip that ends face up reports; a FlipBack that ends face down stays
					// silent.
					if (FaceUp)
					{
						_controller.OpenCard(this);
					}


				}
			}
		}
		else
		{
			if ((transform.position - Position).magnitude > 0.1f)
			{

				// Each frame removes two thirds of the remaining gap: 9 units shrinks to 3, 1,
				// 0.33, 0.11, then 0.04, so the slide ends after five frames.
				transform.position = transform.position + (Position - transform.position) / 1.5f;
			} else
			{
				_done = true;
			}
		}
    }
}
