using System;
using System.Threading.Tasks;
using CysaVik.Models;
using CysaVik.Services.Implementation;
using CysaVik.Views;
using Newtonsoft.Json;
using Xunit;
using static CysaVik.Models.Enumeration;

namespace CysaVik.Tests
{
    /// <summary>
    /// Jobs 1 to 7: start, the two sign-ins, onboarding, the home menu, the profile, signing out.
    /// </summary>
    public class SignInTests : PhoneTest
    {
        /// <summary>
        /// Deserialized on every read, so it reflects the session at the moment of each assertion.
        /// </summary>
        private User StoredUser => JsonConvert.DeserializeObject<User>(Session.GetFromSession(Constants.UserKey));

        [Fact]
        public void FreshAppShowsLogin()
        {
            Start();
            Assert.IsType<LoginView>(Phone.App.MainPage);
            Assert.Contains("Log in con Office 365", Screen);
        }

        /// <summary>
        /// The stored flags choose the start page: logged "1" leads to HomeView even with isOption
        /// "0", logged "0" leads to LoginView, and an empty logged with isOption "1" leads to
        /// OptionsView.
        /// </summary>
        [Theory]
        [InlineData(true, "", "1", typeof(OptionsView))]
        [InlineData(true, "0", "0", typeof(LoginView))]
        [InlineData(true, "1", "0", typeof(HomeView))]
        public void StartFollowsTheStoredSession(bool user, string logged, string isOption, Type page)
        {
            if (user)
                Session.AddToSession(Constants.UserKey, JsonConvert.SerializeObject(new User { Id = "u9", UserType = UserType.Customer, Email = "nuevo@cliente.example" }));
            Session.AddToSession("logged", logged);
            Session.AddToSession("isOption", isOption);
            Start();
            Assert.IsType(page, Phone.App.MainPage);
        }

        [Fact]
        public async Task OfficeSignInStoresTheStaffUserAndShowsHome()
        {
            Start();
            // Only the email is given to the Office dialog, yet the stored user must carry the
            // staff type and full name, and the staff list must hold the account with its charge.
            Tap("Log in con Office 365", Staff);

            Assert.IsType<HomeView>(Phone.App.MainPage);
            Assert.Equal("1", Session.GetFromSession("logged"));
            Assert.Equal(UserType.User, StoredUser.UserType);
            Assert.Equal("Ana Torres", StoredUser.Name);
            Assert.Contains(await new UserService().GetAllByUserType(UserType.User), u => u.Email == Staff && u.UserCharge == "Analista de soporte");
        }

        [Fact]
        public void OfficeSignInOfAnUnknownAccountFailsAndAsksAgain()
        {
            Start();
            // An unknown account must keep LoginView and leave the user key empty; the second
            // attempt on the same phone shows that a failure does not block a later sign-in.
            Tap("Log in con Office 365", "nadie@otro.example");

            Assert.IsType<LoginView>(Phone.App.MainPage);
            Assert.Contains(Constants.MessageError, Said());
            Assert.Equal("", Session.GetFromSession(Constants.UserKey));

            Tap("Log in con Office 365", "luis.paredes@taldaren.example");
            Assert.IsType<HomeView>(Phone.App.MainPage);
            Assert.Equal("luis.paredes@taldaren.example", StoredUser.Email);
        }

        [Fact]
        public void FacebookSignInStoresTheCustomerAndShowsOptions()
        {
            Start();
            // The Facebook dialog takes a name and then an email; an email the backend does not
            // know leads to OptionsView, with isOption set, instead of home.
            Tap("Log in con Facebook", "Rosa Díaz", "rosa@cliente.example");

            Assert.IsType<OptionsView>(Phone.App.MainPage);
            Assert.Equal("1", Session.GetFromSession("isOption"));
            Assert.Equal(UserType.Customer, StoredUser.UserType);
            Assert.Equal("rosa@cliente.example", StoredUser.Email);
        }

