/*
 * Assigns a ticket to a chosen user and records an observation on it. `OnLoad` fills the user
 * picker, with a prompt entry at index 0, and the fixed list of ticket states. The two index
 * setters copy the chosen items into `_user` and `_stateTicket`. `OKCommand` then builds a
 * `Ticket` that carries only a state record made from `_user`, the static `_ticket`'s id and
 * `Observation`, and sends it through `ITicketService.Update`. `_ticket` must be set and `OnLoad`
 * awaited before OK is pressed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
    public class AssignedViewModalModel : VMBase
    {

        /// <summary>
        /// Static, so it is shared by every instance; `OnOK` reads its `Id` as the ticket being
        /// assigned.
        /// </summary>
        internal static Ticket _ticket;

        private ICommand okCommand;
        public User _user;
        private ObservableCollection<User> users = new ObservableCollection<User>();
        /// <summary>
        /// Index into `Users`, where 0 is the "Seleccione Usuario" prompt that `OnLoad` inserts.
        /// </summary>
        private int selectedIndexUser;

        private ObservableCollection<Models.Enumeration.StateTicket> ticketsStatus;
        public Models.Enumeration.StateTicket _stateTicket;
        private int selectedIndexState;
        private Models.StateTicket stateTicket;
       
        private string observation;

        private readonly ITicketService _ticketService;
        private readonly IUserService _userService;
  

        public ICommand OKCommand
        {
            get { return okCommand; }
            set { okCommand = value; }
          
        }

        public ObservableCollection<User> Users
        {
            get { return users; }
            set
            {
                users = value;
                OnPropertyChanged("Users");
            }
        }


        public int SelectedIndexUser
        {
            get { return selectedIndexUser; }
            set
            {
                selectedIndexUser = value;
                OnPropertyChanged("SelectedIndexUser");
                // Only indexes above 0 pick a real user: with two users loaded, index 2 gives
                // `Users[2]`, the second user from the service. Index 0, the prompt, or -1, no
                // selection, clear `_user`.
                if (SelectedIndexUser > 0)
                {
                    _user = Users[SelectedIndexUser];
                }
                else
                {
                    _user = null;
                }
              
            }
        }


        public ObservableCollection<Models.Enumeration.StateTicket> TicketsStatus
        {
            get { return ticketsStatus; }
            set
            {
              ticketsStatus = value;
              OnPropertyChanged("TicketsStatus");
            }
        }

        public int SelectedIndexState
        {
            get { return selectedIndexState; }
            set
            {
                selectedIndexState = value;
                OnPropertyChanged("SelectedIndexState");
                // An index outside `TicketsStatus`, or a null list, leaves `_stateTicket` at its
                // previous value instead of throwing.
                if (SelectedIndexState >= 0 && TicketsStatus != null && SelectedIndexState < TicketsStatus.Count)
                {
                    _stateTicket = TicketsStatus[SelectedIndexState];
                }
            }
        }

        public Models.StateTicket StateTicket
        {
            get { return stateTicket; }
            set
            {
               stateTicket = value;
               OnPropertyChanged("StateTicket");
            }
        }

        public string Observation
        { 
            get { return observation; }
            set
            {
                observation = value;
                OnPropertyChanged("Observation");
            }
        }

        public AssignedViewModalModel(Page page):base(page)
        {

            _ticketService = ServiceLocator.Current.GetInstance<ITicketService>();
            _userService = ServiceLocator.Current.GetInstance<IUserService>();
            // The lambda awaits `OnOK`, which catches its own exceptions and reports them through
            // `OnMessageError`.
            OKCommand = new Command(async () => await OnOK());
 
        }

        /// <summary>
        /// If no real user is selected, `_user` is null and reading `_user.Id` throws. The catch
        /// below turns that into the generic error message.
        /// </summary>
        private async Task OnOK()
        {
           
            try
            {
                IsBusy = true;

                var ticket = new Ticket()
                {
                    State = new Models.StateTicket()
                    {
                     IdUser   = _user.Id,
                     IdTicket = _ticket.Id,
                     Observation = Observation,
                     UserCreated = _user.Name
                    }
                   
                };
                
                // The success message and the navigation happen only when `Update` returns true.
                // On false the modal stays open with no message.
                if (await _ticketService.Update(ticket))
                {
                    OnMessage("El ticket fue asignado correctamente.");
                    NavigatePageCurrent(new HomeView());
                }

                
            }
            catch (Exception)
            {

                OnMessageError();
            }
            finally
            {
                // Runs on success, failure and exception alike, so the busy indicator is always
                // cleared.
                IsBusy = false;
            }

        }

        public async Task OnLoad()
        {
            var usersList = new ObservableCollection<User>(await _userService.GetAllByUserType(UserType.User));
            // The placeholder shifts every real user up by one, which is why `SelectedIndexUser`
            // treats 0 as no selection.
            usersList.Insert(0, new User { Id = "0", Name = "Seleccione Usuario" });
            Users = new ObservableCollection<User>(usersList);


            TicketsStatus = new ObservableCollection<Models.Enumeration.StateTicket>(OnLoadTicketsState());
          
        }



        /// <summary>
        /// The order here fixes the meaning of `SelectedIndexState`: index 0 is `Registered` and
        /// index 2 is `Assigned`.
        /// </summary>
        public IEnumerable<Models.Enumeration.StateTicket> OnLoadTicketsState()
        {
            List<Models.Enumeration.StateTicket> ticketsStatus = new List<Models.Enumeration.StateTicket>();
            ticketsStatus.Add(Models.Enumeration.StateTicket.Registered);
            ticketsStatus.Add(Models.Enumeration.StateTicket.Evaluated);
            ticketsStatus.Add(Models.Enumeration.StateTicket.Assigned);
            ticketsStatus.Add(Models.Enumeration.StateTicket.InProgress);
            ticketsStatus.Add(Models.Enumeration.StateTicket.Done);
            ticketsStatus.Add(Models.Enumeration.StateTicket.Documented);

            return ticketsStatus;
        }


    }
}
