// Stand-in for FFImageLoading's CachedImage: a plain Xamarin.Forms Image (Source and Aspect come
// from Image) that accepts the caching/placeholder properties the app sets, without caching.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public double DownsampleHeight { get; set; }
        public bool DownsampleUseDipUnits { get; set; }
        public ImageSource LoadingPlaceholder { get; set; }
        public ImageSource ErrorPlaceholder { get; set; }
    }
}
