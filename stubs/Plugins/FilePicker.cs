// Stand-in for Plugin.FilePicker: asks the phone's user for a file path through a
// Xamarin.Forms prompt and returns the file's name and bytes.
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;
using Xamarin.Forms;

namespace Plugin.FilePicker.Abstractions
{
    /// <summary>
    /// This FileData keeps only the name and the bytes. The plugin's FileData also carries the
    /// file's path.
    /// </summary>
    public class FileData
    {
        public FileData(string fileName, byte[] dataArray)
        {
            FileName = fileName;
            DataArray = dataArray;
        }

        public string FileName { get; }
        public byte[] DataArray { get; }

        public Stream GetStream()
        {
            return new MemoryStream(DataArray, false);
        }
    }

    public interface IFilePicker
    {
        Task<FileData> PickFile();
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new PromptFilePicker();
    }

    class PromptFilePicker : IFilePicker
    {
        public async Task<FileData> PickFile()
        {
            Page page = Application.Current?.MainPage;
            if (page == null)
                return null;
            string path = (await page.DisplayPromptAsync("Archivos", "Ruta del archivo"))?.Trim();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            return new FileData(Path.GetFileName(path), File.ReadAllBytes(path));
        }
    }
}
