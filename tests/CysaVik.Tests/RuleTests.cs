using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CysaVik.Controls;
using CysaVik.Converters;
using CysaVik.Models;
using CysaVik.Services.Implementation;
using PhoneStandIn;
using Xamarin.Forms;
using Xunit;
using static CysaVik.Models.Enumeration;

namespace CysaVik.Tests
{
    /// <summary>
    /// The rules the jobs rest on: the new ticket's checks and attachments, the services' failure
    /// values, the state converters and StateLabel.
    /// </summary>
    public class RuleTests : PhoneTest
    {
        private string Said()
        {
            var said = Log.ToString();
            Log.Clear();
            return said;
        }

        [Fact]
        public void NewTicketNamesWhatIsMissingAndPlaceholdersChooseNothing()
        {
            SignedIn(Session, new User("cu20", "Rosa Díaz", "", "", "cu20@cliente.example") { UserType = UserType.Customer });
            Start();
            Tap("iconAdd");
            Tap("Enviar");
            Assert.Contains("Selecciona producto", Said());
            Do($"pick {Number("Seleccione Producto")} 1");
            Tap("Enviar");
            Assert.Contains("Selecciona tipo de ticket", Said());
            Do($"pick {Number("Seleccione Tipo de Ticket")} 1");
            Tap("Enviar");
            Assert.Contains("Ingrese título", Said());
            Type("Agregar tema", "Sin detalle");
            Tap("Enviar");
            Assert.Contains("Ingrese detalle", Said());

            Do($"pick {Number("Seleccione Tipo de Ticket")} 0");
            Tap("Enviar");
            Assert.Contains("Selecciona tipo de ticket", Said());
            Do($"pick {Number("Seleccione Producto")} 0");
            Tap("Enviar");
            Assert.Contains("Selecciona producto", Said());
        }

        [Fact]
        public async Task AttachmentsTakeTheTextAfterTheLastDotAsExtension()
        {
            var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "LEEME");
            File.WriteAllText(file, "sin extensión");
            SignedIn(Session, new User("cu21", "Rosa Díaz", "", "", "cu21@cliente.example") { UserType = UserType.Customer });
            Start();
            Tap("iconAdd");
            Tap("Button: Agregar", "Tomar foto");
            Assert.Contains("La cámara no está disponible.", Said());
            Tap("Button: Agregar", "Elegir archivo", file);
            Do($"pick {Number("Seleccione Producto")} 1");
            Do($"pick {Number("Seleccione Tipo de Ticket")} 1");
            Type("Agregar tema", "Leeme 21");
            Type("Agregar detalle", "Archivo sin extensión");
            Tap("Enviar");

            var ticket = (await new TicketService().GetAllById("cu21", UserType.Customer)).Single();
            Assert.Equal("LEEME", ticket.Files.Single().Name);
            Assert.Equal("", ticket.Files.Single().Extension);
        }

        [Fact]
        public async Task ServicesAnswerTheirFailureValues()
        {
            var tickets = new TicketService();
            var missing = new Ticket { Id = "no-existe", State = new Models.StateTicket { IdTicket = "no-existe" } };
            Assert.Null((await tickets.GetById("no-existe")).Id);
            Assert.False(await tickets.Update(missing));
            Assert.False(await tickets.Approve(missing));
            Assert.False(await tickets.Delete(missing));
            Assert.Null(await new CustomerService().Login(new User { Email = "nadie@cliente.example" }));

            var api = Environment.GetEnvironmentVariable("API_URL");
            Environment.SetEnvironmentVariable("API_URL", api + "/no-existe");
            try
            {
                Assert.Empty(await new CompanyService().GetAll());
                Assert.Empty(await new ProductService().GetAll());
                Assert.Empty(await new TicketTypeService().GetAll());
                Assert.Null(await new TicketTypeService().Add(new TicketType()));
                Assert.Null(await new UserService().Add(new User()));
                Assert.Empty(await new UserService().GetAllByUserType(UserType.User));
                Assert.Null(await new CustomerService().Add(new User()));
                Assert.False(await new TicketService().Add(new Ticket()));
                Assert.Empty(await new TicketService().GetAllById("cu8", UserType.Customer));
            }
            finally
            {
                Environment.SetEnvironmentVariable("API_URL", api);
            }
        }

        [Fact]
        public void StateConvertersNameTheStageAndTheTab()
        {
            var name = new TicketStateToNameConverter();
            var icon = new TicketStateToImageConverter();
            Assert.Equal(new[] { "Registrado", "Evaluado", "Asignado", "En desarrollo", "Solucionado", "Documentado", "Terminado" },
                Enum.GetValues(typeof(Enumeration.StateTicket)).Cast<object>().Select(s => name.Convert(s, typeof(string), null, null)));
            Assert.Equal(new[] { "iconRegister", "iconRegister", "iconProcess", "iconProcess", "iconDone", "iconDone", "iconDone" },
                Enum.GetValues(typeof(Enumeration.StateTicket)).Cast<object>().Select(s => icon.Convert(s, typeof(ImageSource), null, null)));
        }

        [Fact]
        public void StateLabelTakesTheColorOfItsState()
        {
            PhonePlatform.Init();
            var label = new StateLabel { ActiveColor = Color.Gold, InactiveColor = Color.Black };
            Assert.Equal(Color.Black, label.TextColor);
            label.IsActive = true;
            Assert.Equal(Color.Gold, label.TextColor);
            label.IsActive = false;
            Assert.Equal(Color.Black, label.TextColor);
        }
    }
}
