/*
 * Holds app-wide settings as static members: text values, a shared signed-in user, relative API
 * routes and user-facing messages. The services read their base address from API.URL. The
 * top-level values are mutable static fields, while the nested route and message values are
 * compile-time constants.
 */
namespace CysaVik.Models
{
    public class Constants
    {
        public static string NameCompany = "TALDAREN";
        public static string MessageError = "Ha ocurrido un error, consulte con el administrador";
        public static string NameOK = "OK";
        public static string EncryptKey = "ENCRYPT_KEY_PLACEHOLDER";
        public static string UserKey = "User";
        /// <summary>
        /// Shared by the whole app and not initialized here, so it stays null until some code
        /// assigns it.
        /// </summary>
        public static User User;

        /// <summary>
        /// These paths are relative to the base address that each service passes to ApiClient.
        /// </summary>
        public class API
        {
            /// <summary>
            /// Base address that TicketService, TicketTypeService and UserService each pass to
            /// their own ApiClient when it is constructed.
            /// </summary>
            public const string URL = "https://ticketing-api.example/api";
            public const string Ticket = "ticket";
            public const string TicketType = "tickettype";
            /// <summary>
            /// TicketService.GetAllById calls this route with an "id" query parameter and a
            /// "userType" query parameter.
            /// </summary>
            public const string TicketByUser = "ticket/GetAllByIdUser";
            /// <summary>
            /// TicketService.Approve posts the whole ticket to this route.
            /// </summary>
            public const string TicketApprove = "ticket/Approve";

            public const string User = "User";
            /// <summary>
            /// UserService.GetAllByUserType calls this route with a single "userType" parameter.
            /// </summary>
            public const string UserGetAllByUserType = "User/GetAllByUserType";

            public const string Company = "company";
            public const string Product = "product";
            public const string Customer = "customer";
            public const string CustomerLogin = "customer/login";
        }

        public class Message
        {
            /// <summary>
            /// User-facing confirmation and prompt texts for the ticket screens, written in Spanish
            /// like MessageError.
            /// </summary>
            public const string TicketOK = "Se ha registrado su ticket.";
            public const string TicketApproved = "El ticket se ha aprobado.";
            public const string TicketDisapproved = "El ticket se ha rechazado.";
            public const string TicketDeleteQuestion = "¿Desea eliminar el ticket?";
            public const string TicketDelete = "El ticket se ha eliminado.";
            public const string TicketFinish = "El ticket se ha terminado.";

        }
    }
}
