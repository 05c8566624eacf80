/*
 * Holds the Name and Description entered in the popup. OkCommand sends them as a new active ticket
 * type and closes the popup only when the service returns it; a null or an exception shows the
 * error alert and leaves the popup open with its values. CloseCommand closes it without sending
 * anything.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CommonServiceLocator;
using CysaVik.Models;
using CysaVik.Services.Interfaces;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace CysaVik.ViewModels
{
    /// <summary>
    /// Popup that adds a ticket type, then closes.
    /// </summary>
    public class TicketTypeNewPopupViewModel : VMBase
    {
        private readonly ITicketTypeService _ticketTypeService;

        public ICommand OkCommand { get; set; }
        public ICommand CloseCommand { get; set; }

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged("Description");
            }
        }

        public TicketTypeNewPopupViewModel(Page page) : base(page)
        {
            _ticketTypeService = ServiceLocator.Current.GetInstance<ITicketTypeService>();

            OkCommand = new Command(async () => await OnOk());
            // Closes without saving; the entered values are dropped with the popup.
            CloseCommand = new Command(async () => await page.Navigation.PopPopupAsync());
        }

        private async Task OnOk()
        {
            try
            {
                IsBusy = true;
                // New types are always sent as active.
                var type = await _ticketTypeService.Add(new TicketType { Name = Name, Description = Description, Active = true });
                // Null means the type was not created; the popup stays open so the user can retry.
                if (type == null)
                {
                    OnMessageError();
                    return;
                }
                await page.Navigation.PopPopupAsync();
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
