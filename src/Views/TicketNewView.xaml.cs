/*
 * Builds the new-ticket page. The constructor binds a view model to the page, then starts an async
 * load that fills the product and type pickers with names from the view model's lists and selects
 * the view model's stored indices.
 */
using CysaVik.Models;
using CysaVik.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CysaVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TicketNewView : ContentPage
	{
        private TicketNewViewModel viewModel;

        public TicketNewView()
        {
            InitializeComponent();
            BindingContext = viewModel = new TicketNewViewModel(this);
            // This call is not awaited, so the constructor returns before the pickers are filled.
            OnLoad();
        }

        private async void OnLoad()
        {
            // Products and Types are read only after this load finishes.
            await viewModel.OnLoad();
            foreach (var item in viewModel.Products)
            {
        	    // Only names are added, so each picker index matches the same position in
        	    // Products.
        	    pickerProduct.Items.Add(item.Name);
            }
            if (viewModel.SelectedIndex == 0)
            {
                pickerProduct.SelectedIndex = 0;
            }
            else
            {
                pickerProduct.SelectedIndex = viewModel.SelectedIndex;
            }
            
            foreach (var item in viewModel.Types)
            {
                pickerType.Items.Add(item.Name);
            }
            if (viewModel.SelectedIndexType == 0)
            {
                pickerType.SelectedIndex = 0;
            }
            else
            {
                pickerType.SelectedIndex = viewModel.SelectedIndexType;
            }
        }
    }
}
