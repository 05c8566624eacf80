/*
 * Keeps the signed-in user in the session service as JSON under Constants.UserKey. InsertUserData
 * serializes and stores the user, GetUserData reads and deserializes it, and DeleteUserData
 * removes the entry.
 */
using System.Threading;
using CysaVik.Services.Interfaces;
using CysaVik.Models;
using CommonServiceLocator;
using CysaVik.Helpers;
using Newtonsoft.Json;

namespace CysaVik.Services.Implementation
{
    public class IdentityService : IIdentityService
    {
        private ApiClient _apiClient;
        private ISessionService _sessionService;
        public IdentityService()
        {
            _apiClient = new ApiClient("https://backend.example/api");
            // This is resolved once through the service locator, so an ISessionService must be
            // registered before this class is constructed.
            _sessionService = ServiceLocator.Current.GetInstance<ISessionService>();
        }
        public void DeleteUserData(CancellationToken cancellationToken = default(CancellationToken))
        {
            _sessionService.RemoveFromSession(Constants.UserKey);
        }

        public User GetUserData(CancellationToken cancellationToken = default(CancellationToken))
        {
            var userJson = _sessionService.GetFromSession(Constants.UserKey);
            // Each call deserializes a fresh User from the stored JSON, so changes to a returned
            // object are not kept until InsertUserData is called again.
            return JsonConvert.DeserializeObject<User>(userJson);
        }

        public User InsertUserData(User item, CancellationToken cancellationToken = default(CancellationToken))
        {
            _sessionService.AddToSession(Constants.UserKey, JsonConvert.SerializeObject(item));
            // Returns the same instance it was given, not the serialized copy.
            return item;
        }
    }
}
