// Stand-in for SomosTechies.ProgressStatusBar's ProgressBarStatusControl: draws the statuses as
// text in a Label, e.g. "●━●━●━○━○━○" with the first CurrentStatusIndex + 1 circles filled.
using System.Text;
using Xamarin.Forms;

namespace SomosTechies.ProgressStatusBar
{
    public class ProgressBarStatusControl : ContentView
    {
        public static readonly BindableProperty StatusesNumberProperty = Create(nameof(StatusesNumber), typeof(int), 0, true);
        public static readonly BindableProperty CurrentStatusIndexProperty = Create(nameof(CurrentStatusIndex), typeof(int), 0, true);
        public static readonly BindableProperty ActiveColorProperty = Create(nameof(ActiveColor), typeof(Color), Color.Default, true);
        /// <summary>
        /// InactiveColor, the two status colors, StatusCircleRadius and StatusBarHeight are stored
        /// but change nothing on screen here. In the library they set how the circles and the bar
        /// look.
        /// </summary>
        public static readonly BindableProperty InactiveColorProperty = Create(nameof(InactiveColor), typeof(Color), Color.Default, false);
        public static readonly BindableProperty ActiveStatusColorProperty = Create(nameof(ActiveStatusColor), typeof(Color), Color.Default, false);
        public static readonly BindableProperty InactiveStatusColorProperty = Create(nameof(InactiveStatusColor), typeof(Color), Color.Default, false);
        public static readonly BindableProperty StatusCircleRadiusProperty = Create(nameof(StatusCircleRadius), typeof(double), 6d, false);
        public static readonly BindableProperty StatusBarHeightProperty = Create(nameof(StatusBarHeight), typeof(double), 3d, false);

        static BindableProperty Create(string name, System.Type type, object defaultValue, bool redraws)
        {
            return BindableProperty.Create(name, type, typeof(ProgressBarStatusControl), defaultValue,
                propertyChanged: redraws ? (b, o, n) => ((ProgressBarStatusControl)b).Redraw() : (BindableProperty.BindingPropertyChangedDelegate)null);
        }

        readonly Label _label = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };

        public ProgressBarStatusControl()
        {
            Content = _label;
            Redraw();
        }

        public int StatusesNumber { get { return (int)GetValue(StatusesNumberProperty); } set { SetValue(StatusesNumberProperty, value); } }
        public int CurrentStatusIndex { get { return (int)GetValue(CurrentStatusIndexProperty); } set { SetValue(CurrentStatusIndexProperty, value); } }
        public Color ActiveColor { get { return (Color)GetValue(ActiveColorProperty); } set { SetValue(ActiveColorProperty, value); } }
        public Color InactiveColor { get { return (Color)GetValue(InactiveColorProperty); } set { SetValue(InactiveColorProperty, value); } }
        public Color ActiveStatusColor { get { return (Color)GetValue(ActiveStatusColorProperty); } set { SetValue(ActiveStatusColorProperty, value); } }
        public Color InactiveStatusColor { get { return (Color)GetValue(InactiveStatusColorProperty); } set { SetValue(InactiveStatusColorProperty, value); } }
        public double StatusCircleRadius { get { return (double)GetValue(StatusCircleRadiusProperty); } set { SetValue(StatusCircleRadiusProperty, value); } }
        public double StatusBarHeight { get { return (double)GetValue(StatusBarHeightProperty); } set { SetValue(StatusBarHeightProperty, value); } }

        void Redraw()
        {
            var text = new StringBuilder();
            for (int i = 0; i < StatusesNumber; i++)
                text.Append(i == 0 ? "" : "━").Append(i <= CurrentStatusIndex ? "●" : "○");
            _label.Text = text.ToString();
            // The whole label takes ActiveColor, so filled and hollow circles share one color. The
            // library colors active and inactive statuses apart.
            _label.TextColor = ActiveColor;
        }
    }
}
