/*
 * Reads and creates ticket types through its own ApiClient bound to Constants.API.URL. Both
 * methods first check the response for a 200 OK status.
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
    public class TicketTypeService : ITicketTypeService
    {
        ApiClient _apiClient;
        public TicketTypeService()
        {
            _apiClient = new ApiClient(Constants.API.URL);
        }
        public async Task<List<TicketType>> GetAll()
        {
            var response = await _apiClient.ExecuteGet<List<TicketType>>(Constants.API.TicketType);
            // A failed fetch returns an empty list, never null.
            if (response.Status != HttpStatusCode.OK)
                return new List<TicketType>();

            var data = response.Content;
            _apiClient.CleanParameters();
            return data;
            
        }

        public async Task<TicketType> Add(TicketType entity)
        {
            // The entity is posted as the request body.
            var response = await _apiClient.ExecutePost(Constants.API.TicketType, entity);
            if (response.Status != HttpStatusCode.OK)
                return null;

            _apiClient.CleanParameters();
            // On success this returns a new TicketType with no fields set, not the posted entity
            // or the response content, so null is the only failure signal.
            return new TicketType();
        }
    }
}
