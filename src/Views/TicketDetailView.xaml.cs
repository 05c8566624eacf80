/*
 * Code-behind for the ticket detail page: it builds its view model with a reference to the page,
 * sizes the status indicator for the platform, then listens to the view model so the indicator
 * follows the ticket's state.
 */
using static CysaVik.Models.Enumeration;
using CysaVik.Services.Interfaces;
using CysaVik.ViewModels;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CysaVik.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TicketDetailView : ContentPage
	{
        TicketDetailViewModel viewModel;

        public TicketDetailView()
		{
			InitializeComponent();

            BindingContext = viewModel = new TicketDetailViewModel(this);

            // On Android the sizes 6 and 4 go through the resolution converter to pixels;
            // elsewhere the raw values 6 and 3 are used.
            if (Device.RuntimePlatform == Device.Android)
            {
                Status.StatusCircleRadius = App.ResolutionResolver.ConvertToPx(6);
                Status.StatusBarHeight = App.ResolutionResolver.ConvertToPx(4);
            }
            else
            {
                Status.StatusCircleRadius = 6;
                Status.StatusBarHeight = 3;
            }

            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            this.BindingContextChanged += this.OnBindingContextChanged;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change reported under the name Ticket updates the indicator; other property
            // names are ignored.
            if (e.PropertyName == "Ticket")
            {
                StateTicket state = viewModel.Ticket.State.State;

                if (state == StateTicket.Finish)
                {
                    // Finish is shown at its enum value minus one, while every other state uses
                    // its value directly as the index.
                    Status.CurrentStatusIndex = (int)state - 1;
                }
                else
                {
                    if (state == StateTicket.Documented)
                    {
                        // This handler never restores the label text when a later state is not
                        // Documented.
                        lblAssigned.Text = "Terminar";
                    }

                    Status.CurrentStatusIndex = (int)state;
                }
            }
        }
    }
}
