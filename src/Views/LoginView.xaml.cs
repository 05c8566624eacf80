/*
 * Login page that loads its compiled XAML, then binds to a view model constructed with the page
 * itself.
 */
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using CysaVik.ViewModels;


namespace CysaVik.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginView : Xamarin.Forms.ContentPage
	{
		private LoginViewModel viewModel;

		public LoginView()
		{
			InitializeComponent();
			// The field and BindingContext share one view model instance.
			BindingContext = viewModel = new LoginViewModel(this);
		}
	}
}
