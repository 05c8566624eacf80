/*
 * Shows a ticket's attachments as either an image list or a file list, starting with images. The
 * constructor binds a TicketViewModel and starts its load; the icon taps swap lists and set the
 * view model's filter, and item taps open an image full screen or hand a file URL to the device.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using GalaSoft.MvvmLight.Command;

using CysaVik.ViewModels;

using CysaVik.Models;

using Rg.Plugins.Popup.Extensions;

using Rg.Plugins.Popup.Services;

namespace CysaVik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketView : ContentPage
    {
        TicketViewModel viewModel;

        public TicketView()
        {
            InitializeComponent();

            BindingContext = viewModel = new TicketViewModel(this);

            // Not awaited, so the constructor returns before loading finishes.
            OnLoad();

            lstFiles.IsVisible = false;
        }

        async void OnLoad()
        {
            await viewModel.OnLoad();

            // Read only after the load completes; Xamarin.Forms reports -1 before the page is laid
            // out.
            App.DeviceWidth = Width;

            App.DeviceHeight = Height;
        }

        void IconFile_Tapped(object sender, EventArgs e)
        {
            iconFileActive.IsVisible = true;

            iconImageActive.IsVisible = false;

            // false selects files and true selects images, matching whichever list becomes
            // visible.
            viewModel.OnFilters(false);

            lstImages.IsVisible = false;

            lstFiles.IsVisible = true;
        }

        void IconImage_Tapped(object sender, EventArgs e)
        {
            iconImageActive.IsVisible = true;

            iconFileActive.IsVisible = false;

            viewModel.OnFilters(true);

            lstImages.IsVisible = true;

            lstFiles.IsVisible = false;
        }

        async void Image_Tapped(object sender, ItemTappedEventArgs e)
        {
            var model = e.Item as Attachment;

            var vm = new ImageFullscreenViewModel()
            {
                FileUrl = model.FileUrl
            };

            await Navigation.PushAsync(new ImageFullscreenPage()
            {
                BindingContext = vm
            });
        }

        void File_Tapped(object sender, ItemTappedEventArgs e)
        {
            var model = e.Item as Attachment;

            // new Uri throws if FileUrl is null or not an absolute URI.
            Device.OpenUri(new Uri(model.FileUrl));
        }
    }
}
