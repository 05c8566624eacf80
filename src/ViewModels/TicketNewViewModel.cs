/*
 * Backs the new-ticket form: OnLoad fills the product and ticket-type pickers, each led by a
 * placeholder at index 0, and the SelectedIndex setters turn picker positions into the chosen
 * Product and Type. Attachments come from the camera, the gallery or a file picker; each adds a
 * display name to Files and an Attachment with its bytes to Ticket.Files, and tapping one removes
 * both. OkTicketCommand runs Validation, then Insert completes the ticket from the selections and
 * Constants.User and sends it to the ticket service, going back a page on success. OnLoad must run
 * before a picker is used, since the setters index into Products and Types.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using CysaVik.Models;
using static CysaVik.Models.Enumeration;
using CysaVik.Services.Interfaces;
using CommonServiceLocator;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace CysaVik.ViewModels
{
    public class TicketNewViewModel : VMBase
    {
        /// <summary>
        /// Services come from the global service locator, so they must be registered before this
        /// view model is built.
        /// </summary>
        public TicketNewViewModel(Xamarin.Forms.Page page) : base(page)
        {
            _ticketService = ServiceLocator.Current.GetInstance<ITicketService>();
            _ticketTypeService = ServiceLocator.Current.GetInstance<ITicketTypeService>();
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
            _identityService = ServiceLocator.Current.GetInstance<IIdentityService>();

            OkTicketCommand = new Command(async () => await OnOKTicket());
            NewTypeCommand = new Command(OnNewType);
            ImageCommand = new Command(OnImage);
        }

        /// <summary>
        /// File names of the attachments; each entry is added and removed alongside an Attachment
        /// in Ticket.Files.
        /// </summary>
        ObservableCollection<string> files = new ObservableCollection<string>();
        /// <summary>
        /// Validation reads Title and Description from this instance, and Insert adds product,
        /// type, customer, creator and state to this same object before sending it.
        /// </summary>
        Ticket ticket = new Ticket();

        private ObservableCollection<Product> products;
        public ObservableCollection<Product> Products
        {
            get
            {
                return products;
            }
            set
            {
                products = value;
                OnPropertyChanged("Products");
            }
        }

        /// <summary>
        /// A public field, not a property, so setting it raises no change notification; in this
        /// class only SelectedIndex assigns it.
        /// </summary>
        public Product Product;
        private int selectedIndex;

        private ObservableCollection<TicketType> types;
        public ObservableCollection<TicketType> Types
        {
            get
            {
                return types;
            }
            set
            {
                types = value;
                OnPropertyChanged("Types");
            }
        }

        public ObservableCollection<string> Files
        {
            get
            {
                return files;
            }
            set
            {
                files = value;
                OnPropertyChanged("Files");
            }
        }

        private Attachment selectedItem;
        /// <summary>
        /// Tapping an attachment removes it from Files and Ticket.Files, then the selection is reset to null
        /// so the same item can be tapped again; the null check stops the reset from recursing.
        /// </summary>
        public Attachment SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                OnPropertyChanged("SelectedItem");
                if (SelectedItem == null)
                    return;

                Files.Remove(SelectedItem.Name);
                Ticket.Files.Remove(SelectedItem);
                SelectedItem = null;
            }
        }

        /// <summary>
        /// Index 0 is the placeholder OnLoad inserts, so 0 or a negative index clears Product; for
        /// example 2 picks Products[2]. A positive index reads Products directly, so the list must
        /// already be loaded.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                selectedIndex = value;
                OnPropertyChanged("SelectedIndex");

                if (SelectedIndex > 0)
                {
                    Product = Products[SelectedIndex];
                }
                else
                {
                    Product = null;
                }
            }
        }

        public TicketType Type;
        private int selectedIndexType;
        /// <summary>
        /// Same mapping as SelectedIndex, applied to Types: 0 or below clears Type, and a positive
        /// index picks Types[index].
        /// </summary>
        public int SelectedIndexType
        {
            get
            {
                return selectedIndexType;
            }
            set
            {
                selectedIndexType = value;
                OnPropertyChanged("SelectedIndexType");

                if (SelectedIndexType > 0)
                {
                    Type = Types[SelectedIndexType];
                }
                else
                {
                    Type = null;
                }
            }
        }

        public Ticket Ticket
        {
            get
            {
                return ticket;
            }
            set
            {
                ticket = value;
                OnPropertyChanged("Ticket");
            }
        }

        private readonly ITicketService _ticketService;
        private readonly ITicketTypeService _ticketTypeService;
        private readonly IProductService _productService;
        private readonly IIdentityService _identityService;

        public ICommand OkTicketCommand { get; set; }
        public ICommand ImageCommand { get; set; }
        public ICommand NewTypeCommand { get; set; }

        /// <summary>
        /// Opens the ticket-type popup, animated, over this page.
        /// </summary>
        private async void OnNewType()
        {
            await page.Navigation.PushPopupAsync(new Views.Popups.TicketTypeNewPopup(), true);
        }

        /// <summary>
        /// Shows the attachment action sheet; iOS offers only camera and gallery, other platforms
        /// also offer the file picker. Any exception shows the generic error.
        /// </summary>
        private async void OnImage()
        {
            try
            {
                string action = "";
                if (Device.RuntimePlatform == Device.iOS)
                {
                    action = await page.DisplayActionSheet("", "Cancel", null, "Tomar foto", "Elegir foto");
                }
                else
                {
                    action = await page.DisplayActionSheet("", "Cancel", null, "Tomar foto", "Elegir foto", "Elegir archivo");
                }

                // The switch compares against the button captions, so these strings must match the
                // DisplayActionSheet arguments exactly. Dismissing the sheet without "Cancel"
                // returns as "Cancel" does.
                switch (action)
                {
                    case "Tomar foto":
                        SelectPhoto = SelectAttachment.TakePhoto;
                        break;
                    case "Elegir foto":
                        SelectPhoto = SelectAttachment.PickPhoto;
                        break;
                    case "Elegir archivo":
                        SelectPhoto = SelectAttachment.PickFile;
                        break;
                    case "Cancel":
                    default:
                        return;
                }

                // Acts on the mode just stored in SelectPhoto; camera and gallery need CrossMedia
                // initialised first, and the file picker does not.
                switch (SelectPhoto)
                {
                    case SelectAttachment.TakePhoto:
                        await CrossMedia.Current.Initialize();
                        // Returns false when the user backs out of the camera.
                        if (await ManageTakePhoto())
                            AttachIfImageFileExists();
                        break;

                    case SelectAttachment.PickPhoto:
                        await CrossMedia.Current.Initialize();
                        if (await ManagePickPhoto())
                            AttachIfImageFileExists();
                        break;

                    case SelectAttachment.PickFile:
                        await ManagePickFile();
                        break;
                }
            }
            catch (Exception)
            {
                OnMessageError();
            }
        }

        /// <summary>
        /// Stores the capture in imageFile and returns whether one was taken; a missing or
        /// unsupported camera shows a message and returns false without touching imageFile.
        /// </summary>
        private async Task<bool> ManageTakePhoto()
        {
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                OnMessage("La cámara no está disponible.");
                return false;
            }

            // A fresh GUID as the photo name gives each capture a distinct file name, which
            // GetFileName later turns into the attachment name.
            string name = Guid.NewGuid().ToString();

            imageFile = await CrossMedia.Current.TakePhotoAsync(
                new StoreCameraMediaOptions
                {
                    PhotoSize = PhotoSize.Medium,
                    Name = name
                });

            return imageFile != null;
        }

        /// <summary>
        /// Same contract as ManageTakePhoto for the gallery: imageFile holds the pick, and false
        /// means unsupported or nothing chosen.
        /// </summary>
        private async Task<bool> ManagePickPhoto()
        {
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                OnMessage("No se puede acceder a la galería.");
                return false;
            }

            imageFile = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Medium
            });

            return imageFile != null;
        }

        /// <summary>
        /// Goes on only once storage permission is granted; picker or read failures show the
        /// generic error here and do not reach OnImage's handler.
        /// </summary>
        private async Task ManagePickFile()
        {
            if (!await RequestPermission(Permission.Storage, "Debes garantizar el permiso para acceder a tus archivos."))
                return;

            try
            {
                var fileData = await CrossFilePicker.Current.PickFile();

                if (fileData != null)
                {
                    using (var stream = fileData.GetStream())
                    {
                        // The stream is read only to reject empty files; the bytes attached come
                        // from DataArray, not from this read. The picker's FileName goes to Files
                        // and, through AttachFile, to Attachment.Name.
                        if (ReadStream(stream).Length != 0)
                        {
                            // manejar el archivo
                            Files.Add(fileData.FileName);
                            AttachFile(fileData.FileName, fileData.DataArray);
                        }
                    }
                }
            }
            catch (Exception)
            {
                OnMessageError();
            }
        }

        /// <summary>
        /// Returns true when the permission is already granted or granted at the prompt. Otherwise
        /// the message shows only when the platform reports a rationale is due, and the request is
        /// made either way; a result without the permission's key keeps the earlier status, so
        /// false is returned. Exceptions show the generic error and return false.
        /// </summary>
        private async Task<bool> RequestPermission(Permission permission, string message)
        {
            try
            {
                PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);

                if (status != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permission))
                    {
                        OnMessage(message);
                    }

                    var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
                    if (results.ContainsKey(permission))
                        status = results[permission];
                }
                return status == PermissionStatus.Granted;
            }
            catch (Exception)
            {
                OnMessageError();
                return false;
            }
        }

        /// <summary>
        /// A null imageFile shows an error instead of attaching.
        /// </summary>
        private void AttachIfImageFileExists()
        {
            if (imageFile == null)
            {
                OnMessage("Ocurrió un error.");
                return;
            }

            string fileName = GetFileName(imageFile.Path);
            Files.Add(fileName);
            using (var stream = imageFile.GetStream())
                AttachFile(fileName, ReadStream(stream));
        }

        /// <summary>
        /// Creates Ticket.Files on first use, then appends an Attachment with the bytes, name and
        /// extension. The name is the full file name, extension included, so it equals the entry
        /// added to Files, which is what lets SelectedItem remove both by name.
        /// </summary>
        private void AttachFile(string fileName, byte[] fileContent)
        {
            if (Ticket.Files == null)
                Ticket.Files = new ObservableCollection<Attachment>();

            string name = "";
            string extension = "";
            GetNameAndExtension(fileName, out name, out extension);

            Ticket.Files.Add(new Attachment()
            {
                File = fileContent,
                Name = name,
                Extension = extension
            });
            OnPropertyChanged("Ticket");
            OnPropertyChanged("Ticket.Files");
        }

        /// <summary>
        /// Name is the input unchanged; extension is the text after the last dot, or empty with no
        /// dot. For example "scan.v2.pdf" gives name "scan.v2.pdf" and extension "pdf", and
        /// "notes." gives extension "" because the last split part is empty.
        /// </summary>
        private static void GetNameAndExtension(string nameFile, out string name, out string extension)
        {
            extension = "";

            if (nameFile.Contains("."))
            {
                name = nameFile;
                var parts = nameFile.Split('.').ToList();
                extension = parts[parts.Count - 1];
            }
            else
                name = nameFile;
        }

        /// <summary>
        /// Stops at the first failed check; otherwise sets IsBusy, runs Insert on a worker thread
        /// and, on true, shows the success message and navigates back. A false result or an
        /// exception shows the generic error, and finally clears IsBusy in every case.
        /// </summary>
        private async Task OnOKTicket()
        {
            if (Validation())
                return;

            try
            {
                IsBusy = true;

                if (await Task.Run(async () => await Insert()))
                {
                    OnMessage(Constants.Message.TicketOK);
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

        /// <summary>
        /// Depends on Validation having passed, since Product and Type are dereferenced here, and
        /// on OnLoad having set Constants.User. Product and type are sent as new objects holding
        /// only their Id, and the state is a fresh StateTicket.
        /// </summary>
        private async Task<bool> Insert()
        {
            try
            {
                Ticket.Product = new Product { Id = Product.Id };
                Ticket.Type = new TicketType { Id = Type.Id };
                Ticket.IdCustomer = Constants.User.Id;
                Ticket.UserCreated = Constants.User.Name;
                Ticket.State = new Models.StateTicket();

                return await _ticketService.Add(Ticket);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Refreshes Constants.User, which Insert reads later, then loads both lists. Each gets a
        /// placeholder with Id "0" at index 0, which is why the SelectedIndex setters treat 0 as no
        /// choice.
        /// </summary>
        public async Task OnLoad()
        {
            Constants.User = _identityService.GetUserData();

            var products = await _productService.GetAll();
            products.Insert(0, new Product { Id = "0", Name = "Seleccione Producto" });
            Products = new ObservableCollection<Product>(products);

            var types = await _ticketTypeService.GetAll();
            types.Insert(0, new TicketType { Id = "0", Name = "Seleccione Tipo de Ticket" });
            Types = new ObservableCollection<TicketType>(types);
        }

        /// <summary>
        /// Returns true when something is missing, after showing a message for the first gap only,
        /// checked in order: product, type, title, description.
        /// </summary>
        private bool Validation()
        {
            if (Product == null)
            {
                OnMessage("Selecciona producto");
                return true;
            }
            if (Type == null)
            {
                OnMessage("Selecciona tipo de ticket");
                return true;
            }
            if (string.IsNullOrEmpty(Ticket.Title))
            {
                OnMessage("Ingrese título");
                return true;
            }
            if (string.IsNullOrEmpty(Ticket.Description))
            {
                OnMessage("Ingrese detalle");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the stream from its current position into a byte array in 16 KB chunks until Read
        /// returns 0; a 40,000-byte stream takes reads of 16384, 16384 and 7232. An empty stream
        /// yields an empty array.
        /// </summary>
        public byte[] ReadStream(System.IO.Stream input)
        {
            var buffer = new byte[16 * 1024];
            using (var ms = new System.IO.MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Returns the text after the last '/', so "/storage/DCIM/abc.jpg" gives "abc.jpg"; a path
        /// without '/' comes back whole.
        /// </summary>
        public string GetFileName(string file)
        {
            List<string> file_array = file.Split('/').ToList();
            return file_array[file_array.Count-1];
        }

        #region Media
        /// <summary>
        /// Attachment mode chosen in OnImage; set only there and read by its second switch.
        /// </summary>
        public SelectAttachment SelectPhoto { get; private set; }

        /// <summary>
        /// Photo from the latest camera or gallery call, read by AttachIfImageFileExists.
        /// </summary>
        MediaFile imageFile;
        #endregion
    }
}
