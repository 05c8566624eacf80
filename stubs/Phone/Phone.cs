// Stands in for the phone (no phone head is here): runs the app on a UI thread of its own, shows
// the visible page as text, answers the app's dialogs from the input and takes taps and typing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CysaVik.Services.Interfaces;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneStandIn
{
    public class Phone
    {
        static Phone active;

        readonly Func<string> readLine;
        readonly Action<string> write;
        readonly PhoneContext context = new PhoneContext();
        readonly Queue<object> dialogs = new Queue<object>();
        readonly List<Element> targets = new List<Element>();
        List<Page> shown = new List<Page>();
        int idleLevel;

        public Phone(Func<string> readLine, Action<string> write)
        {
            this.readLine = readLine;
            this.write = write;
        }

        public Application App { get; private set; }

        public string Start()
        {
            PhonePlatform.Init();
            active = this;
            PhonePlatform.Output = write;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (p, a) => Enqueue(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, "Xamarin.ShowActionSheet", (p, a) => Enqueue(a));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, "Xamarin.SendPrompt", (p, a) => Enqueue(a));
            return InContext(() =>
            {
                App = new CysaVik.App(new Resolution());
                App.NavigationProxy.Inner = new PhoneNavigation();
                App.PropertyChanged += OnAppPropertyChanged;
                App.SendStart();
                Settle();
                return Show();
            });
        }

        public string Do(string command)
        {
            return InContext(() =>
            {
                string error;
                try
                {
                    error = Execute((command ?? "").Trim());
                }
                catch (Exception e)
                {
                    error = null;
                    Report(e);
                }
                if (error != null)
                    write(error);
                Settle();
                return Show();
            });
        }

        string InContext(Func<string> action)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            PhonePlatform.Context = context;
            context.Thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                return action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>On Android a new main page gets a new platform: the old modal stack is gone.</summary>
        void OnAppPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Application.MainPage))
                return;
            App.NavigationProxy.Inner = new PhoneNavigation();
            if (App.MainPage != null)
                App.MainPage.IsPlatformEnabled = true;
        }

        void Enqueue(object dialog)
        {
            if (active != this)
                return;
            lock (context.Gate)
            {
                dialogs.Enqueue(dialog);
                context.Pulse();
            }
        }

        /// <summary>
        /// Pumps the UI queue until the app is idle; pending dialogs are answered once the queue has
        /// been quiet for a moment. Gives up after 20 s without any activity.
        /// </summary>
        void Settle()
        {
            var clock = Stopwatch.StartNew();
            long lastActivity = 0;
            idleLevel = Math.Min(idleLevel, context.Operations);
            while (true)
            {
                if (context.TryTake(out Action work))
                {
                    try
                    {
                        work();
                    }
                    catch (Exception e)
                    {
                        Report(e);
                    }
                    lastActivity = clock.ElapsedMilliseconds;
                    continue;
                }
                if (UpdateLifecycle())
                {
                    lastActivity = clock.ElapsedMilliseconds;
                    continue;
                }
                object dialog = null;
                int operations;
                bool pending;
                lock (context.Gate)
                {
                    operations = context.Operations;
                    pending = dialogs.Count > 0;
                    if (pending && clock.ElapsedMilliseconds - lastActivity >= 150)
                        dialog = dialogs.Dequeue();
                }
                if (dialog != null)
                {
                    Answer(dialog);
                    lastActivity = clock.ElapsedMilliseconds;
                    continue;
                }
                if (!pending && operations <= idleLevel)
                    return;
                if (clock.ElapsedMilliseconds - lastActivity > 20000)
                {
                    write("(la app sigue ocupada; no se espera más)");
                    idleLevel = operations;
                    return;
                }
                context.Wait(pending ? 20 : 50);
            }
        }

        /// <summary>
        /// Sends Disappearing to the pages no longer shown and Appearing to the newly shown ones,
        /// enabling their platform first. True when anything changed.
        /// </summary>
        bool UpdateLifecycle()
        {
            var now = new List<Page>();
            AddLiving(BasePage(), now);
            foreach (Page popup in PopupNavigation.Instance.PopupStack)
                AddLiving(popup, now);
            bool changed = false;
            for (int i = shown.Count - 1; i >= 0; i--)
            {
                if (!now.Contains(shown[i]))
                {
                    changed = true;
                    ((IPageController)shown[i]).SendDisappearing();
                }
            }
            List<Page> before = shown;
            shown = now;
            foreach (Page page in now)
            {
                page.IsPlatformEnabled = true;
                if (!before.Contains(page))
                {
                    changed = true;
                    ((IPageController)page).SendAppearing();
                }
            }
            return changed;
        }

        static void AddLiving(Page page, List<Page> list)
        {
            if (page == null || list.Contains(page))
                return;
            list.Add(page);
            if (page is FlyoutPage flyout)
            {
                AddLiving(flyout.Flyout, list);
                AddLiving(flyout.Detail, list);
            }
            else if (page is IPageContainer<Page> container)
            {
                AddLiving(container.CurrentPage, list);
            }
        }

        static Page Visible(Page page)
        {
            if (page is FlyoutPage flyout)
            {
                Page inner = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                return inner == null ? page : Visible(inner);
            }
            if (page is IPageContainer<Page> container && container.CurrentPage != null)
                return Visible(container.CurrentPage);
            return page;
        }

        /// <summary>The top modal page, else the main page.</summary>
        Page BasePage()
        {
            IReadOnlyList<Page> modals = App.MainPage?.Navigation.ModalStack ?? new Page[0];
            return modals.Count > 0 ? modals[modals.Count - 1] : App.MainPage;
        }

        /// <summary>The top popup, else the leaf shown of the base page.</summary>
        Page TopPage()
        {
            IReadOnlyList<Page> popups = PopupNavigation.Instance.PopupStack;
            return popups.Count > 0 ? popups[popups.Count - 1] : Visible(BasePage());
        }

        void Report(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null)
                e = e.InnerException;
            write("!! Excepción no controlada en la app (en el teléfono se cerraría): " + e.GetType().Name + ": " + e.Message);
            foreach (string line in (e.StackTrace ?? "").Split('\n').Select(l => l.Trim())
                .Where(l => l.StartsWith("at ") && !l.StartsWith("at System.") && !l.StartsWith("at PhoneStandIn.")).Take(3))
                write("!!   " + line);
        }

        string Ask()
        {
            string line = readLine();
            return line == null ? null : line.Trim();
        }

        void Answer(object dialog)
        {
            if (dialog is AlertArguments alert)
            {
                write("-- Alerta: " + alert.Title + " --");
                if (!string.IsNullOrEmpty(alert.Message))
                    write(alert.Message);
                if (alert.Accept == null)
                {
                    write("  [1] " + alert.Cancel);
                    Ask();
                    alert.SetResult(false);
                    return;
                }
                write("  [1] " + alert.Accept + "   [2] " + alert.Cancel);
                string answer = Ask();
                alert.SetResult(answer == "1" || string.Equals(answer, alert.Accept, StringComparison.OrdinalIgnoreCase));
            }
            else if (dialog is ActionSheetArguments sheet)
            {
                var options = new List<string>();
                if (sheet.Destruction != null)
                    options.Add(sheet.Destruction);
                options.AddRange((sheet.Buttons ?? new string[0]).Where(b => b != null));
                if (sheet.Cancel != null)
                    options.Add(sheet.Cancel);
                write("-- Opciones: " + sheet.Title + " --");
                for (int i = 0; i < options.Count; i++)
                    write("  [" + (i + 1) + "] " + options[i]);
                string answer = Ask();
                string chosen = sheet.Cancel;
                if (int.TryParse(answer, out int n) && n >= 1 && n <= options.Count)
                    chosen = options[n - 1];
                else if (!string.IsNullOrEmpty(answer))
                    chosen = options.FirstOrDefault(o => string.Equals(o, answer, StringComparison.OrdinalIgnoreCase)) ?? sheet.Cancel;
                sheet.SetResult(chosen);
            }
            else if (dialog is PromptArguments prompt)
            {
                write("-- Pregunta: " + prompt.Title + " --");
                write((prompt.Message ?? "") + " (línea vacía = " + (prompt.Cancel ?? "cancelar") + ")");
                string answer = readLine();
                // On a phone, accepting a prompt with an empty field returns an empty string and
                // only cancelling returns null. Here an empty line always counts as cancel, so the
                // app never receives an empty answer.
                prompt.SetResult(string.IsNullOrEmpty(answer) ? null : answer);
            }
        }

        string Show()
        {
            targets.Clear();
            Page page = TopPage();
            var lines = new List<string> { "== " + page?.GetType().Name + ": " + page?.Title + " ==" };
            if (page is ContentPage content)
                Walk(content.Content, lines);
            else if (page != null)
                foreach (Element child in page.LogicalChildren)
                    Walk(child, lines);
            string screen = string.Join(Environment.NewLine, lines);
            write(screen);
            return screen;
        }

        int Number(Element element)
        {
            targets.Add(element);
            return targets.Count;
        }

        static string Clean(string text)
        {
            return (text ?? "").Replace("\r", "").Replace("\n", " ").Trim();
        }

        static string Source(ImageSource source)
        {
            switch (source)
            {
                case null: return null;
                case FileImageSource file: return string.IsNullOrEmpty(file.File) ? null : file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                default: return source.ToString();
            }
        }

        static IEnumerable<TapGestureRecognizer> Taps(View view)
        {
            return view.GestureRecognizers.OfType<TapGestureRecognizer>();
        }

        static void Collect(Element element, List<string> texts, List<string> images)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is Label label && Clean(label.Text) != "")
                texts.Add(Clean(label.Text));
            else if (element is Button button)
                texts.Add(Clean(button.Text));
            else if (element is Image image && Source(image.Source) != null)
                images.Add(Source(image.Source));
            foreach (Element child in element.LogicalChildren)
                Collect(child, texts, images);
        }

        void Walk(Element element, List<string> lines)
        {
            if (element == null || (element is VisualElement visual && !visual.IsVisible))
                return;
            if (element is View view && Taps(view).Any())
            {
                var texts = new List<string>();
                var images = new List<string>();
                Collect(view, texts, images);
                lines.Add("[" + Number(view) + "] (tap) " + string.Join(" / ", texts.Count > 0 ? texts : images));
                return;
            }
            switch (element)
            {
                case Label label:
                    if (Clean(label.Text) != "")
                        lines.Add(Clean(label.Text));
                    return;
                case Entry entry:
                    lines.Add("[" + Number(entry) + "] Entry \"" + entry.Placeholder + "\": " + Clean(entry.Text));
                    return;
                case Editor editor:
                    lines.Add("[" + Number(editor) + "] Editor \"" + editor.Placeholder + "\": " + Clean(editor.Text));
                    return;
                case Picker picker:
                    List<string> items = PickerItems(picker);
                    string chosen = picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? items[picker.SelectedIndex] : "(ninguno)";
                    lines.Add("[" + Number(picker) + "] Picker: " + string.Join(" | ", items) + " — elegido: " + chosen);
                    return;
                case Button button:
                    lines.Add("[" + Number(button) + "] Button: " + Clean(button.Text) + (button.IsEnabled ? "" : " (desactivado)"));
                    return;
                case Image image:
                    if (Source(image.Source) != null)
                        lines.Add("Imagen: " + Source(image.Source));
                    return;
                case ListView list:
                    WalkList(list, lines);
                    return;
            }
            foreach (Element child in element.LogicalChildren)
                Walk(child, lines);
        }

        void WalkList(ListView list, List<string> lines)
        {
            ITemplatedItemsList<Cell> rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            lines.Add("[" + Number(list) + "] Lista (" + rows.Count + " filas)");
            if (list.HeaderElement is View header)
                Walk(header, lines);
            for (int i = 0; i < rows.Count; i++)
            {
                var row = new List<string>();
                Walk(((ViewCell)rows[i]).View, row);
                lines.Add("  fila " + i + ": " + string.Join(" · ", row));
            }
            if (list.FooterElement is View footer)
                Walk(footer, lines);
        }

        static List<string> PickerItems(Picker picker)
        {
            if (picker.ItemsSource != null)
                return picker.ItemsSource.Cast<object>().Select(o => Clean(o?.ToString())).ToList();
            return picker.Items.Select(Clean).ToList();
        }

        /// <summary>Runs one command; returns an error line or null.</summary>
        string Execute(string command)
        {
            string[] parts = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = parts.Length > 0 ? parts[0].ToLowerInvariant() : "";
            switch (verb)
            {
                case "":
                    return null;
                case "back":
                    return Back();
                case "menu":
                    FlyoutPage flyout = FindFlyout();
                    if (flyout == null)
                        return "No hay menú en esta pantalla.";
                    flyout.IsPresented = !flyout.IsPresented;
                    return null;
                case "tap":
                case "type":
                case "pick":
                case "item":
                    break;
                default:
                    return "Orden desconocida: " + command + " (usa tap N, type N texto, pick N i, item N i, back, menu, quit)";
            }
            if (parts.Length < 2 || !int.TryParse(parts[1], out int n) || n < 1 || n > targets.Count)
                return "No hay ningún elemento con ese número en pantalla.";
            Element target = targets[n - 1];
            string argument = parts.Length > 2 ? parts[2] : "";
            switch (verb)
            {
                case "tap":
                    if (target is Button button)
                    {
                        if (!button.IsEnabled)
                            return "El botón está desactivado.";
                        ((IButtonController)button).SendClicked();
                        return null;
                    }
                    if (target is View view && Taps(view).Any())
                    {
                        if (!view.IsEnabled)
                            return "Ese elemento está desactivado.";
                        // Every tap recognizer on the view fires once, whatever its
                        // NumberOfTapsRequired. On a phone a recognizer that needs two taps would
                        // not fire on a single tap.
                        foreach (TapGestureRecognizer tap in Taps(view).ToList())
                            tap.SendTapped(view);
                        return null;
                    }
                    return "Eso no se puede tocar.";
                case "type":
                    if (!(target is InputView input))
                        return "Ahí no se puede escribir.";
                    ((IElementController)input).SetValueFromRenderer(InputView.TextProperty, argument);
                    return null;
                case "pick":
                    if (!(target is Picker picker))
                        return "Eso no es una lista de opciones.";
                    if (!int.TryParse(argument, out int choice) || choice < 0 || choice >= PickerItems(picker).Count)
                        return "No existe esa opción.";
                    ((IElementController)picker).SetValueFromRenderer(Picker.SelectedIndexProperty, choice);
                    return null;
                default:
                    if (!(target is ListView list))
                        return "Eso no es una lista.";
                    ITemplatedItemsList<Cell> rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    if (!int.TryParse(argument, out int index) || index < 0 || index >= rows.Count)
                        return "No existe esa fila.";
                    list.NotifyRowTapped(index, rows[index]);
                    return null;
            }
        }

        /// <summary>
        /// The back key as Android handles it: the top popup, else the top modal, else an open
        /// drawer closes, else the main page handles it (a navigation stack pops).
        /// </summary>
        string Back()
        {
            IReadOnlyList<Page> popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                if (!popups[popups.Count - 1].SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
                return null;
            }
            Page page = BasePage();
            if (page != null && page != App.MainPage)
            {
                if (!page.SendBackButtonPressed())
                    App.MainPage.Navigation.PopModalAsync();
                return null;
            }
            FlyoutPage flyout = FindFlyout();
            if (flyout != null && flyout.IsPresented)
            {
                flyout.IsPresented = false;
                return null;
            }
            if (App.MainPage == null || !App.MainPage.SendBackButtonPressed())
                return "No hay a dónde volver (la app pasaría a segundo plano).";
            return null;
        }

        FlyoutPage FindFlyout()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                return null;
            Page page = BasePage();
            while (page != null && !(page is FlyoutPage))
                page = (page as IPageContainer<Page>)?.CurrentPage;
            return page as FlyoutPage;
        }

    }

    /// <summary>
    /// The phone's UI thread: a queue of posted callbacks pumped by the phone, counting the async
    /// void operations in flight.
    /// </summary>
    sealed class PhoneContext : SynchronizationContext
    {
        readonly Queue<Action> queue = new Queue<Action>();
        int operations;

        public readonly object Gate = new object();

        public Thread Thread;

        public int Operations
        {
            get { lock (Gate) return operations; }
        }

        public override void Post(SendOrPostCallback callback, object state)
        {
            lock (Gate)
            {
                queue.Enqueue(() => callback(state));
                Monitor.PulseAll(Gate);
            }
        }

        public override void Send(SendOrPostCallback callback, object state)
        {
            if (Thread == Thread.CurrentThread)
            {
                callback(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { callback(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        public override void OperationStarted()
        {
            lock (Gate)
                operations++;
        }

        public override void OperationCompleted()
        {
            lock (Gate)
            {
                operations--;
                Monitor.PulseAll(Gate);
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        public bool TryTake(out Action work)
        {
            lock (Gate)
            {
                work = queue.Count > 0 ? queue.Dequeue() : null;
                return work != null;
            }
        }

        /// <summary>Call with Gate held.</summary>
        public void Pulse() => Monitor.PulseAll(Gate);

        public void Wait(int milliseconds)
        {
            lock (Gate)
            {
                if (queue.Count == 0)
                    Monitor.Wait(Gate, milliseconds);
            }
        }
    }

    /// <summary>The application-level navigation of an Android activity: the modal stack.</summary>
    sealed class PhoneNavigation : INavigation
    {
        const string NoGlobalPush = "PushAsync is not supported globally on Android, please use a NavigationPage.";

        readonly List<Page> modals = new List<Page>();

        public IReadOnlyList<Page> ModalStack => modals.ToList();

        public IReadOnlyList<Page> NavigationStack => new Page[0];

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);

        public Task PushModalAsync(Page page, bool animated)
        {
            modals.Add(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            if (modals.Count == 0)
                throw new InvalidOperationException("No hay páginas modales.");
            Page page = modals[modals.Count - 1];
            modals.RemoveAt(modals.Count - 1);
            return Task.FromResult(page);
        }

        public Task PushAsync(Page page) => throw new InvalidOperationException(NoGlobalPush);

        public Task PushAsync(Page page, bool animated) => throw new InvalidOperationException(NoGlobalPush);

        public Task<Page> PopAsync() => throw new InvalidOperationException(NoGlobalPush);

        public Task<Page> PopAsync(bool animated) => throw new InvalidOperationException(NoGlobalPush);

        public Task PopToRootAsync() => throw new InvalidOperationException(NoGlobalPush);

        public Task PopToRootAsync(bool animated) => throw new InvalidOperationException(NoGlobalPush);

        public void InsertPageBefore(Page page, Page before) => throw new InvalidOperationException(NoGlobalPush);

        public void RemovePage(Page page) => throw new InvalidOperationException(NoGlobalPush);
    }

    sealed class Resolution : IResolutionResolver
    {
        /// <summary>
        /// The factor is always 2, as on a screen of that density. On a phone the factor is the
        /// display's own density, so pixel sizes here can differ from a real device.
        /// </summary>
        public double ConvertToPx(double dp) => dp * 2;
    }
}
