/*
 * Ticket operations whose bool results report success; TicketDetailViewModel shows the error alert
 * on false. GetAllById also takes a user type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CysaVik.Models;

namespace CysaVik.Services.Interfaces
{
    public interface ITicketService
    {
        Task<bool> Add(Ticket entity);
        Task<bool> Update(Ticket entity);
        Task<bool> Approve(Ticket entity);
        Task<bool> Delete(Ticket entity);
        Task<List<Ticket>> GetAllById(string id, Enumeration.UserType userType);
        Task<Ticket> GetById(string id);
    }
}
