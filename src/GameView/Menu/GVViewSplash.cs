namespace Zalriro.GameView.Menu
{
    // The view of View.Splash, shown while the data loads: no file held one.
    public class GVViewSplash : GVView
    {
    }
}
