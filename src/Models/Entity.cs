using System;

namespace CysaVik.Models
{
    /// <summary>
    /// Base for the data models: an Active flag plus creation and modification audit fields.
    /// DateModified is nullable, so an entity never modified can leave it empty.
    /// </summary>
    public class Entity
    {
        /// <summary>
        /// Entiti is active or not (true / false)
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// Create entity date
        /// </summary>
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Create entity by user
        /// </summary>
        public string UserCreated { get; set; }

        /// <summary>
        /// Last modify date
        /// </summary>
        public DateTime? DateModified { get; set; }

        /// <summary>
        /// Jast modify by user
        /// </summary>
        public string UserModified { get; set; }
    }
}
