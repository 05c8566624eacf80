/*
 * Holds a user account's ticket list: OnLoad reads the current user from the identity service and
 * replaces Tickets with that user's tickets, requested with UserType.User.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CysaVik.Models;
using static CysaVik.Models.Enumeration;
using CysaVik.Services.Interfaces;
using CommonServiceLocator;
using Xamarin.Forms;

namespace CysaVik.ViewModels
{
    public class TicketsUserViewModel : VMBase
    {
        public TicketsUserViewModel(Xamarin.Forms.Page page) : base(page)
        {
            _identityService = ServiceLocator.Current.GetInstance<IIdentityService>();
            _ticketService = ServiceLocator.Current.GetInstance<ITicketService>();
        }

        private ObservableCollection<Ticket> tickets = new ObservableCollection<Ticket>();
        public ObservableCollection<Ticket> Tickets
        {
            get
            {
                return tickets;
            }
            set
            {
                tickets = value;
                OnPropertyChanged("Tickets");
            }
        }

        /// <summary>
        /// The selection is only stored and announced; nothing in this class acts on it.
        /// </summary>
        private Ticket selectedItem;
        public Ticket SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        private readonly IIdentityService _identityService;
        private readonly ITicketService _ticketService;

        /// <summary>
        /// Reads the user from the identity service directly, not from Constants.User; a null
        /// result from GetAllById would make the ObservableCollection constructor throw.
        /// </summary>
        private async Task OnLoad()
        {
            User user =  _identityService.GetUserData();
            var tickets = await _ticketService.GetAllById(user.Id, UserType.User);
            Tickets = new ObservableCollection<Ticket>(tickets);
        }
    }
}