        [Fact]
        public async Task OnboardingRegistersTheCustomer()
        {
            Start();
            Tap("Log in con Facebook", "Mario Ruiz", "mario@cliente.example");
            Tap("Siguiente");
            // Index 2 of the company picker, the one whose line shows "Taldaren |", is expected to
            // be Comercial del Sur, the company checked in the backend below.
            Do($"pick {Number("Taldaren |")} 2");
            Tap("Siguiente");
            Type("Escribe aquí tu cargo", "Gerente");
            Tap("Finalizar");

            Assert.IsType<HomeView>(Phone.App.MainPage);
            Assert.Equal("1", Session.GetFromSession("logged"));
            // A login by email alone must find the customer registered by onboarding, whose id
            // must match the one stored in the session.
            var customer = await new CustomerService().Login(new User { Email = "mario@cliente.example" });
            Assert.Equal("Comercial del Sur", customer.NameCompany);
            Assert.Equal("Gerente", customer.UserCharge);
            Assert.Equal(customer.Id, StoredUser.Id);
        }

        [Fact]
        public void KnownCustomerSkipsOnboarding()
        {
            Start();
            // The supplier's email is already known, so sign-in goes straight to home and stores
            // the supplier's id s1 and type.
            Tap("Log in con Facebook", "Carlos Mendoza", Supplier);

            Assert.IsType<HomeView>(Phone.App.MainPage);
            Assert.Equal(UserType.Supplier, StoredUser.UserType);
            Assert.Equal("s1", StoredUser.Id);
        }

        [Fact]
        public void HomeMenuShowsTheUserAndItsEntries()
        {
            // No UserType is set on this user; the menu must still show its name, email and
            // entries.
            SignedIn(Session, new User("w2", "Luis Paredes", "Paredes", "", "luis.paredes@taldaren.example"));
            Start();
            Do("menu");

            Assert.Contains("Luis Paredes", Screen);
            Assert.Contains("luis.paredes@taldaren.example", Screen);
            Assert.Contains("Soporte", Screen);
            Assert.Contains("Mi Perfil", Screen);

            // Item 1 of the menu list opens the profile and item 0 the tickets list; the menu is
            // opened again before the second choice.
            Do($"item {Number("Lista")} 1");
            Do("menu");
            Do($"item {Number("Lista")} 0");
            Assert.Contains("== TicketsView", Screen);
        }

        [Fact]
        public void ProfileShowsTheStoredUser()
        {
            SignedIn(Session, new User("w2", "Luis Paredes", "Paredes", "", "luis.paredes@taldaren.example") { UserCharge = "Jefe de proyectos" });
            Start();
            Do("menu");
            Do($"item {Number("Lista")} 1");

            Assert.Contains("== ProfileView", Screen);
            Assert.Contains("Correo: luis.paredes@taldaren.example", Screen);
            Assert.Contains("Cargo: Jefe de proyectos", Screen);
        }

        [Fact]
        public void SignOutClearsTheSessionAndShowsLogin()
        {
            Start();
            Tap("Log in con Facebook", "Rosa Díaz", Supplier);
            Do("menu");
            Tap("CERRAR SESSIÓN");

            Assert.IsType<LoginView>(Phone.App.MainPage);
            Assert.Equal("0", Session.GetFromSession("logged"));
            Assert.Equal("0", Session.GetFromSession("isOption"));
            Assert.Equal("", Session.GetFromSession(Constants.UserKey));
            // Signing out of a Facebook session must make the phone log the Facebook sign-out.
            Assert.Contains("Facebook: sesión cerrada", Said());

            Tap("Log in con Office 365", Staff);
            Do("menu");
            Tap("CERRAR SESSIÓN");
            Assert.IsType<LoginView>(Phone.App.MainPage);
            // After an Office sign-in, signing out must not log a Facebook sign-out.
            Assert.DoesNotContain("Facebook: sesión cerrada", Said());
        }
    }
}
