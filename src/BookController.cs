/// <summary>
/// The scene's book and cat holder: CatController under the name the book screens use.
/// </summary>
public class BookController : CatController
{
}
