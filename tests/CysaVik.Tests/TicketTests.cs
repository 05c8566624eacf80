using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CysaVik.Models;
using CysaVik.Services.Implementation;
using CysaVik.Views;
using Xunit;
using static CysaVik.Models.Enumeration;

namespace CysaVik.Tests
{
    /// <summary>
    /// Jobs 8 to 16: the ticket list, a new ticket and ticket type, the detail and what each kind
    /// of user does there, and the attachments' view.
    /// </summary>
    public class TicketTests : PhoneTest
    {
        private static readonly User SupplierUser = new User("s1", "Carlos Mendoza", "Mendoza", "", Supplier) { UserType = UserType.Supplier };
        /// <summary>
        /// The id w1 is the assignee checked in StaffAssignsATicketToAUser.
        /// </summary>
        private static readonly User StaffUser = new User("w1", "Ana Torres", "Torres", "", Staff) { UserType = UserType.User };
        private readonly TicketService _tickets = new TicketService();

        private static User Customer(string id)
        {
            // The email is built from the id, so each test's customer is distinct from every other
            // test's.
            return new User(id, "Rosa Díaz", "Díaz", "", id + "@cliente.example") { UserType = UserType.Customer };
        }

        /// <summary>
        /// A ticket sent through the app's own service, moved on by staff records of no state.
        /// </summary>
        private async Task<Ticket> NewTicket(string idCustomer, string title, int steps = 0, params string[] files)
        {
            // Product p1 and type t1 are fixed; each file gets the text after its last dot as
            // extension (informe.v2.pdf gives pdf, plano.PNG gives PNG) and three placeholder
            // bytes as content.
            var ticket = new Ticket
            {
                IdCustomer = idCustomer,
                Title = title,
                Description = "Detalle de " + title,
                Product = new Product { Id = "p1" },
                Type = new TicketType { Id = "t1" },
                State = new Models.StateTicket(),
                Files = new ObservableCollection<Attachment>(files.Select(f => new Attachment { Name = f, Extension = f.Split('.').Last(), File = new byte[] { 1, 2, 3 } }))
            };
            Assert.True(await _tickets.Add(ticket));
            // Add returns only success, so the new ticket is found again by title; Single fails if
            // a title is reused for the same customer.
            ticket = (await _tickets.GetAllById(idCustomer, UserType.Customer)).Single(t => t.Title == title);
            // Each update carries only the ticket id inside an empty state. In
            // ListShowsTheUsersTicketsByTab one or two steps put a ticket under En proceso and
            // three under Solucionado, and StaffFinishesADocumentedTicket expects four steps to
            // reach Documented.
            for (int i = 0; i < steps; i++)
                Assert.True(await _tickets.Update(new Ticket { State = new Models.StateTicket { IdTicket = ticket.Id } }));
            // Read again so the returned ticket carries the state reached after the steps.
            return await _tickets.GetById(ticket.Id);
        }

        private void Open(User user, string title)
        {
            SignedIn(Session, user);
            Start();
            Do($"item {Number("Lista")} {Row(title)}");
        }

        private int Row(string title)
        {
            // Rows are shown as "fila N: ..."; N of the first row whose line contains the title is
            // the index to tap, so "fila 2: ... Factura 9" gives 2.
            var match = Regex.Match(Screen, @"fila (\d+): [^\n]*" + Regex.Escape(title));
            Assert.True(match.Success, $"'{title}' no está en la lista:\n{Screen}");
            return int.Parse(match.Groups[1].Value);
        }

        [Fact]
        public async Task ListShowsTheUsersTicketsByTab()
        {
            // Tickets at steps 0, 1, 2 and 3 spread over the three tabs: step 0 on the first tab,
            // steps 1 and 2 under En proceso, step 3 under Solucionado.
            await NewTicket("cu8", "Nuevo 8");
            await NewTicket("cu8", "Proceso 8", 1);
            await NewTicket("cu8", "Desarrollo 8", 2);
            await NewTicket("cu8", "Hecho 8", 3);
            SignedIn(Session, Customer("cu8"));
            Start();
            Assert.Contains("Nuevo 8", Screen);
            Assert.DoesNotContain("Proceso 8", Screen);

            Tap("En proceso");
            Assert.Contains("Proceso 8", Screen);
            Assert.Contains("Desarrollo 8", Screen);
            Assert.DoesNotContain("Nuevo 8", Screen);

            Tap("Solucionado");
            Assert.Contains("Hecho 8", Screen);
            Assert.DoesNotContain("Proceso 8", Screen);

            // A second start as another user needs a fresh phone; staff must get one list holding
            // tickets of every state, with no Registrado tab to tap.
            SignedIn(Session, StaffUser);
            NewPhone();
            Start();
            Assert.DoesNotContain("(tap) Registrado", Screen);
            Assert.Contains("Nuevo 8", Screen);
            Assert.Contains("Hecho 8", Screen);
        }

