/*
 * Registers and logs in customers by posting a User to the backend and returning the User sent
 * back, or null when the reply status is not 200.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using CysaVik.Models;
using CysaVik.Services.Interfaces;
using Newtonsoft.Json;
using CysaVik.Helpers;

namespace CysaVik.Services.Implementation
{
    public class CustomerService : ICustomerService
    {

        private ApiClient _apiClient;

        public CustomerService()
        {
            _apiClient = new ApiClient("https://backend.example/api");
        }

        public async Task<User> Add(User entity)
        {
            var response = await _apiClient.ExecutePost<User>(Constants.API.Customer, entity);
            if (response.Status != HttpStatusCode.OK)
            {
                // A failed request is marked by null rather than an exception, so callers must
                // null-check the result before using it.
                return null;
            }
            _apiClient.CleanParameters();
            return response.Content;
        }

        public async Task<User> Login(User entity)
        {
            // Works the same way as Add and differs only in the route it posts to.
            var response = await _apiClient.ExecutePost<User>(Constants.API.CustomerLogin, entity);
            if (response.Status != HttpStatusCode.OK)
            {
                return null;
            }
            _apiClient.CleanParameters();
            return response.Content;
        }
    }
}
