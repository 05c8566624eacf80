/*
 * Handles the login page. The local login gets an authenticated client from
 * `AuthenticationHelper`, reads the signed-in profile through `client.Me.GetAsync`, maps it to a
 * `User` of type `User`, and registers it with `IUserService.Add`. A non-null result becomes the
 * current user in `Constants.User` and the identity store, marks the session as logged in and
 * opens the home page. The social-network command only navigates to its own view.
 */
using System;
using CysaVik.Helpers;
using CysaVik.Models;
using static CysaVik.Models.Enumeration;
using CysaVik.Services.Interfaces;
using CysaVik.Views;
using CommonServiceLocator;
using Plugin.Settings;
using Xamarin.Forms;

namespace CysaVik.ViewModels
{
    public class LoginViewModel : VMBase
    {
        private readonly IUserService _userService;
        private readonly IIdentityService _identityService;
        private readonly ISessionService _sessionService;

        public System.Windows.Input.ICommand LoginCommand { get; set; }
        public System.Windows.Input.ICommand LoginLocalCommand { get; set; }

        public LoginViewModel(Page page) : base(page)
        {
            _userService = ServiceLocator.Current.GetInstance<IUserService>();
            _identityService = ServiceLocator.Current.GetInstance<IIdentityService>();
            _sessionService = ServiceLocator.Current.GetInstance<ISessionService>();
            LoginCommand = new Command(OnSocialNetwork);
            LoginLocalCommand = new Command(OnLoginLocal);
        }


        /// <summary>
        /// `async void` command handler. Failures from the client, the profile call or the service
        /// are caught and shown through `OnMessageError`.
        /// </summary>
        private async void OnLoginLocal(object obj)
        {
            try
            {
                IsBusy = true;

                var client = AuthenticationHelper.GetAuthenticatedClient();


                var user = await client.Me.GetAsync();


                // Null or empty profile fields become empty strings. `Email` and `UserCreated` are
                // copied as they are and may be null.
                var localUser = new User
                {
                    Id = user.Id,
                    AppId = "",
                    Name = string.IsNullOrEmpty(user.DisplayName) ? "" : user.DisplayName,
                    LastName = string.IsNullOrEmpty(user.Surname) ? "" : user.Surname,
                    SecondLastName = "",
                    ImageUrl = "",
                    Email = user.Mail,
                    Password = "",
                    UserType = UserType.User,
                    UserCharge = string.IsNullOrEmpty(user.JobTitle) ? "" : user.JobTitle,
                    NameCompany = "",
                    UserCreated = user.DisplayName
                };


                var userAdd = await _userService.Add(localUser);

                if (userAdd != null)
                {
                    // Old identity data is deleted before the new user is inserted, so the store
                    // holds a single user. Setting "logged" to "1" matches the "0" that logout
                    // writes.
                    Constants.User = userAdd;
                    _identityService.DeleteUserData();
                    _identityService.InsertUserData(userAdd);
                    
                    _sessionService.AddToSession("logged", "1");

                    NavigatePageCurrent(new HomeView());
                }
                else
                {
                    // A null result from `Add` shows a login error and stays on the page.
                    OnMessage("Error Login");
                }


            }
            catch (Exception)
            {
                OnMessageError();
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Only opens the social-network view; that view handles the sign-in.
        /// </summary>
        private void OnSocialNetwork(object obj)
        {
            NavigatePageCurrent(new SocialNetworkView());
        }



        
    }
}
