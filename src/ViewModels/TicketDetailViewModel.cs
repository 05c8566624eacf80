/*
 * The constructor reads the signed-in user once to set the role flags, then posts OnLoad, which
 * fetches a fresh copy of the ticket named by the static _ticket. Each action runs under IsBusy
 * and reports through alerts: delete asks first and goes back on success, approve or reject writes
 * two flags on the loaded ticket and reloads it, and the assign action either opens the assignment
 * modal or sends a Finish state and reloads. TicketCommand hands the loaded ticket to TicketView
 * through TicketViewModel's own static field.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CommonServiceLocator;
using CysaVik.Models;
using CysaVik.Services.Interfaces;
using CysaVik.Views;
using Xamarin.Forms;
using static CysaVik.Models.Enumeration;

namespace CysaVik.ViewModels
{
    /// <summary>
    /// Detail of one ticket and what the signed-in user may do with it: a customer deletes it, a
    /// supplier approves or rejects it, staff assign it and finish it once documented. The ticket
    /// comes through the static _ticket field, set before the page is created.
    /// </summary>
    public class TicketDetailViewModel : VMBase
    {
        /// <summary>
        /// Only its Id is read; OnLoad replaces the shown ticket with the service's copy.
        /// </summary>
        internal static Ticket _ticket;

        private readonly ITicketService _ticketService;
        private readonly IIdentityService _identityService;
        /// <summary>
        /// Read once; gives the role flags and the author of a Finish state.
        /// </summary>
        private readonly User _user;

        public ICommand TicketCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand OkCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand AssignedCommand { get; set; }

        private Ticket ticket;
        public Ticket Ticket
        {
            get { return ticket; }
            set
            {
                ticket = value;
                OnPropertyChanged("Ticket");
            }
        }

        private Models.StateTicket selectedItem;
        public Models.StateTicket SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Set only in the constructor, without change notification; at most one is true, and none
        /// for a user type other than these three.
        /// </summary>
        public bool IsCustomer { get; set; }
        public bool IsSupplier { get; set; }
        public bool IsUser { get; set; }

        public TicketDetailViewModel(Page page) : base(page)
        {
            _ticketService = ServiceLocator.Current.GetInstance<ITicketService>();
            _identityService = ServiceLocator.Current.GetInstance<IIdentityService>();

            // Must return a user: this runs outside any try, so a null makes the constructor
            // throw.
            _user = _identityService.GetUserData();
            IsCustomer = _user.UserType == UserType.Customer;
            IsSupplier = _user.UserType == UserType.Supplier;
            IsUser = _user.UserType == UserType.User;

            TicketCommand = new Command(OnTicket);
            DeleteCommand = new Command(async () => await OnDelete());
            OkCommand = new Command(async () => await OnApprove(true));
            CancelCommand = new Command(async () => await OnApprove(false));
            AssignedCommand = new Command(async () => await OnAssigned());

            // Posted, so the page has subscribed to PropertyChanged before the ticket arrives.
            Device.BeginInvokeOnMainThread(async () => await OnLoad());
        }

        public async Task OnLoad()
        {
            try
            {
                IsBusy = true;
                // On failure Ticket keeps its previous value, which is null on the first load.
                Ticket = await _ticketService.GetById(_ticket.Id);
            }
            catch (Exception)
            {
                OnMessageError();
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void OnTicket()
        {
            // Passes the ticket the same way this class receives it, through a static field set
            // before the page is built.
            TicketViewModel._ticket = Ticket;
            NavigateTo(new TicketView());
        }

        private async Task OnDelete()
        {
            // Answering "No" returns before IsBusy is set or any request is made.
            if (!await page.DisplayAlert(Constants.NameCompany, Constants.Message.TicketDeleteQuestion, "Sí", "No"))
                return;

            try
            {
                IsBusy = true;
                if (await _ticketService.Delete(Ticket))
                {
                    OnMessage(Constants.Message.TicketDelete);
                    // The ticket no longer exists, so the page leaves for the previous one.
                    NavigateGoBack();
                }
                else
                {
                    OnMessageError();
                }
            }
            catch (Exception)
            {
                OnMessageError();
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task OnApprove(bool approved)
        {
            try
            {
                IsBusy = true;
                // These two flags are set on the loaded ticket before sending; if the call returns
                // false or throws, they stay changed locally until the next load.
                Ticket.Approved = approved;
                Ticket.CheckApproved = true;
                if (await _ticketService.Approve(Ticket))
                {
                    OnMessage(approved ? Constants.Message.TicketApproved : Constants.Message.TicketDisapproved);
                    // Reload shows the state the service now holds; OnLoad clears IsBusy itself
                    // before this method's finally does.
                    await OnLoad();
                }
                else
                {
                    OnMessageError();
                }
            }
            catch (Exception)
            {
                OnMessageError();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// A documented ticket is finished here; any other is assigned in AssignedViewModal.
        /// </summary>
        private async Task OnAssigned()
        {
            try
            {
                IsBusy = true;
                // Needs the ticket to be loaded, or this throws and the error alert shows.
                // Example: InProgress opens the assignment modal; Documented goes on to finish.
                if (Ticket.State.State != Enumeration.StateTicket.Documented)
                {
                    AssignedViewModalModel._ticket = Ticket;
                    await page.Navigation.PushModalAsync(new AssignedViewModal());
                    // The finally block clears IsBusy as soon as the modal is pushed, not when it
                    // closes.
                    return;
                }

                // Only a new state record is sent: the ticket id, the acting user's id and name,
                // and Finish; the other Ticket fields keep their defaults.
                var finish = new Ticket
                {
                    State = new Models.StateTicket
                    {
                        IdTicket = Ticket.Id,
                        IdUser = _user.Id,
                        State = Enumeration.StateTicket.Finish,
                        UserCreated = _user.Name
                    }
                };
                if (await _ticketService.Update(finish))
                {
                    OnMessage(Constants.Message.TicketFinish);
                    await OnLoad();
                }
                else
                {
                    OnMessageError();
                }
            }
            catch (Exception)
            {
                OnMessageError();
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
