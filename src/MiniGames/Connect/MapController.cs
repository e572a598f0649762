/*
 * Runs a connect-the-pairs puzzle on a 5 by 7 grid of Plate objects. _init loads the level layouts
 * once. Each Show picks a random layout, may mirror it, assigns random piece types and colours,
 * then slides the plates in one by one by polling Begin from Update. Plates handle the pointer
 * themselves and write the drawing state held here, such as CurrentType, StartType, LastPoint,
 * LastPlate, Drawing and Paths. A closed path calls CheckWin, and Win makes Update slide the
 * plates out with End, after which _reset grants reward 1 and hides.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using MiniGames.Connect;
using Random = UnityEngine.Random;

namespace MiniGames.Connect
{
public class MapController: ScreenBase
{
    public Dictionary<PlateType, ColorType> ColorByType;
    public PlateType[] ObjectByType;
    [SerializeField]
    public Color[] Colors;
    /// <summary>
    /// Colour index of the type being drawn; plates use it to pick their list in Paths.
    /// </summary>
    public int CurrentTypeIndex{get { return (int)ColorByType[CurrentType]; }}



    /// <summary>
    /// Every level layout read by _init, each 7 rows of 5 cells.
    /// </summary>
    List<int[][]> _maps = new List<int[][]>();

    [SerializeField]
    private Plate[] _plates;
    [SerializeField]
    private bool _idle = true;
    [SerializeField]
    private bool _giving;
    [SerializeField]
    private bool _initialized;
    [SerializeField]
    private bool _wining;

    private int[][] _map;
    private int _w;
    private int _h;

    public bool Drawing = false;

    private int _current;
    public PlateType CurrentType = PlateType.Empty;

    public List<Sprite> TrailsYellow;
    public List<Sprite> TrailsGreen;
    public List<Sprite> TrailsRed;
    public List<Sprite> TrailsBlue;

    public Dictionary<ColorType,List<Sprite> > SpritesByColorType;


    public Vector2 LastPoint;
    public Plate LastPlate;

    public Sprite[] LineFragments;//0 - center, 1 - turn
    public List<Plate>[] Paths;
    public PlateType StartType;

    public void Awake()
    {
        // SetType indexes these lists by PlateType value, so each list needs an entry for every
        // type a piece can take.
        SpritesByColorType = new Dictionary<ColorType, List<Sprite>>
        {
            {ColorType.Green,TrailsGreen},
            {ColorType.Red,TrailsRed},
            {ColorType.Yellow,TrailsYellow},
            {ColorType.Blue,TrailsBlue},
        };
    }

    private void _init()
    {
       _plates  = transform.GetComponentsInChildren<Plate>();
        var textFiles = Resources.LoadAll("MiniGames/", typeof(TextAsset));
        // Only the first asset found is read. Every 7 lines form one layout, and the loop skips
        // the last split element, which is the empty one after a trailing newline.
        var lines = ((TextAsset)textFiles[0]).text.Split('\n');
        var row = 0;
        var map = new int[7][];
        for(var i = 0; i<lines.Length -1; i ++)
        {
            map[row] = new int[5];
            for(var column = 0; column<map[row].Length;column++)
            {
                // Only the first five characters of a line are read, so a trailing carriage return
                // is ignored.
                if(lines[i][column]!='x')
                    map[row][column] = (int)Char.GetNumericValue(lines[i][column]);
                else
                    map[row][column] = 32;
            }
            row++;
            if (row==7){
                row=0;
                _maps.Add(map);
                map = new int[7][];
            }
        }
        for (int i = 0; i < _plates.Length;i++ )
        {
            // Zeroes each plate's z so all plates lie in one plane.
            _plates[i].transform.position -= new Vector3(0,0,_plates[i].transform.position.z);
            _plates[i].SetController(this);
        }
        _initialized = true;
    }

    public override void Show()
    {
        if(!_initialized)
           _init();
        if (!_idle)
            return;
        gameObject.SetActive(true);
        _givePlates();

    }

    public override void Hide()
    {
        gameObject.SetActive(false);
        ScreenControllerCat.Instance.choiceScreen.ConnectGameTip.SetActive(false);
        ScreenControllerCat.Instance.mainScreen.HideMiniGame();
    }

    public bool CheckWin()
    {

        // A path counts only when it has plates and its two ends are distinct plates of the same
        // type; a single unfinished path fails the whole check.
        foreach (var path in Paths)
        {
            if (path.Count == 0)
            {
                return false;
            }
            if (path[0].myType != path[path.Count-1].myType)
            {
                return false;
            }
            if (path[0] == path[path.Count-1])
            {
                return false;
            }
        }
        return true;
    }

    public void Win()
    {
        _current = 0;
        _wining = true;
    }

    public PlateType[] AllObjectsType
    {
        get
        {
            List<PlateType> result = new List<PlateType>();
            // Draws as many distinct types from the first five PlateType values as there are
            // colours, removing each pick so none repeats.
            List<PlateType> available = Enumerable.Range(0, 5).Select(p => (PlateType) p).ToList();
            for(int i = 0;i < TypeOfColors.Length;i++)
            {
                var type = available.RandomIn();
                result.Add(type);
                available.Remove(type);
            }
            return result.ToArray();
        }
    }

   public ColorType[] TypeOfColors{get { return Enum.GetValues(typeof (ColorType)).Cast<ColorType>().ToArray(); }}

    private void _fill()
    {
        ObjectByType = AllObjectsType;
        ObjectByType.Shuffle();
        ColorByType = new Dictionary<PlateType, ColorType>();
        var colorIndex = 0;
        // The k-th entry of ObjectByType gets the k-th colour in enum order.
        foreach (var type in ObjectByType)
        {
              ColorByType.Add(type,TypeOfColors[colorIndex++]);  
        }

        _map = _maps[Random.Range(0, _maps.Count)];
        _w = _map[0].Length;
        _h = _map.Length;
        // The int overload excludes the upper bound, so 0 and 1 mirror the layout and 2 keeps it
        // as loaded.
        int flip = Random.Range(0, 3);
        if (flip == 0)
            _map = _map.FlipMatrixHorizontally();
        else if (flip == 1)
            _map = _map.FlipMatrixVertically();
        for (int i = 0; i < _plates.Length; i++)
            _plates[i].transform.position = new Vector3(-7, _plates[i].Position.y, 0);
        bool needsFourthPath = false;
        for (int x = 0; x < _w;x ++)
        for (int y = 0; y < _h; y++)
        {
            if (_map[y][x] != 0)
            {
                var val = _map[y][x]-1;
                // A cell digit d from 1 to 4 selects ObjectByType[d-1], so the same digit marks
                // both ends of a path; any other value is cast directly to PlateType.
                var type = val.InRange(0, 3) ? ObjectByType[val] : (PlateType) val;
                // Plates are indexed row by row, so the children found by _init must come in that
                // order and number at least width times height.
                _plates[y*_w + x].SetType(type);
                if (_map[y][x] == 4)
                    needsFourthPath = true;
            }
             _plates[y * _w + x].SetPosition(x, y);
        }
        // One list per colour in use: three, or four when any cell holds digit 4.
        Paths = needsFourthPath ? new List<Plate>[4]:new List<Plate>[3];
        for (int i = 0; i < Paths.Length; i++)
        {
            Paths[i] = new List<Plate>();
        }
            

    }

    private void _givePlates()
    {
        if (!_idle)
            return;
        _fill();
        _giving = true;
        _idle  = false;
    }

    public void Update()
    {
        if (_giving)
        {
            // Begin returns true once the current plate is near its place, which lets the next
            // plate start.
            if (_plates[_current].Begin(new Vector3(7, _plates[_current].Position.y, 0)))
            {
                if (_current < _plates.Length - 1)
                {
                    _current++;
                }
                else
                {
                    _giving = false;
                    _current = 0;
                }
            }
        }
        if (_wining)
        {
            if (_plates[_current].End(new Vector3(7, _plates[_current].Position.y, 0)))
            {
                if (_current < _plates.Length - 1)
                {
                    _current++;
                }
                else
                {
                    _wining = false;
                    _current = 0;
                    _reset();
                }
            }
        }
    }

    public void StopDrawing()
    {
        Drawing = false;
    }

    private void _reset()
    {
        _idle = true;
        _giving = false;
        _wining = false;

        for (int i = 0; i < _plates.Length; i++)
        {
            _plates[i].Reset();
        }

        // Paths is set by _fill, which runs in _givePlates before the controller leaves the idle
        // state, so these lists exist here.
        foreach (var path in Paths)
        {
            path.Clear();
        }
        CurrentType = PlateType.Empty;
        LastPlate = null;
        BreedingController.Instance.MiniGameWin(1);
        Hide();
    }

    /// <summary>
    /// Same teardown as _reset but grants no reward; it returns at once when no game is running.
    /// </summary>
    public void ForceClose()
    {
        if(_idle)
            return;
        _idle = true;
        _giving = false;
        _wining = false;
        _current = 0;

        for (int i = 0; i < _plates.Length; i++)
        {
            _plates[i].Reset();
        }

        foreach (var path in Paths)
        {
            path.Clear();
        }
        CurrentType = PlateType.Empty;
        LastPlate = null;
        Hide();
    }
}
}
