/*
 * Ticket type list and creation; TicketTypeNewPopupViewModel treats a null from Add as failure.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CysaVik.Models;

namespace CysaVik.Services.Interfaces
{
    public interface ITicketTypeService
    {
        Task<List<TicketType>> GetAll();
        Task<TicketType> Add(TicketType entity);
    }
}
