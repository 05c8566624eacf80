using CommonServiceLocator;
using CysaVik.Services.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CysaVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileView : ContentPage
    {
        /// <summary>
        /// Shows the signed-in user as stored in the session.
        /// </summary>
        public ProfileView()
        {
            InitializeComponent();
            BindingContext = ServiceLocator.Current.GetInstance<IIdentityService>().GetUserData();
        }
    }
}
