/*
 * Sets up the Xamarin.Forms application: static fields hold the identity sign-in settings, Graph
 * scopes, screen size and a resolution resolver. The constructor creates the identity client,
 * makes sure a Locator exists and initialises FlowListView. It then reads session values through
 * the service locator to choose the first page: login, options or home.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using CysaVik.Services.Interfaces;
using Xamarin.Forms;
using DLToolkit.Forms.Controls;
using CysaVik.Models;
using CysaVik.Views;
using Microsoft.Identity.Client;
using CysaVik.Services;

namespace CysaVik
{
    public partial class App : Application
	{
		public static PublicClientApplication IdentityClientApp;

		public static string ClientID = "00000000-0000-0000-0000-000000000000";

		/// <summary>
		/// Computed from ClientID during type initialisation, so it must stay declared after
		/// ClientID, and later changes to ClientID do not update it.
		/// </summary>
		public static string RedirectUri = "msal" + ClientID + "://auth";

		public static string[] Scopes = { "User.Read", "User.ReadBasic.All", "Mail.Send" };

		public static string UserName = string.Empty;

		public static string UserEmail = string.Empty;

		// Required for Android to use UI parent for pop-ups
		public static UIParent UiParent = null;

		#region Propiedades Staticas 
		public static double DeviceWidth = 0;
        public static double DeviceHeight = 0;
        public static IResolutionResolver ResolutionResolver;

        static Locator _locator;
        public static Locator Locator
        {
            get { return _locator; }
            set { _locator = value; }
        }
        #endregion

        public App (IResolutionResolver resolutionResolver = null)
		{
            InitializeComponent();

            IdentityClientApp = new PublicClientApplication(ClientID);

            // A Locator assigned beforehand is kept, and one is always in place before the session
            // service is resolved below.
            if (Locator == null)
            {
                Locator = new Locator();
            }

            FlowListView.Init();

            ResolutionResolver = resolutionResolver;

            var sessionService = ServiceLocator.Current.GetInstance<ISessionService>();
            // si no user grabado en session muestro loginview
            if (string.IsNullOrEmpty(sessionService.GetFromSession(Constants.UserKey)))
            {
                MainPage = new LoginView();
                return;
            }

            string logStr = sessionService.GetFromSession("logged");
            string isOptions = sessionService.GetFromSession("isOption");

            // A missing or "0" logged flag means no active login: isOption "1" opens OptionsView,
            // and any other value opens LoginView. For example, a stored user key with logged "1"
            // reaches HomeView.
            if (string.IsNullOrEmpty(logStr) || logStr == "0")
            {
                if (isOptions == "1")
                {
                    MainPage = new OptionsView();
                    return;
                }
                else
                {
                    MainPage = new LoginView();
                    return;
                }
            }

            MainPage = new HomeView();
        }

		protected override void OnStart ()
		{
            
		}

		protected override void OnSleep ()
		{
			// Handle when your app sleeps
		}

		protected override void OnResume ()
		{
			// Handle when your app resumes
		}
	}
}
