// Stands in for the phone's platform layer (no phone head is here): what Xamarin.Forms.Android
// sets up before the app starts, with the UI thread being the phone's synchronization context.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CysaVik.Services.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneStandIn
{
    public static class PhonePlatform
    {
        static readonly object gate = new object();
        static bool initialized;

        /// <summary>UI thread of the phone that runs; null before a phone starts.</summary>
        internal static PhoneContext Context;

        /// <summary>Where the platform writes (opened links and the like).</summary>
        internal static Action<string> Output = Console.WriteLine;

        public static void Init()
        {
            lock (gate)
            {
                if (initialized)
                    return;
                initialized = true;
                Device.PlatformServices = new PlatformServices();
                Device.Info = new PhoneDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                Device.SetFlags(new string[0]);
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                DependencyService.Register<IFacebookManager, FacebookManager>();
            }
        }

        internal static void BeginInvokeOnMainThread(Action action)
        {
            PhoneContext context = Context;
            if (context == null)
                action();
            else
                context.Post(_ => action(), null);
        }
    }

    sealed class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired
        {
            get { return PhonePlatform.Context != null && PhonePlatform.Context.Thread != Thread.CurrentThread; }
        }

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => PhonePlatform.BeginInvokeOnMainThread(action);

        public Ticker CreateTicker() => new PhoneTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? ""));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => new Storage();

        public void OpenUriAction(Uri uri) => PhonePlatform.Output("Abriendo: " + uri);

        /// <summary>Calls back on the UI thread every interval while the callback returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Schedule()
            {
                Task.Delay(interval).ContinueWith(_ => BeginInvokeOnMainThread(() =>
                {
                    if (callback())
                        Schedule();
                }));
            }
            Schedule();
        }

        public void QuitApplication() => PhonePlatform.Output("(la app se cierra)");

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(Size.Zero);
        }
    }

    /// <summary>
    /// The app's private storage, as far as UriImageSource needs it to start: it makes sure of its
    /// cache folder. No image is loaded on the text screen, so no file is read or written.
    /// </summary>
    sealed class Storage : IIsolatedStorageFile
    {
        public Task CreateDirectoryAsync(string path) => Task.CompletedTask;

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(true);

        public Task<bool> GetFileExistsAsync(string path) => throw new NotSupportedException();

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => throw new NotSupportedException();

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => throw new NotSupportedException();

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => throw new NotSupportedException();
    }

    /// <summary>Animations off, as with the phone's animations disabled: they jump to the end.</summary>
    sealed class PhoneTicker : Ticker
    {
        public override bool SystemEnabled => false;

        protected override void EnableTimer() { }

        protected override void DisableTimer() { }
    }

    sealed class PhoneDeviceInfo : DeviceInfo
    {
        public PhoneDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(720, 1280);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 2;
    }

    sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
