// Stand-in for FFImageLoading's CachedImage: a plain Xamarin.Forms Image (Source and Aspect come
// from Image) that accepts the caching/placeholder properties the app sets, without caching.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty DownsampleHeightProperty =
            BindableProperty.Create(nameof(DownsampleHeight), typeof(double), typeof(CachedImage), 0d);
        public static readonly BindableProperty DownsampleUseDipUnitsProperty =
            BindableProperty.Create(nameof(DownsampleUseDipUnits), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty LoadingPlaceholderProperty =
            BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty ErrorPlaceholderProperty =
            BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));

        public double DownsampleHeight { get { return (double)GetValue(DownsampleHeightProperty); } set { SetValue(DownsampleHeightProperty, value); } }
        public bool DownsampleUseDipUnits { get { return (bool)GetValue(DownsampleUseDipUnitsProperty); } set { SetValue(DownsampleUseDipUnitsProperty, value); } }
        public ImageSource LoadingPlaceholder { get { return (ImageSource)GetValue(LoadingPlaceholderProperty); } set { SetValue(LoadingPlaceholderProperty, value); } }
        public ImageSource ErrorPlaceholder { get { return (ImageSource)GetValue(ErrorPlaceholderProperty); } set { SetValue(ErrorPlaceholderProperty, value); } }
    }
}
