/*
 * Fills a company picker with names from its view model once an asynchronous load finishes, then
 * selects the view model's saved index.
 */
using CysaVik.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CysaVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OptionsView : ContentPage
    {
        OptionsViewModel viewModel;
        public OptionsView()
        {
            InitializeComponent();
            BindingContext = viewModel = new OptionsViewModel(this);
            // OnLoad is async void, so the constructor returns before the picker is filled.
            OnLoad();
        }

        async void OnLoad()
        {
            await viewModel.Load();
            // Names are added in Companies order, so a picker index matches the same position in
            // Companies.
            foreach (var item in viewModel.Companies)
            {
                pickerCompany.Items.Add(item.Name);
            }
            if(viewModel.SelectedIndex == 0)
            {
                pickerCompany.SelectedIndex = 0;
            }
            else
            {
                pickerCompany.SelectedIndex = viewModel.SelectedIndex;
            }

        }
    }
}
