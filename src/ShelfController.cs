using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Функционал полки котиков
/// </summary>
public class ShelfController : ScreenBase
{
    //Родитель котиков(которые передвигаются) и декалек(фон)
    public RectTransform ContainerCats;
    public RectTransform ContainerDecals;

    //Скролл полки
    ScrollRect _scroll;
    
    //Спрайт для нового котика
    public Sprite NewSprite;

    //Изначальные точки котика и декаль
    private Vector2 _initialStates;
    
    //Префаб котика
    public GameObject CatPrefab;
    private Vector2 _position = Vector2.zero;

    public void Start()
    {
        //Получить компонент
        _scroll = GetComponent<ScrollRect>();
        _initialStates = new Vector2(ContainerCats.anchoredPosition.x,ContainerDecals.anchoredPosition.x);
    }

    /// <summary>
    /// Перекрытие метода Show (ScreenBase)
    /// </summary>
    public override void Show()
    {
        // Show can run before Unity calls Start, so the scroll reference is fetched here when it
        // is missing.
        if (_scroll == null)
        {
            Start();
        }

        // Scrolling is locked while the first book has exactly two cats opened.
        if (BookController.Instance.Books[0].CatsOpened == 2)
        { 
            _scroll.enabled = false;  
        }
        else
        {
            _scroll.enabled = true;   
        }
        
        var cats = BookController.Instance.currentBook.Cats;
        
        //Удалить котиков, если таковые имеются
        for (var i = 0; i < ContainerCats.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed while this
            // loop runs.
            Destroy(ContainerCats.transform.GetChild(i).gameObject);
        }

        // n counts opened cats only, so the shelf has no gaps for locked cats.
        var n = -1;
            
        //Спавн котиков
        for (var i = 0; i < cats.Count; i++)
        {
            if (!cats[i].Opened) continue;
            n++;
            var cat = Instantiate(CatPrefab);
            cat.transform.SetParent(ContainerCats.transform, false);
            // Two rows: even n sits at y 105 and odd n at y 245. Each pair shares a column, with
            // columns 170 apart starting at x 93, so n = 3 lands at (263, 245).
            cat.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(93+ 170 * Mathf.Floor(n/2.0f), n%2!=0 ? 245 : 105, 0);
            cat.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            
            cat.GetComponent<Image>().sprite = cats[i].Image;
            cat.GetComponent<ShelfCat>().Cat = cats[i];
            //Если кот является новым, то включить NewCat, а иначе выключить
            if (cats[i].Used == false)
            {
                // Child 0 is the "new" marker, shown while the cat is not yet used.
                cat.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                cat.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        SetVisible(true);
    }

    /// <summary>
    /// Взаимодействие со скроллом
    /// </summary>
    /// <param name="position"></param>
    public void ScrollChangeListener(Vector2 position)
    {
        // Start has not run yet when the scroll reference is missing.
        if (_scroll == null)
        {
            Start();
        }
        // A NaN normalized position is reset to zero before use.
        if (float.IsNaN(_scroll.normalizedPosition.x))
        {
            _scroll.normalizedPosition = Vector2.zero;
        }
        _position = _scroll.normalizedPosition;
        position.y = 0;
        _position.y = 0;

        
        //Переместить котиков
        var pos = ContainerCats.anchoredPosition;
        // Each container moves by the scroll x times its own width. With position.x 0.5 and width
        // 1000, the cats shift 500 left of their start.
        pos.x = _initialStates.x - position.x * ContainerCats.rect.width;
        ContainerCats.anchoredPosition = pos;

        //Переместить фон
        pos = ContainerDecals.anchoredPosition;
        pos.x = _initialStates.y - position.x * ContainerDecals.rect.width;
        ContainerDecals.anchoredPosition = pos;
    }

    /// <summary>
    /// Задать положение скролла полки
    /// </summary>
    /// <param name="position"></param>
    public void SetPosition(Vector2 position)
    {
        _scroll.normalizedPosition = position;
    }

    /// <summary>
    /// Переключатель видимости
    /// </summary>
    public void SetVisible(bool visible)
    {
        ContainerCats.gameObject.SetActive(visible);
    }
}
