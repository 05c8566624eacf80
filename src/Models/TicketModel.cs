/*
 * Ticket and Attachment data sent to and read from the ticket API through TicketService.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CysaVik.Models
{
    /// <summary>
    /// A ticket refers to its customer only by id, but embeds full Product and TicketType objects.
    /// </summary>
    public class Ticket : Entity
    {
        public string Id { get; set; }
        public string IdCustomer { get; set; }
        public Product Product { get; set; }
        public TicketType Type { get; set; }
        public string Number { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool Approved { get; set; }
        public bool CheckApproved { get; set; }
        public Enumeration.Priority Priority { get; set; }
        public Decimal TotalHours { get; set; }
        /// <summary>
        /// State holds a single StateTicket record and States holds a list of them, and both are
        /// set independently.
        /// </summary>
        public StateTicket State { get; set; }
        public List<StateTicket> States { get; set; }
        /// <summary>
        /// This is an ObservableCollection, unlike States, so code can observe additions and
        /// removals.
        /// </summary>
        public ObservableCollection<Attachment> Files { get; set; }
    }

    public class Attachment
    {
        public string Id { get; set; }
        /// <summary>
        /// This back-reference makes the Ticket and Attachment graph cyclic when both sides are
        /// set.
        /// </summary>
        public Ticket Ticket { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        /// <summary>
        /// An attachment can carry its raw bytes, a URL, or both.
        /// </summary>
        public byte[] File { get; set; }
        public string FileUrl { get; set; }
    }

}
