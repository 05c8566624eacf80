/*
 * Holds the URL of the file shown full screen.
 */
namespace CysaVik.ViewModels
{
    public class ImageFullscreenViewModel : VMBase

    {
        public string FileUrl { get; set; }
    }
}
