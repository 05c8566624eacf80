using Xamarin.Forms;

namespace CysaVik.ViewModels
{
    /// <summary>
    /// View model of the social sign-in page; the sign-in itself runs in the page.
    /// </summary>
    public class SocialNetworkViewModel : VMBase
    {
        public SocialNetworkViewModel(Page page) : base(page)
        {
        }
    }
}
