// Stand-in for ImageCircle's CircleImage: a plain Xamarin.Forms Image carrying the border
// properties the app sets (no circular clipping is drawn).
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
        public Color BorderColor { get; set; } = Color.White;
        public int BorderThickness { get; set; }
    }
}
