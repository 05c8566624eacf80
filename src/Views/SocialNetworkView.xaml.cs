/*
 * Runs a native Facebook login as soon as the page is built and, on success, stores a user made
 * from the returned profile, marks the session and makes OptionsView the app's main page. The
 * services are fetched before the view model is bound, and login starts last in the constructor.
 */
using CysaVik.Models;
using static CysaVik.Models.Enumeration;
using CysaVik.Services.Interfaces;
using CysaVik.ViewModels;
using CommonServiceLocator;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CysaVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialNetworkView : ContentPage
    {
		public SocialNetworkViewModel viewModel;

		private string ClientId = "YOUR_FACEBOOK_APP_ID";

		private IIdentityService _identityService;

		private ISessionService _sessionService;

		private IFacebookManager _facebookManager;

		public SocialNetworkView()
		{
			InitializeComponent();

			_identityService = ServiceLocator.Current.GetInstance<IIdentityService>();
			_sessionService = ServiceLocator.Current.GetInstance<ISessionService>();
			_facebookManager = Xamarin.Forms.DependencyService.Get<IFacebookManager>();

			BindingContext = viewModel = new SocialNetworkViewModel(this);

			// The call is not awaited, so the constructor returns while login is still running.
			NativeLogin();
		}

        private async void NativeLogin()
        {
            try
            {
                var socialUser = await _facebookManager.Login();

                // A null result, as from a cancelled login, leaves this page showing and raises no
                // alert.
                if (socialUser != null)
                {
                    var user = new User
                    {
                        Id = Guid.NewGuid().ToString(),
                        AppId = socialUser.Id,
                        Name = socialUser.Name,
                        Email = socialUser.Email,
                        LastName = "",
                        SecondLastName = "",
                        Password = "",
                        UserType = UserType.Customer,
                        UserCharge = "",
                        NameCompany ="",
                        UserCreated = socialUser.Name,
                        ImageUrl = socialUser.ImageUrl
                    };

                    // Stored user data is cleared before the new user is inserted.
                    _identityService.DeleteUserData();
                    _identityService.InsertUserData(user);

                    _sessionService.AddToSession("isOption", "1");

                    Application.Current.MainPage = new OptionsView();
                }
            }
            catch (Exception) {
                // An exception from login, storage or navigation shows a generic alert and leaves
                // this page in place.
                await DisplayAlert(Constants.NameCompany, "Ocurrio un error", Constants.NameOK);
            }
        }
    }
}
