using Xamarin.Forms;

namespace CysaVik.Controls
{
    /// <summary>
    /// Picker that the platform draws inside a frame.
    /// </summary>
    public class FramedPicker : Picker
    {
    }
}
