/*
 * Maps a ticket state to the Spanish display name of its stage, one name per listed state and
 * "Terminado" for the rest. ConvertBack throws, so bindings only go from state to text.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using static CysaVik.Models.Enumeration;

namespace CysaVik.Converters
{
    /// <summary>
    /// The state's name as the ticket detail's stages show it.
    /// </summary>
    public class TicketStateToNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((StateTicket)value)
            {
                case StateTicket.Registered: return "Registrado";
                case StateTicket.Evaluated: return "Evaluado";
                case StateTicket.Assigned: return "Asignado";
                case StateTicket.InProgress: return "En desarrollo";
                case StateTicket.Done: return "Solucionado";
                case StateTicket.Documented: return "Documentado";
                // Reached by Finish and by any value not listed above.
                default: return "Terminado";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
