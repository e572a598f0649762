/*
 * Controls one cell of the connect grid. It slides in and out under MapController, shows a piece
 * icon when it holds a type, and handles the pointer events that draw paths. Pressing a piece
 * starts a path of its colour. Entering adjacent cells extends the path with a line segment and
 * records each plate in the controller's Paths list, and entering the matching piece closes the
 * path and asks the controller to check for a win. Entering a None cell, crossing a line, or
 * releasing before the path is closed erases the whole path of that colour.
 */
using UnityEngine;
using System.Linq;
using MiniGames.Connect;

namespace MiniGames.Connect
{
public class Plate:MonoBehaviour
{
    public int myTypeIndex {get { return (int) myType; }}
    /// <summary>
    /// Indices into the controller's Paths for this plate's own type and for the type of the line
    /// it carries.
    /// </summary>
    public int myColorIndex {get { return (int) _controller.ColorByType[myType]; }}
    public int child_typeIndex {get { return (int) _controller.ColorByType[child_type]; }}
    public Sprite ColourImage;
    public Sprite DefaultImage;

	private Vector3 TablePosition;

	private Vector3 TableScale;

    /// <summary>
    /// Grid coordinates set by SetPosition; adjacency tests compare them with the controller's
    /// LastPoint.
    /// </summary>
    private Vector2 MapPosition;

	public Vector3 Position;

	/// <summary>
	/// Where Update moves the plate: Position for Begin, the given point for End.
	/// </summary>
	private Vector3 _targetPosition;

	private SpriteRenderer renderer;

    /// <summary>
    /// Renderer for the line segment across this plate; _child_object is a clone of it that shows
    /// the piece icon.
    /// </summary>
    private SpriteRenderer _child;

    private SpriteRenderer _child_object;

	private bool _done;

	private bool _busy;

	private bool _ending;

    public PlateType myType = PlateType.Empty;
    /// <summary>
    /// Type of the path line crossing this plate, or Empty when none.
    /// </summary>
    public PlateType child_type = PlateType.Empty;

    private MapController _controller;
    /// <summary>
    /// Grid point the line entered from, which CalculateLine uses to choose a straight or corner
    /// segment.
    /// </summary>
    private Vector2 _sourceLine;

    private bool _reset()
	{
		_done = false;
		return true;
	}

	public void SetController(MapController controller)
	{
		_controller = controller;
		TablePosition = new Vector3(transform.localPosition.x, transform.localPosition.y,0);
		TableScale = transform.localScale;
		renderer = GetComponent<SpriteRenderer>();
        _child = transform.GetChild(0).GetComponent<SpriteRenderer>();
        _child.transform.localPosition = new Vector3(0, 0, -0.1f);
        Position = TablePosition;
	    myType = PlateType.Empty;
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
        transform.localPosition = from;
		_targetPosition = Position;
        _done = false;
		_busy = true;
		_ending = false;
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
		_busy = true;
		_done = false;
		_ending = true;
		_targetPosition = to;
		return false;
	}

    public void OnMouseDown()
    {
        // Only a piece can start a path. Pressing it erases any existing path of its colour and
        // starts a new one holding just this piece.
        if (myType != PlateType.Empty)
        {
            _controller.CurrentType = myType;
            _controller.LastPoint = MapPosition;
            _controller.LastPlate = this;
            _controller.Drawing = true;
            _controller.StartType = myType;
            foreach (var p in _controller.Paths[myColorIndex])
            {
                p.RemoveChild();
            }
            _controller.Paths[myColorIndex].Clear();
            _controller.Paths[myColorIndex].Add(this);
        }
    }

    private void OnMouseUp()
    {
        // && binds tighter than ||. The path is erased on release when LastPlate is this plate, or
        // when this plate has the drawn type, carries no line and the last plate reached is not a
        // piece of the same type. A closed path ends on a same-type piece and so survives.
        if( myType == _controller.CurrentType 
            && child_type == PlateType.Empty
            && _controller.LastPlate!=null
            && _controller.LastPlate.myType != myType
            || _controller.LastPlate == this)
        {
            var i = _controller.CurrentTypeIndex;
            foreach (var p in _controller.Paths[i])
            {
                p.RemoveChild();
            }
            if (_controller.Paths.IndexInRange(i))
                _controller.Paths[i].Clear();
            _controller.CurrentType = PlateType.Empty;
            _controller.LastPlate = null;
            _controller.StopDrawing();
        }
    }

