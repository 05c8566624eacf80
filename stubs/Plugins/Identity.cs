// Stand-in for Microsoft.Identity.Client (the MSAL 1.x API the app calls): interactive sign-in
// asks the phone's user for the work account's e-mail, which becomes the access token the
// backend stand-in accepts. No account is kept, so each sign-in asks again.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Microsoft.Identity.Client
{
    public interface IUser
    {
        string DisplayableId { get; }
    }

    public class UIParent { }

    public class AuthenticationResult
    {
        public AuthenticationResult(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; }
    }

    public class MsalException : Exception
    {
        public MsalException(string errorCode) : base(errorCode)
        {
        }
    }

    public class PublicClientApplication
    {
        public PublicClientApplication(string clientId)
        {
        }

        public IEnumerable<IUser> Users
        {
            get { return new IUser[0]; }
        }

        public async Task<AuthenticationResult> AcquireTokenAsync(string[] scopes, UIParent parent)
        {
            Page page = Application.Current?.MainPage;
            // Graph may call from a worker thread; the prompt belongs on the phone's UI thread.
            string email = page == null ? null : (await Device.InvokeOnMainThreadAsync(() => page.DisplayPromptAsync("Office 365", "Correo de la cuenta de trabajo")))?.Trim();
            if (string.IsNullOrEmpty(email))
                throw new MsalException("authentication_canceled");
            return new AuthenticationResult(email);
        }

        public Task<AuthenticationResult> AcquireTokenSilentAsync(string[] scopes, IUser user)
        {
            return Task.FromException<AuthenticationResult>(new MsalException("user_null"));
        }

        public void Remove(IUser user)
        {
        }
    }
}
