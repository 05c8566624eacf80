using Xamarin.Forms;

namespace CysaVik.UserControls
{
    /// <summary>
    /// Overlay with a spinner over the whole page while the view model's IsBusy is true.
    /// </summary>
    public class LoadingFullScreenUC : ContentView
    {
        public LoadingFullScreenUC()
        {
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.4);
            this.SetBinding(IsVisibleProperty, "IsBusy");

            var indicator = new ActivityIndicator
            {
                Color = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            Content = indicator;
        }
    }
}
