/*
 * Shows one existing ticket: the ticket is chosen by setting the static _ticket before this view
 * model is built, OnLoad fetches its full record by Id, and OnFilters splits its attachments into
 * images or other files for display.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CysaVik.Models;
using static CysaVik.Models.Enumeration;
using CysaVik.Services.Interfaces;
using CysaVik.Views;
using CysaVik.Views.Popups;
using CommonServiceLocator;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace CysaVik.ViewModels
{
    public class TicketViewModel : VMBase
    {
        public TicketViewModel(Xamarin.Forms.Page page) : base(page)
        {
            _ticketService = ServiceLocator.Current.GetInstance<ITicketService>();
            _identityService = ServiceLocator.Current.GetInstance<IIdentityService>();

            // _ticket must already be set here, because the page title is read from it before
            // OnLoad runs.
            Title = _ticket.Number;
        }

        List<Attachment> files = new List<Attachment>();
        Models.Ticket ticket = new Models.Ticket();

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

        public Product Product;
        private int selectedIndex;

        public List<Attachment> Files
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

                // Index 0 or below clears Product; a positive index picks Products[index].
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

        internal static Ticket _ticket;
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
        private readonly IIdentityService _identityService;

        private Attachment selectedItemFile;
        /// <summary>
        /// Tapping a file only clears the selection again so the same row can be tapped later; the
        /// null check stops the reset from recursing.
        /// </summary>
        public Attachment SelectedItemFile
        {
            get
            {
                return selectedItemFile;
            }
            set
            {
                selectedItemFile = value;
                OnPropertyChanged("SelectedItemFile");
                if (SelectedItemFile == null)
                    return;

                SelectedItemFile = null;
            }
        }

        /// <summary>
        /// Reloads the ticket by the Id of _ticket instead of using that object, then shows the
        /// image attachments; any failure shows the generic error.
        /// </summary>
        public async Task OnLoad()
        {
            try
            {
                Constants.User = _identityService.GetUserData();
                Ticket = await _ticketService.GetById(_ticket.Id);
                
                OnFilters(true);
            }
            catch (Exception)
            {
                OnMessageError();
            }
        }

        /// <summary>
        /// Extensions are lower-cased first: images are those containing jpg, jpeg or png, so "JPG"
        /// and "Png" count, and other files are those not exactly equal to any of the three.
        /// Ticket.Files must be non-null.
        /// </summary>
        public void OnFilters(bool images)
        {
            if (images)
                Files = new List<Attachment>(Ticket.Files.Where(x => x.Extension.ToLower().Contains("jpg") || x.Extension.ToLower().Contains("jpeg") || x.Extension.ToLower().Contains("png")).ToList());
            else
                Files = new List<Attachment>(Ticket.Files.Where(x => x.Extension.ToLower() != "jpg" && x.Extension.ToLower() != "jpeg" && x.Extension.ToLower() != "png").ToList());
        }
    }
}
