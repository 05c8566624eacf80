using System;
using System.Linq;
using System.Net;

namespace CysaVik.Models
{
    /// <summary>
    /// Model for hold response object from consuming the web service
    /// </summary>
    public class ClientResponse
    {
        /// <summary>
        /// Object content
        /// </summary>
        public dynamic Content { get; set; }

        /// <summary>
        /// Request status response
        /// </summary>
        public HttpStatusCode Status { get; set; }

        /// <summary>
        /// Error Message
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Status description
        /// </summary>
        public string StatusDescription { get; set; }
    }
}
