/*
 * Load reads the stored user and asks the customer service to sign it in; a known customer goes to
 * HomeView at once, otherwise the companies are fetched for the steps. NextCommand moves through
 * three grids by hiding one flag and showing the next, and its last step calls Register, which
 * fills the stored user with Email, the company at SelectedIndex and Charge before sending it.
 * Both paths end in OnLogged, which records the customer and replaces the main page. Register
 * relies on _user and Companies set by Load, so Load must have finished first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using CommonServiceLocator;
using CysaVik.Models;
using CysaVik.Services.Interfaces;
using CysaVik.Views;
using Xamarin.Forms;

namespace CysaVik.ViewModels
{
    /// <summary>
    /// Onboarding of a social-network customer, one step at a time: e-mail, company, charge. A
    /// customer the backend already knows goes straight to HomeView.
    /// </summary>
    public class OptionsViewModel : VMBase
    {
        private readonly ICustomerService _customerService;
        private readonly ICompanyService _companyService;
        private readonly IIdentityService _identityService;
        private readonly ISessionService _sessionService;

        /// <summary>
        /// Read from the identity store by Load and completed and sent by Register.
        /// </summary>
        private User _user;

        public ICommand NextCommand { get; set; }

        /// <summary>
        /// Filled by Load only when the customer is not yet known; SelectedIndex picks from it.
        /// </summary>
        public List<Company> Companies { get; set; } = new List<Company>();

        private string email;
        public string Email
        {
            get { return email; }
            set
            {
                email = value;
                OnPropertyChanged("Email");
            }
        }

        private string charge;
        public string Charge
        {
            get { return charge; }
            set
            {
                charge = value;
                OnPropertyChanged("Charge");
            }
        }

        /// <summary>
        /// Register reads Companies[SelectedIndex], so this must lie in 0..Count-1; a value such as
        /// -1 makes the indexing throw, which Register catches and reports with the error alert.
        /// </summary>
        private int selectedIndex;
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// The three step flags; OnNext turns one off and the next on, so exactly one is true,
        /// starting with step one.
        /// </summary>
        private bool isGrid1 = true;
        public bool IsGrid1
        {
            get { return isGrid1; }
            set
            {
                isGrid1 = value;
                OnPropertyChanged("IsGrid1");
            }
        }

        private bool isGrid2;
        public bool IsGrid2
        {
            get { return isGrid2; }
            set
            {
                isGrid2 = value;
                OnPropertyChanged("IsGrid2");
            }
        }

        private bool isGrid3;
        public bool IsGrid3
        {
            get { return isGrid3; }
            set
            {
                isGrid3 = value;
                OnPropertyChanged("IsGrid3");
            }
        }

        public OptionsViewModel(Page page) : base(page)
        {
            _customerService = ServiceLocator.Current.GetInstance<ICustomerService>();
            _companyService = ServiceLocator.Current.GetInstance<ICompanyService>();
            _identityService = ServiceLocator.Current.GetInstance<IIdentityService>();
            _sessionService = ServiceLocator.Current.GetInstance<ISessionService>();

            NextCommand = new Command(OnNext);
        }

        public async Task Load()
        {
            // The page starts this while it is being built, before it is shown: yielding lets it
            // become the main page first, so a known customer's HomeView is not replaced by it.
            await Task.Yield();
            try
            {
                IsBusy = true;
                // A null user here makes the next line throw, which ends in the error alert with
                // Companies left empty.
                _user = _identityService.GetUserData();
                Email = _user.Email;

                // A non-null answer means the backend already knows this customer, so onboarding
                // is skipped.
                var customer = await _customerService.Login(_user);
                if (customer != null)
                {
                    OnLogged(customer);
                    // Leaving here skips loading companies; the finally block still clears IsBusy.
                    return;
                }

                Companies = await _companyService.GetAll();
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
        /// The parameter is the step that ends: "0" e-mail, "1" company, "2" charge, which
        /// registers the customer.
        /// </summary>
        private async void OnNext(object obj)
        {
            // The parameter must not be null; any value other than the three cases does nothing.
            switch (obj.ToString())
            {
                case "0":
                    IsGrid1 = false;
                    IsGrid2 = true;
                    break;
                case "1":
                    IsGrid2 = false;
                    IsGrid3 = true;
                    break;
                case "2":
                    // OnNext is async void, so Register catches its own failures rather than
                    // letting them escape.
                    await Register();
                    break;
            }
        }

        private async Task Register()
        {
            try
            {
                IsBusy = true;
                var company = Companies[SelectedIndex];
                // Written back because the user may have edited the e-mail on step one.
                _user.Email = Email;
                _user.IdCompany = company.Id;
                _user.NameCompany = company.Name;
                _user.UserCharge = Charge;

                var customer = await _customerService.Add(_user);
                // Null means the customer was not created; the error shows and step three stays on
                // screen for another try.
                if (customer == null)
                {
                    OnMessageError();
                    return;
                }
                OnLogged(customer);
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

        private void OnLogged(User customer)
        {
            // Records the customer globally, in the identity store and as the session flag
            // "logged", which the session store keeps across starts, all before the screen is
            // replaced.
            Constants.User = customer;
            _identityService.InsertUserData(customer);
            _sessionService.AddToSession("logged", "1");
            NavigatePageCurrent(new HomeView());
        }
    }
}
