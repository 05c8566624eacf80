/*
 * Fetches the product list from the backend over HTTP in the same way the company list is fetched.
 * A 200 reply yields its content, and any other status yields an empty list.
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
    public class ProductService : IProductService
    {

        private ApiClient _apiClient;

        public ProductService()
        {
            _apiClient = new ApiClient("https://backend.example/api");
        }

        public async Task<List<Product>> GetAll()
        {
            var response = await _apiClient.ExecuteGet<List<Product>>(Constants.API.Product);
            if (response.Status != HttpStatusCode.OK)
            {
                return new List<Product>();
            }
            List<Product> result = response.Content;
            // Parameters are cleared only on the success path, after the content has been taken.
            _apiClient.CleanParameters();
            return result;
        }
    }
}
