namespace Zalriro.GameView.Menu
{
    // The view of View.Splash, shown while the data loads.
    public class GVViewSplash : GVView
    {
    }
}
