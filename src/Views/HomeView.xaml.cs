/*
 * Hosts a menu beside a detail page, starting on a tickets view and swapping the detail whenever a
 * menu entry is selected.
 */
using CysaVik.Helpers;
using CysaVik.Models;
using CysaVik.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CysaVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : MasterDetailPage
    {
        HomeViewModel viewModel;
        public HomeView()
        {
            InitializeComponent();
            BindingContext = viewModel = new HomeViewModel(this);
            Detail = new NavigationPage(new TicketsView());
            viewModel.GetListMenu();
        }
        private async void ListMenu_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as CysaVik.Models.Menu;
            if (item != null)
            {
                // LoginView entries leave the detail unchanged; others are built with a
                // parameterless constructor.
                if (item.TargetType != (typeof(LoginView)))
                    Detail = new NavigationPage((Page)Activator.CreateInstance(item.TargetType));
                // Clearing the selection lets the same entry raise the event again.
                listMenu.SelectedItem = null;
                IsPresented = false;
            }
        }
    }
}
