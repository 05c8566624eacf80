/*
 * Ticket category with a name and description, plus Entity's audit fields.
 */
namespace CysaVik.Models
{
    public class TicketType : Entity
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
