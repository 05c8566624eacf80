/*
 * Xamarin.Forms page whose only logic is loading its build-time-compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CysaVik.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ImageFullscreenPage : ContentPage
    {
        public ImageFullscreenPage()
        {
            // Creates the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
