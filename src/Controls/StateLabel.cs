/*
 * Label that sets its own TextColor from three bindable properties: IsActive chooses between
 * ActiveColor and InactiveColor. All three share one change callback, so the color is recomputed
 * whichever of them changes.
 */
using Xamarin.Forms;

namespace CysaVik.Controls
{
    /// <summary>
    /// Label whose text color follows IsActive: ActiveColor when true, InactiveColor otherwise.
    /// </summary>
    public class StateLabel : Label
    {
        public static readonly BindableProperty IsActiveProperty = BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(StateLabel), false, propertyChanged: OnStateChanged);
        public static readonly BindableProperty ActiveColorProperty = BindableProperty.Create(nameof(ActiveColor), typeof(Color), typeof(StateLabel), Color.Default, propertyChanged: OnStateChanged);
        public static readonly BindableProperty InactiveColorProperty = BindableProperty.Create(nameof(InactiveColor), typeof(Color), typeof(StateLabel), Color.Default, propertyChanged: OnStateChanged);

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public Color ActiveColor
        {
            get { return (Color)GetValue(ActiveColorProperty); }
            set { SetValue(ActiveColorProperty, value); }
        }

        public Color InactiveColor
        {
            get { return (Color)GetValue(InactiveColorProperty); }
            set { SetValue(InactiveColorProperty, value); }
        }

        /// <summary>
        /// Runs only when a property's value actually changes, so while all three keep their
        /// defaults TextColor stays whatever the label had. Example: IsActive set to true, then
        /// ActiveColor set to Red, gives TextColor Red; a later IsActive false switches to
        /// InactiveColor. A TextColor set directly lasts only until the next change of any of the
        /// three.
        /// </summary>
        private static void OnStateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var label = (StateLabel)bindable;
            label.TextColor = label.IsActive ? label.ActiveColor : label.InactiveColor;
        }
    }
}
