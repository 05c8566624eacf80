/*
 * Backs the home screen. At construction it loads the logged-in user from the identity store into
 * `User`, and `GetListMenu` builds the side-menu entries. Logout resets the session flags, deletes
 * the stored user data, signs out through the provider that matches the user's type, and returns
 * to the login page.
 */
using System;
using System.Collections.ObjectModel;
using CysaVik.Helpers;
using CysaVik.Models;
using static CysaVik.Models.Enumeration;
using CysaVik.Services.Interfaces;
using CysaVik.Views;
using CommonServiceLocator;
using Xamarin.Forms;
using Menu = CysaVik.Models.Menu;

namespace CysaVik.ViewModels
{
    public class HomeViewModel:VMBase
    {
          

        //Interfaces
        private readonly IIdentityService _identityService;
        private readonly ISessionService _sessionService;
        /// <summary>
        /// Taken from Xamarin's `DependencyService`, not the service locator, so each platform
        /// project supplies its own implementation.
        /// </summary>
        private readonly IFacebookManager _facebookManager;

       
        private User user;
        //Close Session
        public System.Windows.Input.ICommand LogoutCommand { get; set; }

        // Indicator Is Control
        private bool isControl = true;
        /// <summary>
        /// Starts as true; the class never changes it.
        /// </summary>
        public bool IsControl
        {
            get { return isControl; }
            set
            {
                isControl = value;
                OnPropertyChanged("IsControl");
            }
        }

        //Logged User
        public User User
        {
            get { return user; }
            set
            {
               user = value;
               OnPropertyChanged("User");
            }
        }

       private ObservableCollection<Menu> masterPageItems;
        public ObservableCollection<Menu> MasterPageItems
        {
            get { return masterPageItems; }
            set
            {
                masterPageItems = value;
                OnPropertyChanged("MasterPageItems");
            }
        }

        public HomeViewModel(Page page):base(page)
        {
            _identityService = ServiceLocator.Current.GetInstance<IIdentityService>();
            _sessionService = ServiceLocator.Current.GetInstance<ISessionService>();
            _facebookManager = DependencyService.Get<IFacebookManager>();

            // The constructor calls `GetUser` right after this, so `User` is set as soon as the
            // view model exists.
            LogoutCommand = new Command(OnLogout);

            GetUser();
           
        }


        /// <summary>
        /// `async void` because it is a command handler. An exception from the sign-out calls is
        /// not caught here.
        /// </summary>
        private async void OnLogout(object obj)
        {
            _sessionService.AddToSession("logged", "0");
            _sessionService.AddToSession("isOption", "0");

            // Only the stored copy is deleted; the `User` property keeps its in-memory value, so
            // the check below still works.
            _identityService.DeleteUserData();

            // Users of type `User` sign out through `AuthenticationHelper`; any other type signs
            // out through the Facebook manager.
            if (User.UserType == UserType.User)
            {
                AuthenticationHelper.SignOut();
            }
            else
            {
                await _facebookManager.LogOut();
            }
            NavigatePageCurrent(new LoginView());

        }
        
        public void GetUser()
        {
            User = _identityService.GetUserData();
        }


        /// <summary>
        /// Replaces `MasterPageItems`, raising its change notification, and returns that same
        /// collection: a support entry and a profile entry.
        /// </summary>
        public ObservableCollection<Menu> GetListMenu()
        {
            MasterPageItems = new ObservableCollection<Menu>
            {
                new Menu()
                {
                    Icon = "iconSupport" ,
                    TargetType = typeof(TicketsView),
                    Text = "Soporte",
                    Count = 0,
                    IsBusy=false,
                    Color ="#FF000000"
                },
                new Menu()
                {
                    Icon = "iconProfile" ,
                    TargetType = typeof(ProfileView),
                    Text = "Mi Perfil",
                    Count = 0,
                    IsBusy=true,
                    Color ="#FF000000"
                },
            };
            return MasterPageItems;
        }

     
    }
}
