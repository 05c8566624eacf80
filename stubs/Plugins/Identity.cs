// Stand-in for Microsoft.Identity.Client (the MSAL 1.x API the app calls): interactive sign-in
// asks the phone's user for the work account's e-mail, which becomes the access token the
// backend stand-in accepts. Accounts are remembered by this instance only; none by default.
using System;
using System.Collections.Generic;
using System.Linq;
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
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; }
    }

    public class PublicClientApplication
    {
        class Account : IUser
        {
            public string DisplayableId { get; set; }
        }

        readonly List<IUser> _users = new List<IUser>();

        public PublicClientApplication(string clientId)
        {
            ClientId = clientId;
        }

        public string ClientId { get; }

        public IEnumerable<IUser> Users
        {
            get { lock (_users) return _users.ToArray(); }
        }

        public async Task<AuthenticationResult> AcquireTokenAsync(string[] scopes, UIParent parent)
        {
            Page page = Application.Current?.MainPage;
            // Graph may call from a worker thread; the prompt belongs on the phone's UI thread.
            string email = page == null ? null : (await Device.InvokeOnMainThreadAsync(() => page.DisplayPromptAsync("Office 365", "Correo de la cuenta de trabajo")))?.Trim();
            if (string.IsNullOrEmpty(email))
                throw new MsalException("authentication_canceled");
            lock (_users)
            {
                if (Find(email) == null)
                    _users.Add(new Account { DisplayableId = email });
            }
            return new AuthenticationResult(email);
        }

        public Task<AuthenticationResult> AcquireTokenSilentAsync(string[] scopes, IUser user)
        {
            IUser known;
            lock (_users)
                known = user == null ? null : Find(user.DisplayableId);
            return known == null
                ? Task.FromException<AuthenticationResult>(new MsalException("user_null"))
                : Task.FromResult(new AuthenticationResult(known.DisplayableId));
        }

        public void Remove(IUser user)
        {
            lock (_users)
                _users.RemoveAll(u => user != null && string.Equals(u.DisplayableId, user.DisplayableId, StringComparison.OrdinalIgnoreCase));
        }

        IUser Find(string id)
        {
            return _users.FirstOrDefault(u => string.Equals(u.DisplayableId, id, StringComparison.OrdinalIgnoreCase));
        }
    }
}
