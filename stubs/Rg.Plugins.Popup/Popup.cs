// Stand-in for Rg.Plugins.Popup: PopupPage, ScaleAnimation (settings only, nothing animates),
// and a PopupNavigation stack that a host (the phone stand-in) shows, with their Appearing and
// Disappearing, over the current page.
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
    public enum MoveAnimationOptions { Center, Bottom }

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
        public bool HasSystemPadding { get; set; } = true;
        /// <summary>
        /// Both flags are only stored here. Nothing pads the page or closes it on a background tap,
        /// as the library does.
        /// </summary>
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
        public IPopupAnimation Animation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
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
            // The page is only added to the list, and the returned task is already complete. The
            // library renders the page and runs its animation before the push finishes.
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            lock (_stack)
            {
                if (_stack.Count == 0)
                    throw new InvalidOperationException("No page in the popup stack.");
                _stack.RemoveAt(_stack.Count - 1);
            }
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
