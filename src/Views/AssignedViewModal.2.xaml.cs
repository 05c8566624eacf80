using CysaVik.Models;
using CysaVik.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CysaVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignedViewModal : ContentPage
    {
        private AssignedViewModalModel viewModel;

        public AssignedViewModal()
        {
            InitializeComponent();

            BindingContext = viewModel = new AssignedViewModalModel(this);

            OnLoad();
        }

        /// <summary>
        /// The constructor returns before this finishes, so the picker stays empty until the view
        /// model's load completes.
        /// </summary>
        private async void OnLoad()
        {
            await viewModel.OnLoad();

            foreach (User user in viewModel.Users)
            {
                pickerUser.Items.Add(user.Name);
            }

            // The index is set again after the items are added because the bound value arrived
            // while the picker had no entries.
            if (viewModel.SelectedIndexUser == 0)
            {
                pickerUser.SelectedIndex = 0;
            }
            else
            {
                pickerUser.SelectedIndex = viewModel.SelectedIndexUser;
            }
        }
    }
}
