/*
 * Maps a ticket state to one of three image names for a tab's icon, grouping the states into
 * registered, in process and done.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using static CysaVik.Models.Enumeration;

namespace CysaVik.Converters
{
    /// <summary>
    /// The icon of the ticket list's tab that holds the state: registered, in process or done.
    /// </summary>
    public class TicketStateToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a StateTicket, or the cast throws.
            switch ((StateTicket)value)
            {
                case StateTicket.Registered:
                case StateTicket.Evaluated:
                    return "iconRegister";
                case StateTicket.Assigned:
                case StateTicket.InProgress:
                    return "iconProcess";
                // Done, Documented, Finish and any value not listed above all give iconDone.
                default:
                    return "iconDone";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
