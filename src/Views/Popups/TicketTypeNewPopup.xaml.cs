/*
 * Popup page that loads its compiled XAML, then creates its view model with a reference to itself
 * and binds to it.
 */
using CysaVik.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CysaVik.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketTypeNewPopup : PopupPage
    {
        TicketTypeNewPopupViewModel ticketTypeNewPopupViewModel;

        public TicketTypeNewPopup()
        {
            InitializeComponent();
            // Same instance goes to the field and BindingContext; it receives this page.
            BindingContext = ticketTypeNewPopupViewModel = new TicketTypeNewPopupViewModel(this);
        }
    }
}