        [Fact]
        public async Task NewTicketIsSentWithItsAttachments()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            // The contents of the files are not checked; only names and extensions are.
            File.WriteAllBytes(Path.Combine(folder, "captura.png"), new byte[] { 137, 80, 78, 71 });
            File.WriteAllText(Path.Combine(folder, "informe.v2.pdf"), "pdf");
            File.WriteAllBytes(Path.Combine(folder, "camara.jpg"), new byte[] { 255, 216, 255 });
            SignedIn(Session, Customer("cu9"));
            Start();
            Tap("iconAdd");
            // Each Agregar tap queues the source option and then the path, covering all three
            // options: Elegir foto, Elegir archivo and Tomar foto.
            Tap("Button: Agregar", "Elegir foto", Path.Combine(folder, "captura.png"));
            Tap("Button: Agregar", "Elegir archivo", Path.Combine(folder, "informe.v2.pdf"));
            Tap("Button: Agregar", "Tomar foto", Path.Combine(folder, "camara.jpg"));
            // Product index 2 and type index 1 are expected to be Gestor de clientes and
            // Incidencia, as asserted below.
            Do($"pick {Number("Seleccione Producto")} 2");
            Do($"pick {Number("Seleccione Tipo de Ticket")} 1");
            Type("Agregar tema", "Factura 9");
            Type("Agregar detalle", "No se emite");
            Tap("Enviar");

            Assert.Contains(Constants.Message.TicketOK, Said());
            Assert.Contains("Factura 9", Screen);
            var ticket = (await _tickets.GetAllById("cu9", UserType.Customer)).Single();
            Assert.Equal("Gestor de clientes", ticket.Product.Name);
            Assert.Equal("Incidencia", ticket.Type.Name);
            // Picked files keep their names, with the extension taken after the last dot; the
            // camera file gets a new 36-character name of hex digits and dashes, ending in .jpg.
            Assert.Equal(new[] { "captura.png:png", "informe.v2.pdf:pdf" }, ticket.Files.Take(2).Select(f => f.Name + ":" + f.Extension));
            Assert.Matches(@"^[0-9a-f-]{36}\.jpg:jpg$", ticket.Files[2].Name + ":" + ticket.Files[2].Extension);
        }

        [Fact]
        public async Task NewTicketTypeIsSavedFromThePopup()
        {
            SignedIn(Session, Customer("cu10"));
            Start();
            Tap("iconAdd");
            // On the new-ticket form, iconOK opens the popup for a new ticket type; both Guardar
            // and Cerrar must lead back to the form.
            Tap("iconOK");
            Assert.Contains("Nuevo tipo de ticket", Screen);
            Type("Agregar nombre", "Garantía");
            Type("Agregar descripción", "Reclamo de garantía");
            Tap("Guardar");
            Assert.Contains("== TicketNewView", Screen);
            Assert.Contains(await new TicketTypeService().GetAll(), t => t.Name == "Garantía" && t.Description == "Reclamo de garantía");

            Tap("iconOK");
            Tap("Cerrar");
            Assert.Contains("== TicketNewView", Screen);
        }

        [Fact]
        public async Task DetailShowsTheTicketAndItsHistory()
        {
            // One step moves the ticket to its second state, so the timeline shows two filled dots
            // out of six and the history has two rows, Registrado then Asignado; staff may assign
            // but not delete.
            var ticket = await NewTicket("cu11", "Detalle 11", 1);
            Open(StaffUser, "Detalle 11");

            Assert.Contains(ticket.Number, Screen);
            Assert.Contains("Sistema ERP", Screen);
            Assert.Contains("●━●━●━○━○━○", Screen);
            Assert.Matches(@"fila 0: [^\n]*Registrado", Screen);
            Assert.Matches(@"fila 1: [^\n]*Asignado", Screen);
            Assert.Contains("(tap) Asignar", Screen);
            Assert.DoesNotContain("Eliminar", Screen);
        }

        [Fact]
        public async Task CustomerDeletesATicketAfterSayingYes()
        {
            var ticket = await NewTicket("cu12", "Borrar 12");
            Open(Customer("cu12"), "Borrar 12");

            // The answer "No" must keep the ticket, and "1" confirms the deletion; a deleted
            // ticket is read back from GetById with a null Id rather than as an error.
            Tap("Eliminar", "No");
            Assert.Contains(Constants.Message.TicketDeleteQuestion, Said());
            Assert.NotNull((await _tickets.GetById(ticket.Id)).Id);

            Tap("Eliminar", "1");
            Assert.Contains(Constants.Message.TicketDelete, Said());
            Assert.Contains("== TicketsView", Screen);
            Assert.Null((await _tickets.GetById(ticket.Id)).Id);
        }

        [Fact]
        public async Task SupplierApprovesOrRejectsATicket()
        {
            var approved = await NewTicket("cu13", "Aprobar 13");
            var rejected = await NewTicket("cu13", "Rechazar 13");
            Open(SupplierUser, "Aprobar 13");
            Tap("(tap) Aprobar");
            Assert.Contains(Constants.Message.TicketApproved, Said());
            // Only the text above "Estado del ticket" is checked, so it is the state shown at the
            // top, not a history row, that must read Evaluado.
            Assert.Contains("Evaluado", Screen.Split("Estado del ticket")[0]);
            approved = await _tickets.GetById(approved.Id);
            Assert.True(approved.Approved && approved.CheckApproved);

            Do("back");
            Do($"item {Number("Lista")} {Row("Rechazar 13")}");
            Tap("(tap) Rechazar");
            Assert.Contains(Constants.Message.TicketDisapproved, Said());
            rejected = await _tickets.GetById(rejected.Id);
            // Rejecting must set CheckApproved while leaving Approved false, and the state at the
            // top stays Registrado.
            Assert.True(!rejected.Approved && rejected.CheckApproved);
            Assert.Contains("Registrado", Screen.Split("Estado del ticket")[0]);
        }

