/*
 * Groups the app's enums as nested types, so callers write Enumeration.Priority,
 * Enumeration.StateTicket and so on.
 */
namespace CysaVik.Models
{
    public class Enumeration
    {
        public enum Priority
        {
            /// <summary>
            /// Smaller numbers mean higher priority, so sorting by ascending value puts High first.
            /// </summary>
            High = 1,
            Medium = 2,
            Low = 3
        }

        public enum StateTicket
        {
            /// <summary>
            /// Stages run from 0 to 6 in workflow order, and StateTicket.State stores them.
            /// </summary>
            Registered = 0,
            Evaluated = 1,
            Assigned = 2,
            InProgress = 3,
            Done = 4,
            Documented = 5,
            Finish = 6
        }

        public enum UserType
        {
            User = 0,
            Customer = 1,
            Supplier = 2
        }

        public enum SelectAttachment
        {
            TakePhoto = 0,
            PickPhoto = 1,
            PickFile = 2
        }

        public enum Option
        {
            Nuevos = 0,
            Aceptados = 1,
            Complados = 2
        }
    }
}
