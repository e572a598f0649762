/// <summary>
/// The bubble mini-game's screen (the game itself is not in this code).
/// </summary>
public class BubbleUI : ScreenBase
{
    /// <summary>
    /// Seconds the bubble game adds to its breeding cut.
    /// </summary>
    public int _time;

    public void ForceClose()
    {
        if (gameObject.activeSelf)
            Hide();
    }
}
