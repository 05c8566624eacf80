/*
 * One ticket state record that links a user id and a ticket id to a workflow stage and an
 * observation.
 */
namespace CysaVik.Models
{
    public class StateTicket : Entity
    {
        public string Id { get; set; }
        public string IdUser { get; set; }
        public string IdTicket { get; set; }
        public Enumeration.StateTicket State { get; set; }
        public string Observation { get; set; }

    }
}
