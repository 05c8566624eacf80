namespace CysaVik.Services.Interfaces
{
    /// <summary>
    /// Key-value store for the session; values outlive the app between starts.
    /// </summary>
    public interface ISessionService
    {
        string GetFromSession(string key);
        void AddToSession(string key, string value);
        void RemoveFromSession(string key);
    }
}
