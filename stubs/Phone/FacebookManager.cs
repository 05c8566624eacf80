// Stands in for the phone's Facebook sign-in (no phone head is here): asks name and e-mail on the
// phone instead of opening Facebook.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using CysaVik.Models;
using CysaVik.Services.Interfaces;
using Xamarin.Forms;

namespace PhoneStandIn
{
    public class FacebookManager : IFacebookManager
    {
        /// <summary>
        /// The same e-mail always gets the same id; null when either question is cancelled.
        /// </summary>
        public async Task<User> Login()
        {
            Page page = Application.Current?.MainPage;
            if (page == null)
                return null;
            string name = (await page.DisplayPromptAsync("Facebook", "Nombre"))?.Trim();
            if (string.IsNullOrEmpty(name))
                return null;
            string email = (await page.DisplayPromptAsync("Facebook", "Correo"))?.Trim();
            if (string.IsNullOrEmpty(email))
                return null;
            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(email.ToLowerInvariant()));
                string id = "fb-" + BitConverter.ToString(hash, 0, 8).Replace("-", "").ToLowerInvariant();
                return new User(id, name, "", "", email);
            }
        }

        public Task LogOut()
        {
            PhonePlatform.Output("Facebook: sesión cerrada");
            return Task.CompletedTask;
        }
    }
}
