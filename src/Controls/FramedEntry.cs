using Xamarin.Forms;

namespace CysaVik.Controls
{
    /// <summary>
    /// Entry that the platform draws inside a frame.
    /// </summary>
    public class FramedEntry : Entry
    {
    }
}
