/*
 * Creates users and lists them by type through an ApiClient bound to Constants.API.URL. The
 * generic ExecutePost and ExecuteGet calls give Content already typed as User or List<User>, which
 * is returned directly.
 */
using CysaVik.Helpers;
using CysaVik.Models;
using CysaVik.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace CysaVik.Services.Implementation
{
    public class UserService : IUserService
    {
        ApiClient _apiClient;
        public UserService()
        {
            _apiClient = new ApiClient(Constants.API.URL);
        }

        public async Task<User> Add (User entity)
        {
            // The typed ExecutePost<User> lets Content be returned as the created User without a
            // dynamic comparison.
            var response = await _apiClient.ExecutePost<User>(Constants.API.User, entity);
            // A non-OK status returns null, so callers must check for null before using the
            // result.
            if (response.Status != HttpStatusCode.OK)
                return null;

            _apiClient.CleanParameters();
            return response.Content;
        }

        public async Task<List<User>> GetAllByUserType(Enumeration.UserType userType)
        {
            // The enum is passed as the only query parameter and is cleared right after the GET,
            // whether or not the call succeeds.
            _apiClient.AddParameter("userType", userType);

            var response = await _apiClient.ExecuteGet<List<User>>(Constants.API.UserGetAllByUserType);
            _apiClient.CleanParameters();
            if (response.Status != HttpStatusCode.OK)
                return new List<User>();

            return response.Content;
        }
    }
}
