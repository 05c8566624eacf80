/*
 * Drives the ticket list page: OnLoad loads the current user's tickets, sets flags by account type
 * and fills TicketsFilter. OptionCommand refilters Tickets by state into TicketsFilter and records
 * the chosen option. Tapping a ticket hands it to TicketDetailViewModel through its static _ticket
 * field and opens the detail view, and NewTicketCommand opens the new-ticket form. Tickets holds
 * the full list and TicketsFilter the visible subset, each replaced whole rather than edited.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CysaVik.Models;
using static CysaVik.Models.Enumeration;
using CysaVik.Services.Interfaces;
using CysaVik.Views;
using CommonServiceLocator;
using Xamarin.Forms;

namespace CysaVik.ViewModels
{
    public class TicketsViewModel : VMBase
    {
        ObservableCollection<Ticket> tickets = new ObservableCollection<Ticket>();
        ObservableCollection<Ticket> ticketsFilter = new ObservableCollection<Ticket>();

        public TicketsViewModel(Xamarin.Forms.Page page) : base(page)
        {
            _ticketService = ServiceLocator.Current.GetInstance<ITicketService>();
            _identityService = ServiceLocator.Current.GetInstance<IIdentityService>();

            NewTicketCommand = new Command(OnNew);
            OptionCommand = new Command(OnOption);
        }

        /// <summary>
        /// The parameter's text must parse as an integer, or Convert.ToInt32 throws. Nuevos keeps
        /// Registered, Aceptados keeps Assigned and InProgress, Complados keeps Done; any other
        /// number leaves TicketsFilter as it was but still becomes SelectedFilterIndex. Each
        /// ticket's State must be non-null.
        /// </summary>
        private void OnOption(object obj)
        {
            var number = Convert.ToInt32(obj.ToString());
            switch (number)
            {
                case (int)Option.Nuevos:
                    TicketsFilter = new ObservableCollection<Ticket>(Tickets.Where(x => x.State.State == Enumeration.StateTicket.Registered).ToList());
                    break;
                case (int)Option.Aceptados:
                    TicketsFilter = new ObservableCollection<Ticket>(Tickets.Where(x => x.State.State == Enumeration.StateTicket.Assigned || x.State.State == Enumeration.StateTicket.InProgress).ToList());
                    break;
                case (int)Option.Complados:
                    TicketsFilter = new ObservableCollection<Ticket>(Tickets.Where(x => x.State.State == Enumeration.StateTicket.Done).ToList());
                    break;
                default:
                    break;
            }
            SelectedFilterIndex = number;
        }

        private void OnNew(object obj)
        {
            NavigateTo(new TicketNewView());
        }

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

        public ObservableCollection<Ticket> TicketsFilter
        {
            get
            {
                return ticketsFilter;
            }
            set
            {
                ticketsFilter = value;
                OnPropertyChanged("TicketsFilter");
            }
        }

        private Ticket selectedItem;
        public Ticket SelectedItem
        {
            get
            {
                return selectedItem;
            }
            // Opens the detail view for the tapped ticket, then resets the selection to null so
            // the same row can be tapped again; the null check ends the reset's recursion.
            set
            {
                selectedItem = value;
                OnPropertyChanged("SelectedItem");
                if (SelectedItem == null)
                    return;

                OnDetail(SelectedItem);

                SelectedItem = null;
            }
        }

        private void OnDetail(Ticket item)
        {
            // The ticket is passed through this static field, which is set before the view is
            // created.
            TicketDetailViewModel._ticket = item;
            NavigateTo(new TicketDetailView());
        }

        private int countToDo;
        public int CountToDo
        {
            get
            {
                return countToDo;
            }
            set
            {
                countToDo = value;
                OnPropertyChanged("CountToDo");
            }
        }

        private int countInProgress;
        public int CountInProgress
        {
            get
            {
                return countInProgress;
            }
            set
            {
                countInProgress = value;
                OnPropertyChanged("CountInProgress");
            }
        }

        private int countDone;
        public int CountDone
        {
            get
            {
                return countDone;
            }
            set
            {
                countDone = value;
                OnPropertyChanged("CountDone");
            }
        }

        private bool isNew;
        public bool IsNew
        {
            get
            {
                return isNew;
            }
            set
            {
                isNew = value;
                OnPropertyChanged("IsNew");
            }
        }

        private bool isUser;
        public bool IsUser
        {
            get
            {
                return isUser;
            }
            set
            {
                isUser = value;
                OnPropertyChanged("IsUser");
            }
        }

        private int selectedFilterIndex;
        public int SelectedFilterIndex
        {
            get
            {
                return selectedFilterIndex;
            }
            set
            {
                selectedFilterIndex = value;
                OnPropertyChanged("SelectedFilterIndex");
            }
        }

        private readonly ITicketService _ticketService;
        private readonly IIdentityService _identityService;

        public ICommand NewTicketCommand { get; set; }
        public ICommand OptionCommand { get; set; }

        /// <summary>
        /// Customer and Supplier accounts get IsNew and IsUser true; User accounts get IsUser false
        /// with IsNew left as it was; any other type changes neither. The service is queried with
        /// the user's Id and type, and a null result leaves both lists untouched.
        /// </summary>
        public async Task OnLoad()
        {
            Constants.User = _identityService.GetUserData();
            if (Constants.User.UserType == UserType.Customer || Constants.User.UserType == UserType.Supplier)
            {
                IsNew = true;
                IsUser = true;
            }
            else if (Constants.User.UserType == UserType.User)
            {
                IsUser = false;
            }

            var tickets = await _ticketService.GetAllById(Constants.User.Id, Constants.User.UserType);
            if (tickets != null)
            {
                // User accounts see every returned ticket in TicketsFilter while Tickets keeps its
                // earlier contents, which a later OnOption filters; other accounts keep the full
                // list in Tickets and start on the Registered subset, the same set Nuevos selects.
                if (Constants.User.UserType == UserType.User)
                {
                    TicketsFilter = new ObservableCollection<Ticket>(tickets);
                }
                else
                {
                    Tickets = new ObservableCollection<Ticket>(tickets);
                    TicketsFilter = new ObservableCollection<Ticket>(Tickets.Where(x => x.State.State == Enumeration.StateTicket.Registered).ToList());
                }
            }
        }
    }
}