        [Fact]
        public async Task ActionsOnAMissingTicketShowTheError()
        {
            var approved = await NewTicket("cu17", "Borrado 17");
            Open(SupplierUser, "Borrado 17");
            // The ticket is deleted while its page is open, so approving it must fail with the
            // general error message.
            Assert.True(await _tickets.Delete(approved));
            Tap("(tap) Aprobar");
            Assert.Contains(Constants.MessageError, Said());

            var assigned = await NewTicket("cu17", "Borrado 17b");
            SignedIn(Session, StaffUser);
            NewPhone();
            Start();
            // Deleted after the list was loaded, so its row is still there to open.
            Assert.True(await _tickets.Delete(assigned));
            Do($"item {Number("Lista")} {Row("Borrado 17b")}");
            // Clears the log, so only what the assign tap says is checked below; it must hold the
            // error and no "!!".
            Said();
            Tap("(tap) Asignar");
            var said = Said();
            Assert.Contains(Constants.MessageError, said);
            Assert.DoesNotContain("!!", said);
        }

        [Fact]
        public async Task StaffAssignsATicketToAUser()
        {
            // Adds the staff user so that the assign picker lists Ana Torres.
            await new UserService().Add(StaffUser);
            var ticket = await NewTicket("cu14", "Asignar 14");
            Open(StaffUser, "Asignar 14");
            Tap("(tap) Asignar");
            Assert.Contains("Seleccione Usuario", Screen);

            // Pressing OK with no user chosen must show the error and keep the popup open for the
            // steps below.
            Tap("(tap) OK");
            Assert.Contains(Constants.MessageError, Said());

            // The picker's options are read from its screen line "Picker: a | b | ... — ", so the
            // index of Ana Torres does not rest on the backend's order of users.
            var users = Regex.Match(Screen, @"Picker: ([^\n]*) — ").Groups[1].Value.Split(" | ").ToList();
            Do($"pick {Number("Seleccione Usuario")} {users.IndexOf("Ana Torres")}");
            Do($"type {Number("Editor")} Revisar el servidor");
            Tap("(tap) OK");

            Assert.Contains("El ticket fue asignado correctamente.", Said());
            Assert.IsType<HomeView>(Phone.App.MainPage);
            // After assigning, the app must be back on HomeView, with the ticket's row showing the
            // in-process icon.
            Assert.Matches(@"fila \d+: Imagen: iconProcess · Asignar 14", Screen);
            ticket = await _tickets.GetById(ticket.Id);
            Assert.Equal("w1", ticket.State.IdUser);
            Assert.Equal("Revisar el servidor", ticket.State.Observation);
        }

        [Fact]
        public async Task StaffFinishesADocumentedTicket()
        {
            // Four steps reach Documented, the state from which Terminar must move the ticket to
            // Finish.
            var ticket = await NewTicket("cu15", "Terminar 15", 4);
            Assert.Equal(Enumeration.StateTicket.Documented, ticket.State.State);
            Open(StaffUser, "Terminar 15");
            Tap("(tap) Terminar");

            Assert.Contains(Constants.Message.TicketFinish, Said());
            Assert.Contains("Terminado", Screen);
            Assert.Equal(Enumeration.StateTicket.Finish, (await _tickets.GetById(ticket.Id)).State.State);
        }

        [Fact]
        public async Task TicketViewSplitsImagesFromFiles()
        {
            // Of the four files, manual.pdf and raro.jpg2 must appear under Archivos and foto.jpg
            // must not; the screen must show three tappable http links, and the first one opens
            // the full-screen image page.
            await NewTicket("cu16", "Adjuntos 16", 0, "foto.jpg", "plano.PNG", "manual.pdf", "raro.jpg2");
            Open(StaffUser, "Adjuntos 16");
            Tap("Detalle de Adjuntos 16");
            Assert.Contains("== TicketView", Screen);
            var images = Regex.Matches(Screen, @"\(tap\) (http\S+)").Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(3, images.Count);

            Tap(images[0]);
            Assert.Contains("== ImageFullscreenPage", Screen);
            Assert.Contains(images[0], Screen);

            Do("back");
            Tap("Archivos");
            Assert.Contains("manual.pdf", Screen);
            Assert.Contains("raro.jpg2", Screen);
            Assert.DoesNotContain("foto.jpg", Screen);
            Do($"item {Number("Lista")} {Row("manual.pdf")}");
            // Tapping a file row makes the phone log the link it opens, which must point at the
            // backend's /api/file/ route.
            Assert.Matches(@"Abriendo: http\S+/api/file/", Said());
        }
    }
}
