using System.ComponentModel;
using System.Runtime.CompilerServices;
using CysaVik.Models;
using Xamarin.Forms;

namespace CysaVik.ViewModels
{
    /// <summary>
    /// Base of the view models: change notification, busy flag and title, alerts and navigation
    /// through the page that owns the view model.
    /// </summary>
    public class VMBase : INotifyPropertyChanged
    {
        protected Page page;

        public event PropertyChangedEventHandler PropertyChanged;

        public VMBase()
        {

        }

        public VMBase(Page page)
        {
            this.page = page;
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        private string title;
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void OnMessage(string message)
        {
            page.DisplayAlert(Constants.NameCompany, message, Constants.NameOK);
        }

        public void OnMessageError()
        {
            OnMessage(Constants.MessageError);
        }

        public void NavigateTo(Page target)
        {
            page.Navigation.PushAsync(target);
        }

        public void NavigateGoBack()
        {
            page.Navigation.PopAsync();
        }

        /// <summary>
        /// Replaces the whole screen, so there is no way back to the pages before.
        /// </summary>
        public void NavigatePageCurrent(Page target)
        {
            Application.Current.MainPage = target;
        }
    }
}
