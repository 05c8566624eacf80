/*
 * Wraps one ApiClient, bound to Constants.API.URL, for the ticket endpoints. Each method makes one
 * call, checks for a 200 OK status and turns the result into a bool, a ticket or a list. Query and
 * object parameters collect on the shared client, so they are cleared with CleanParameters after a
 * call to keep them out of the next request.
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
    public class TicketService : ITicketService
    {
        ApiClient _apiClient;
        public TicketService()
        {
            _apiClient = new ApiClient(Constants.API.URL);
        }

        public async Task<bool> Add(Ticket entity)
        {
            // The ticket is passed straight to ExecutePost as the request body, not added as a
            // named parameter.
            var response = await _apiClient.ExecutePost(Constants.API.Ticket, entity);
            if (response.Status != HttpStatusCode.OK)
                return false;

            _apiClient.CleanParameters();
            // Content is dynamic, so this checks whether the server returned the number 1, and any
            // other value becomes false.
            if (response.Content == 1)
                return true;
            return false;
        }

        public async Task<bool> Update(Ticket entity)
        {
            // The object is registered under the name "entity", and that same name is passed to
            // ExecutePut, so the two strings must match.
            _apiClient.AddObjectParameter("entity", entity);
            var response = await _apiClient.ExecutePut(Constants.API.Ticket, "entity");
            // Parameters are cleared before the status check, so they are removed even when the
            // call fails.
            _apiClient.CleanParameters();
            if (response.Status != HttpStatusCode.OK)
                return false;

            // Here the dynamic Content is used directly as a boolean, unlike the numeric check in
            // Add and Approve.
            if (response.Content)
                return true;
            return false;
        }

        public async Task<bool> Approve(Ticket entity)
        {
            var response = await _apiClient.ExecutePost(Constants.API.TicketApprove, entity);
            if (response.Status != HttpStatusCode.OK)
                return false;

            _apiClient.CleanParameters();
            if (response.Content == 1)
                return true;
            return false;
        }

        public async Task<bool> Delete(Ticket entity)
        {
            // Only the ticket's Id is sent, so a null entity throws before any request is made.
            var response = await _apiClient.ExecuteDelete(Constants.API.Ticket, entity.Id);
            if (response.Status != HttpStatusCode.OK)
                return false;

            _apiClient.CleanParameters();
            if (response.Content)
                return true;
            return false;
        }

        public async Task<List<Ticket>> GetAllById(string id, Enumeration.UserType userType)
        {
            // Both query parameters must be added before ExecuteGet, and they are cleared right
            // after it.
            _apiClient.AddParameter("id", id);
            _apiClient.AddParameter("userType", userType);
            var response = await _apiClient.ExecuteGet<List<Ticket>>(Constants.API.TicketByUser);
            _apiClient.CleanParameters();
            // A failed call returns an empty list instead of null, so callers can enumerate the
            // result without checking.
            if (response.Status != HttpStatusCode.OK)
                return new List<Ticket>();

            return response.Content;
        }

        public async Task<Ticket> GetById(string id)
        {
            // The id is passed as a separate argument to ExecuteGet, not as a query parameter.
            var response = await _apiClient.ExecuteGet<Ticket>(Constants.API.Ticket, id);
            if (response.Status != HttpStatusCode.OK)
                return new Ticket();

            var data = response.Content;
            _apiClient.CleanParameters();
            return data;
        }
    }
}
