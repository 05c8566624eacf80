/*
 * Fetches the company list from the backend over HTTP. A 200 reply returns its content, and any
 * other status returns an empty list, so callers always get a list rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using CysaVik.Models;
using CysaVik.Services.Interfaces;
using Newtonsoft.Json;
using CysaVik.Helpers;

namespace CysaVik.Services.Implementation
{
    public class CompanyService : ICompanyService
    {

        private ApiClient _apiClient;

        public CompanyService()
        {
            _apiClient = new ApiClient("https://backend.example/api");
        }

        public async Task<List<Company>> GetAll()
        {
            var response = await _apiClient.ExecuteGet<List<Company>>(Constants.API.Company);
            // Any status other than 200 gives an empty list, including other 2xx codes.
            if (response.Status != HttpStatusCode.OK)
            {
                return new List<Company>();
            }
            List<Company> result = response.Content;
            _apiClient.CleanParameters();
            return result;
        }
    }
}
