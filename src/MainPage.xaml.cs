/*
 * Content page whose constructor builds the layout declared in its matching XAML file through
 * InitializeComponent.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

using Microsoft.Identity.Client;
using Microsoft.Graph;
using CysaVik.Services;

namespace CysaVik
{
	public partial class MainPage : ContentPage
	{
		public MainPage ()
		{
			InitializeComponent ();
		}

        private async Task OnLoad()
        {

        }

        async void Button_Clicked(object sender, EventArgs e)
        {

        }
    }
}
