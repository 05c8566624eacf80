// Stand-in for Plugin.Media (Xam.Plugin.Media): the stand-in phone's camera and gallery ask the
// phone's user for an image's path through a Xamarin.Forms prompt; a taken photo is stored as a
// copy under the name the app gives.
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Medium }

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
        /// <summary>
        /// Camera and photo support always report true here, with no check of the hardware. The
        /// plugin asks the device for these.
        /// </summary>
        public bool IsCameraAvailable { get { return true; } }
        public bool IsTakePhotoSupported { get { return true; } }
        public bool IsPickPhotoSupported { get { return true; } }

        public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            string path = await AskPath("Cámara");
            if (path == null)
                return null;
            // The PhotoSize option is ignored, so the copy keeps the picked image's full size. The
            // plugin scales a Medium photo down.
            string photo = Path.Combine(Path.GetTempPath(), options.Name + Path.GetExtension(path));
            File.Copy(path, photo, true);
            return new MediaFile(photo);
        }

        public async Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            string path = await AskPath("Galería");
            return path == null ? null : new MediaFile(path);
        }

        static async Task<string> AskPath(string title)
        {
            Page page = Application.Current?.MainPage;
            if (page == null)
                return null;
            string path = (await page.DisplayPromptAsync(title, "Ruta de la foto"))?.Trim();
            return string.IsNullOrEmpty(path) || !File.Exists(path) ? null : path;
        }
    }
}
