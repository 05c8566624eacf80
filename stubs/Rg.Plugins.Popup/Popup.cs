// Stand-in for Rg.Plugins.Popup: PopupPage, ScaleAnimation (settings only, nothing animates),
// and a PopupNavigation stack that a host (the phone stand-in) shows over the current page.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations.Interfaces;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations.Interfaces
{
    public interface IPopupAnimation { }
}

namespace Rg.Plugins.Popup.Animations
{
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }

    public class ScaleAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
        public uint DurationIn { get; set; } = 200;
        public Easing EasingIn { get; set; } = Easing.SinOut;
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty HasSystemPaddingProperty =
            BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));

        public bool HasSystemPadding { get { return (bool)GetValue(HasSystemPaddingProperty); } set { SetValue(HasSystemPaddingProperty, value); } }
        public bool CloseWhenBackgroundIsClicked { get { return (bool)GetValue(CloseWhenBackgroundIsClickedProperty); } set { SetValue(CloseWhenBackgroundIsClickedProperty, value); } }
        public IPopupAnimation Animation { get { return (IPopupAnimation)GetValue(AnimationProperty); } set { SetValue(AnimationProperty, value); } }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        event EventHandler Changed;
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
    }

    public class PopupNavigation : IPopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> _stack = new List<PopupPage>();

        /// <summary>A snapshot, bottom first; the last entry is the popup on top.</summary>
        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (_stack) return _stack.ToArray(); }
        }

        /// <summary>Raised after every push and pop.</summary>
        public event EventHandler Changed;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            lock (_stack)
            {
                if (_stack.Contains(page))
                    throw new InvalidOperationException("The page is already in the popup stack.");
                _stack.Add(page);
            }
            ((IPageController)page).SendAppearing();
            Changed?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (_stack)
            {
                if (_stack.Count == 0)
                    throw new InvalidOperationException("No page in the popup stack.");
                page = _stack[_stack.Count - 1];
                _stack.RemoveAt(_stack.Count - 1);
            }
            ((IPageController)page).SendDisappearing();
            Changed?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}
