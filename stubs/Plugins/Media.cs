// Stand-in for Plugin.Media (Xam.Plugin.Media): the stand-in phone has no camera; picking a
// photo asks the phone's user for a file path through a Xamarin.Forms prompt.
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public string Name { get; set; }
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new PromptMedia();
    }

    class PromptMedia : IMedia
    {
        public Task<bool> Initialize() { return Task.FromResult(true); }
        public bool IsCameraAvailable { get { return false; } }
        public bool IsTakePhotoSupported { get { return false; } }
        public bool IsPickPhotoSupported { get { return true; } }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.FromResult<MediaFile>(null);
        }

        public async Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            Page page = Application.Current?.MainPage;
            if (page == null)
                return null;
            string path = (await page.DisplayPromptAsync("Galería", "Ruta de la foto"))?.Trim();
            return string.IsNullOrEmpty(path) || !File.Exists(path) ? null : new MediaFile(path);
        }
    }
}
