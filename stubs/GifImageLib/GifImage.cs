// Stand-in for GifImageLib's GifImage, a WPF control that plays an animated GIF. The check window
// uses it as a busy sign with no picture of its own and only shows or hides it, which an Image
// does as well.
namespace GifImageLib
{
    public class GifImage : System.Windows.Controls.Image
    {
    }
}