    public void RemoveChild()
    {

        child_type = PlateType.Empty ;
        _child.gameObject.SetActive(false);
    }

    public void OnMouseEnter()
    {
        if (!_controller.Drawing)
            return;
        if (_controller.LastPlate == this)
        {
            return;
        }
       if (myType != PlateType.Empty)
        {
            // Entering a None cell erases the path in progress.
            if (myType == PlateType.None)
            {
                ClearChildsAndStopDrawing();
                return;
            }

            // Adjacent cells differ by 1 in one coordinate, a squared distance of 1. A diagonal
            // step gives 2 and is ignored, for example (3,3) after (2,2).
            if ((MapPosition - _controller.LastPoint).sqrMagnitude >1.01f)
                return;
            
                _controller.CurrentType = myType;
                if (_controller.Drawing)
                {
                    // Reaching the other piece of the start type closes the path and checks for a win;
                    // any other piece, or the start piece again, erases the started path.
                    if (_controller.StartType == myType && !_controller.Paths[myColorIndex].Contains(this))
                    {
                        _controller.Paths[myColorIndex].Add(this);
                        _controller.Drawing = false;
                        if (_controller.CheckWin())
                        {
                            _controller.Win();
                        }
                    }
                    else
                    {
                        var i = (int) _controller.ColorByType[_controller.StartType];
                        foreach (var p in _controller.Paths[i])
                        {
                            p.RemoveChild();
                        }
                        _controller.Paths[i].Clear();
                        _controller.Drawing = false;
                        // The wrong piece joins no path (it may close one of its own colour already).
                        return;
                    }
                }
                _controller.StartType = myType;
            


        }
        // Ends drawing when this empty cell already carries a line of another type, or when the
        // line it carries is already in its own path, so paths can neither cross nor loop back
        // over themselves.
        if (myType == PlateType.Empty && child_type!= PlateType.Empty && child_type != _controller.CurrentType || child_type != PlateType.Empty && _controller.Paths[child_typeIndex].Contains(this))
        {
            ClearChildsAndStopDrawing();
            return;
        }

        if(_controller.CurrentType != PlateType.Empty)
            if (myType == PlateType.Empty || _controller.CurrentType == myType)
            {
                if ((MapPosition - _controller.LastPoint).sqrMagnitude > 1.01f)
                    return;

                if (_controller.Drawing)
                {
                    // The straight segment is turned 90 degrees when the move was vertical;
                    // CalculateLine may replace it with a corner once the next cell is known.
                    _child.gameObject.SetActive(true);
                    var sprite = _controller.LineFragments[0];
                    float rotZ = 0;
                    if (MapPosition.y != _controller.LastPoint.y)
                        rotZ = 90;
                    var col = new Color();

                    var currentTypeIndex = _controller.CurrentTypeIndex;
                    var type = _controller.TypeOfColors[currentTypeIndex];
                    col = _controller.Colors[(int) type];
                    _child.color = col;
                    _child.transform.localRotation = Quaternion.Euler(0, 0, rotZ);
                    _child.sprite = sprite;


                }

                child_type = _controller.CurrentType;
                _sourceLine = _controller.LastPoint;
                _controller.LastPoint = MapPosition;
                // The previous plate learns where the path leaves it only now, so its segment is
                // fixed up here.
                _controller.LastPlate.CalculateLine(MapPosition);
                _controller.LastPlate = this;
                _controller.Paths[child_typeIndex].Add(this);
            }
    }

    private void ClearChildsAndStopDrawing()
    {
        // A None cell carries no line, so the path to erase is the one being drawn; any other
        // plate erases the path of its line's colour.
        var i = myType!=PlateType.None?child_typeIndex:_controller.CurrentTypeIndex;
        foreach (var p in _controller.Paths[i])
        {
                p.RemoveChild();
        }
        
        if (_controller.Paths.IndexInRange(i))
                _controller.Paths[i].Clear();
        _controller.LastPlate = null;
        _controller.StopDrawing();
    }

