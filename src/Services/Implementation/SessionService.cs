using CysaVik.Services.Interfaces;
using Plugin.Settings;

namespace CysaVik.Services.Implementation
{
    /// <summary>
    /// Session values kept in the device's settings, so they outlive the app between starts. A
    /// missing key reads as an empty string.
    /// </summary>
    public class SessionService : ISessionService
    {
        public string GetFromSession(string key)
        {
            return CrossSettings.Current.GetValueOrDefault(key, string.Empty);
        }

        public void AddToSession(string key, string value)
        {
            CrossSettings.Current.AddOrUpdateValue(key, value);
        }

        public void RemoveFromSession(string key)
        {
            CrossSettings.Current.Remove(key);
        }
    }
}
