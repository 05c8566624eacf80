using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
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
    /// The rules the jobs rest on: the new ticket's checks and attachments, the services' failed
    /// queries, the tab icon of a state and StateLabel.
    /// </summary>
    public class RuleTests : PhoneTest
    {
        [Fact]
        public void NewTicketNamesWhatIsMissingAndPlaceholdersChooseNothing()
        {
            // Each tap of Enviar is expected to name only the first missing field, so the fields
            // are filled in the order the checks run: product, ticket type, title, detail.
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
            // The title is filled and the detail is typed as empty text, so only the detail check
            // may fail.
            Type("Agregar detalle", "");
            Tap("Enviar");
            Assert.Contains("Ingrese detalle", Said());

            // Index 0 of each picker is its placeholder and must count as no choice: resetting the
            // type brings back the type alert, and resetting the product as well brings back the
            // product alert.
            Do($"pick {Number("Seleccione Tipo de Ticket")} 0");
            Tap("Enviar");
            Assert.Contains("Selecciona tipo de ticket", Said());
            Do($"pick {Number("Seleccione Producto")} 0");
            Tap("Enviar");
            Assert.Contains("Selecciona producto", Said());
        }

        [Fact]
        public async Task AFileNameWithoutADotHasNoExtension()
        {
            // The name has no dot, so the stored attachment must keep the whole name and get an
            // empty extension.
            var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "LEEME");
            File.WriteAllText(file, "sin extensión");
            SignedIn(Session, new User("cu21", "Rosa Díaz", "", "", "cu21@cliente.example") { UserType = UserType.Customer });
            Start();
            Tap("iconAdd");
            // The two queued answers reply to the add button's dialogs in order: first the source
            // option, then the path of the file.
            Tap("Button: Agregar", "Elegir archivo", file);
            Do($"pick {Number("Seleccione Producto")} 1");
            Do($"pick {Number("Seleccione Tipo de Ticket")} 1");
            Type("Agregar tema", "Leeme 21");
            Type("Agregar detalle", "Archivo sin extensión");
            Tap("Enviar");

            // Single holds because no other test uses customer cu21.
            var ticket = (await new TicketService().GetAllById("cu21", UserType.Customer)).Single();
            Assert.Equal("LEEME", ticket.Files.Single().Name);
            Assert.Equal("", ticket.Files.Single().Extension);
        }

        [Fact]
        public async Task AFailedQueryLeavesNoParametersForTheNextRequest()
        {
            // A listener on port 0 gets a free loopback port and is stopped at once, so
            // HttpListener can take that port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/api/";
            free.Stop();
            var queries = new List<string>();
            var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            // Answers every request with status 500 and records its query string, until the
            // listener is stopped in finally.
            _ = Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    var context = await server.GetContextAsync();
                    queries.Add(context.Request.Url.Query);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            });
            // Other tests in the collection reach the backend through API_URL, so the old value is
            // restored in finally.
            string backend = Environment.GetEnvironmentVariable("API_URL");
            Environment.SetEnvironmentVariable("API_URL", url);
            try
            {
                var tickets = new TicketService();
                var users = new UserService();
                // Each call with parameters is followed by one without; the expected empty query
                // strings show that a failed call leaves nothing behind for the next request, and
                // the empty lists show that a failed query yields no items.
                Assert.Empty(await tickets.GetAllById("cu22", UserType.Customer));
                await tickets.GetById("t22");
                Assert.Empty(await users.GetAllByUserType(UserType.User));
                await users.Add(new User());
                Assert.Equal(new[] { "?id=cu22&userType=Customer", "", "?userType=User", "" }, queries);
            }
            finally
            {
                Environment.SetEnvironmentVariable("API_URL", backend);
                server.Stop();
            }
        }

        [Fact]
        public void StateConverterNamesTheTabIcon()
        {
            // Enum values come in ascending order, and the seven of them map to three icons: two
            // to iconRegister, two to iconProcess, three to iconDone.
            var icon = new TicketStateToImageConverter();
            Assert.Equal(new[] { "iconRegister", "iconRegister", "iconProcess", "iconProcess", "iconDone", "iconDone", "iconDone" },
                Enum.GetValues(typeof(Enumeration.StateTicket)).Cast<object>().Select(s => icon.Convert(s, typeof(ImageSource), null, null)));
        }

        [Fact]
        public void StateLabelTakesTheColorOfItsState()
        {
            PhonePlatform.Init();
            // A new label is inactive, so TextColor starts as InactiveColor; setting IsActive must
            // switch it to ActiveColor.
            var label = new StateLabel { ActiveColor = Color.Gold, InactiveColor = Color.Black };
            Assert.Equal(Color.Black, label.TextColor);
            label.IsActive = true;
            Assert.Equal(Color.Gold, label.TextColor);
        }
    }
}
