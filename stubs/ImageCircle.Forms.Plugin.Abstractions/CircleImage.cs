// Stand-in for ImageCircle's CircleImage: a plain Xamarin.Forms Image carrying the border
// properties the app sets (no circular clipping is drawn).
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CircleImage), Color.White);
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(CircleImage), 0);

        public Color BorderColor { get { return (Color)GetValue(BorderColorProperty); } set { SetValue(BorderColorProperty, value); } }
        public int BorderThickness { get { return (int)GetValue(BorderThicknessProperty); } set { SetValue(BorderThicknessProperty, value); } }
    }
}
