/*
 * Shows tickets filtered by status. The page creates its view model, passing itself, and reacts
 * when the selected filter changes by showing exactly one of three active-state icons. Each time
 * it appears, it loads data through the view model.
 */
using CysaVik.ViewModels;
using System.ComponentModel;
using static CysaVik.Models.Enumeration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CysaVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketsView : ContentPage
    {
        private TicketsViewModel viewModel;

        public TicketsView()
        {
            InitializeComponent();

            // The same instance is both the binding context and the field, so the handler below
            // reads the values the bindings change.
            BindingContext = viewModel = new TicketsViewModel(this);
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes are ignored. The name is matched as a literal string.
            if (e.PropertyName == "SelectedFilterIndex")
            {
                // An index matching none of the three options leaves the icons as they were.
                switch (viewModel.SelectedFilterIndex)
                {
                    case (int)Option.Nuevos:
                        iconRegisterActive.IsVisible = true;
                        iconProcessActive.IsVisible = false;
                        iconDoneActive.IsVisible = false;
                        break;
                    case (int)Option.Aceptados:
                        iconRegisterActive.IsVisible = false;
                        iconProcessActive.IsVisible = true;
                        iconDoneActive.IsVisible = false;
                        break;
                    case (int)Option.Complados:
                        iconRegisterActive.IsVisible = false;
                        iconProcessActive.IsVisible = false;
                        iconDoneActive.IsVisible = true;
                        break;
                }
            }
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // IsBusy wraps the awaited load on every appearance, not only the first.
            viewModel.IsBusy = true;
            await viewModel.OnLoad();
            viewModel.IsBusy = false;
        }
    }
}