    public void CalculateLine(Vector2 destination)
    {
        // Runs once both ends of this plate's segment are known: _sourceLine is where the path
        // came from and destination is where it leaves.
        var sprite = _controller.LineFragments[1];
        float angle = 0;
        // A piece is where a path starts, so it has no entry point and no segment.
        if (myType != PlateType.Empty)
            return;
        // Source and destination on one row give a horizontal straight segment, turned 180 degrees
        // when the path runs toward lower x.
        if (destination.y == _sourceLine.y)
        {
            if (MapPosition.x < destination.x)
                angle = 0;
            if (MapPosition.x > destination.x)
            {
                angle = 180;
            }
            _child.transform.localRotation = Quaternion.Euler(0, 0, angle);
            return;
        }
        if (destination.x == _sourceLine.x)
        {
            if (MapPosition.y < destination.y)
                angle = -90;
            if (MapPosition.y > destination.y)
                angle = 90;
            _child.transform.localRotation = Quaternion.Euler(0, 0, angle);
            return;
        }
        // For a turn, rotation plus a mirror on x (scaleX) or y (scaleY) picks one of four corner
        // orientations.
        var scaleY = 1;
        var scaleX = 1;
        // Worked case: entering (2,2) from (1,2) and leaving to (2,3). Source x and y are both
        // below the destination's and source x differs from this x, so the corner gets angle -90.
        if (_sourceLine.x < destination.x && _sourceLine.y < destination.y)//BottomLeft
        {
            if (_sourceLine.x == MapPosition.x)
                scaleY = -1;
            else
                angle = -90;
        }
        if (_sourceLine.x > destination.x && _sourceLine.y > destination.y)//TopRight
        {
            if (_sourceLine.x == MapPosition.x)
                scaleX = -1;
            else
                angle = 90;
        }
        if (_sourceLine.x > destination.x && _sourceLine.y < destination.y)//TopLeft
        {
            if (_sourceLine.x == MapPosition.x)
                angle = 180;
            else
            {
                angle = 90;
                scaleX = -1;
            }
        }
        if (_sourceLine.x < destination.x && _sourceLine.y > destination.y)//BottomRight
        {
            if (_sourceLine.x != MapPosition.x)
            {
                angle = 90;
                scaleY = -1;
            }
            else
            {
                angle = 0;
            }
        }

        _child.sprite = sprite;
        _child.transform.localRotation = Quaternion.Euler(0, 0, angle);
        _child.transform.localScale = new Vector3(scaleX, scaleY, 0);
    }

    public void Reset()
    {
        // The renderer is re-enabled because SetType hides it for None cells.
        renderer.enabled = true;
		transform.localPosition = TablePosition;
		transform.localScale = TableScale;
		transform.localRotation = new Quaternion();
		_child.gameObject.SetActive(false);
        _child.color = Color.white;
        _child.transform.localRotation = new Quaternion();
        _child.transform.localPosition = new Vector3(0, 0, -0.1f);
        _child.transform.localScale = new Vector3(1,1,1);
        if(_child_object != null)
            _child_object.gameObject.SetActive(false);
        myType = PlateType.Empty;
        child_type = PlateType.Empty;
		_ending = false;
        _sourceLine = Vector2.zero;
		_busy = false;
		_reset();
    }

    public void SetType(PlateType type)
    {
        myType = type;
        if (type == PlateType.None)
        {
            renderer.enabled = false;
            return;
        }
        // The icon renderer is cloned from the line child once and reused in later rounds.
        if (_child_object == null)
        {
            _child_object = Instantiate(_child,transform, false);
            _child_object.sortingOrder = 1;
        }
        _child_object.gameObject.SetActive(true);
        _controller.ObjectByType.LogCollection();
        var colortype = _controller.ColorByType[myType];
        // The sprite comes from the trail list of the type's colour at the type's own value, so
        // each list needs at least that many entries.
        _child_object.sprite = _controller.SpritesByColorType[colortype][myTypeIndex];
    }

    public void SetPosition(int x, int y)
    {
        MapPosition = new Vector2(x,y);
    }

    private void Update()
    {
        if (!_busy) return;
        if ((transform.localPosition - _targetPosition).magnitude > 0.1f)
        {
			// Each frame halves the gap, and _done is set once the gap is under 7 units. Begin or
			// End can therefore report success while the plate is still moving; for example, a
			// 6-unit gap becomes 3 after one frame and counts as done.
			transform.localPosition = transform.localPosition + (_targetPosition - transform.localPosition) / 2;
			if ((transform.localPosition - _targetPosition).magnitude <7)
            {
                _done = true;
            }
        }
        else
        {
			
			// Arrival within 0.1 frees the plate for the next Begin or End.
			_busy = false;
			if(!_ending)
				_reset();
        }
    }
}
}
