/*
 * Builds the ticket detail page entirely in code. InitializeComponent puts label and separator
 * styles in the page resources, then assembles a root grid: its star row holds the ticket fields,
 * a six-step progress bar and the state history list, and its auto row holds three action bars
 * shown by the IsCustomer, IsSupplier and IsUser bindings. Each Create helper returns one
 * configured view placed in its grid, and GetResource supplies their fonts, colors and converter.
 */
using CysaVik.Models;
using SomosTechies.ProgressStatusBar;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace CysaVik.Views
{
    /// <summary>
    /// A ticket detail view.
    /// </summary>
    public partial class TicketDetailView : ContentPage
    {
        /// <summary>
        /// Six-step bar; the stage labels in rows 0 and 2 of its grid name the six steps, three
        /// above and three below.
        /// </summary>
        private ProgressBarStatusControl Status;
        /// <summary>
        /// Text of the user bar's button, kept in a field and registered by name.
        /// </summary>
        private Label lblAssigned;

        /// <summary>
        /// Resources is replaced before any GetResource call, so lookups check this page dictionary
        /// before the application one. In the detail grid, rows 1, 3 and 5 are 30-unit value rows,
        /// rows 2, 4, 6 and 8 hold separators, row 7 is the 40-unit description, and row 0 has zero
        /// height.
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);

            double smallSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            double largeSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
            double microSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));

            var resources = new ResourceDictionary();
            Resources = resources;

            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            resources.Add(labelStyle);

            var boxViewStyle = new Style(typeof(BoxView));
            boxViewStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Silver });
            boxViewStyle.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.4 });
            boxViewStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 0.5 });
            resources.Add(boxViewStyle);

            var detailItemHeadStyle = new Style(typeof(Label));
            detailItemHeadStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetResource("GothamLight") });
            detailItemHeadStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetResource("ColorBackgroundCompany") });
            detailItemHeadStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = smallSize });
            detailItemHeadStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            resources.Add("DetailItemHead", detailItemHeadStyle);

            var detailItemStyle = new Style(typeof(Label));
            detailItemStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            detailItemStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetResource("GothamBold") });
            detailItemStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            detailItemStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = smallSize });
            detailItemStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            detailItemStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            resources.Add("DetailItem", detailItemStyle);

            Title = "Detalle de ticket";

            var rootGrid = new Grid { RowSpacing = 5, Padding = new Thickness(15) };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var contentGrid = new Grid { RowSpacing = 7 };
            for (int i = 0; i < 6; i++)
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Ticket data
            var detailGrid = new Grid { ColumnSpacing = 5, RowSpacing = 5 };
            Grid.SetRow(detailGrid, 1);
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            foreach (double height in new[] { 0d, 30d, 1d, 30d, 1d, 30d, 1d, 40d })
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(height) });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            detailGrid.Children.Add(CreateHeadLabel("Número", detailItemHeadStyle, 1));
            detailGrid.Children.Add(CreateValueLabel(new Binding("Ticket.Number"), smallSize, 1));
            detailGrid.Children.Add(CreateSeparator(2));

            detailGrid.Children.Add(CreateHeadLabel("Producto", detailItemHeadStyle, 3));
            detailGrid.Children.Add(CreateValueLabel(new Binding("Ticket.Product.Name"), smallSize, 3));
            detailGrid.Children.Add(CreateSeparator(4));

            detailGrid.Children.Add(CreateHeadLabel("Estado", detailItemHeadStyle, 5));
            var stateBinding = new Binding("Ticket.State.State", converter: (IValueConverter)GetResource("ConverterTicketStateToName"));
            detailGrid.Children.Add(CreateValueLabel(stateBinding, smallSize, 5));
            detailGrid.Children.Add(CreateSeparator(6));

            detailGrid.Children.Add(CreateHeadLabel("Detalle", detailItemHeadStyle, 7));

            var descriptionGrid = new Grid { ColumnSpacing = 10 };
            Grid.SetColumn(descriptionGrid, 1);
            Grid.SetRow(descriptionGrid, 7);
            descriptionGrid.ColumnDefinitions.Add(new ColumnDefinition());
            descriptionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var descriptionTap = new TapGestureRecognizer();
            descriptionTap.SetBinding(TapGestureRecognizer.CommandProperty, "TicketCommand");
            descriptionGrid.GestureRecognizers.Add(descriptionTap);

            var descriptionLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = smallSize,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Ticket.Description");
            descriptionGrid.Children.Add(descriptionLabel);

            var arrowLabel = new Label
            {
                Text = ">",
                FontSize = largeSize,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = (Color)GetResource("ColorBackgroundCompany")
            };
            Grid.SetColumn(arrowLabel, 1);
            descriptionGrid.Children.Add(arrowLabel);

            detailGrid.Children.Add(descriptionGrid);
            detailGrid.Children.Add(CreateSeparator(8));
            contentGrid.Children.Add(detailGrid);

            // Ticket stage
            var statusTitle = new Label { Text = "Estado del ticket", TextColor = Color.Black, FontSize = smallSize };
            Grid.SetRow(statusTitle, 2);
            contentGrid.Children.Add(statusTitle);

            var progressGrid = new Grid { Margin = new Thickness(0, 16, 0, 12) };
            Grid.SetRow(progressGrid, 3);
            for (int i = 0; i < 3; i++)
                progressGrid.ColumnDefinitions.Add(new ColumnDefinition());
            for (int i = 0; i < 3; i++)
                progressGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            progressGrid.Children.Add(CreateStageLabel("Registrado", 0, 0));
            progressGrid.Children.Add(CreateStageLabel("Asignado", 1, 0));
            progressGrid.Children.Add(CreateStageLabel("Solucionado", 2, 0));

            Status = new ProgressBarStatusControl
            {
                HeightRequest = 12,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Status.SetValue(ProgressBarStatusControl.StatusesNumberProperty, 6);
            Status.SetValue(ProgressBarStatusControl.ActiveColorProperty, Color.FromHex("#0067BA"));
            Status.SetValue(ProgressBarStatusControl.InactiveColorProperty, Color.FromHex("#C5C5C5"));
            Status.SetValue(ProgressBarStatusControl.ActiveStatusColorProperty, Color.Black);
            Status.SetValue(ProgressBarStatusControl.InactiveStatusColorProperty, Color.Black);
            Status.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(15, 2));
            Grid.SetRow(Status, 1);
            Grid.SetColumnSpan(Status, 3);
            progressGrid.Children.Add(Status);
            ((INameScope)nameScope).RegisterName("Status", Status);

            var evaluatedLabel = CreateStageLabel("Evaluado ", 0, 2);
            evaluatedLabel.HorizontalTextAlignment = TextAlignment.End;
            progressGrid.Children.Add(evaluatedLabel);
            var developingLabel = CreateStageLabel("En desarrollo", 1, 2);
            developingLabel.HorizontalTextAlignment = TextAlignment.End;
            progressGrid.Children.Add(developingLabel);
            var documentedLabel = CreateStageLabel("Documentado", 2, 2);
            documentedLabel.HorizontalTextAlignment = TextAlignment.End;
            progressGrid.Children.Add(documentedLabel);

            contentGrid.Children.Add(progressGrid);

            // State history
            var historyHeaderGrid = new Grid { ColumnSpacing = 2 };
            Grid.SetRow(historyHeaderGrid, 4);
            for (int i = 0; i < 3; i++)
                historyHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition());
            historyHeaderGrid.Children.Add(CreateHistoryHeadLabel("Día", 0, microSize));
            historyHeaderGrid.Children.Add(CreateHistoryHeadLabel("Hora", 1, microSize));
            historyHeaderGrid.Children.Add(CreateHistoryHeadLabel("Estado", 2, microSize));
            contentGrid.Children.Add(historyHeaderGrid);

            var historySeparator = new BoxView();
            Grid.SetRow(historySeparator, 5);
            contentGrid.Children.Add(historySeparator);

            var statesList = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            statesList.SetBinding(ListView.ItemsSourceProperty, "Ticket.States");
            Grid.SetRow(statesList, 6);
            statesList.SetBinding(ListView.SelectedItemProperty, "SelectedItem", BindingMode.TwoWay);

            statesList.ItemTemplate = CreateHistoryItemTemplate();
            contentGrid.Children.Add(statesList);

            rootGrid.Children.Add(contentGrid);

            // Customer actions
            var customerBar = CreateActionBar("IsCustomer");
            customerBar.Children.Add(CreateActionButton(CreateActionLabel("Eliminar", smallSize), Color.Red, "DeleteCommand"));
            rootGrid.Children.Add(customerBar);

            // Supplier actions
            var supplierBar = CreateActionBar("IsSupplier");
            supplierBar.Children.Add(CreateActionButton(CreateActionLabel("Rechazar", smallSize), Color.Red, "CancelCommand"));
            supplierBar.Children.Add(CreateActionButton(CreateActionLabel("Aprobar", smallSize), (Color)GetResource("ColorIsDone"), "OkCommand"));
            rootGrid.Children.Add(supplierBar);

            // User actions
            var userBar = CreateActionBar("IsUser");
            lblAssigned = CreateActionLabel("Asignar", smallSize);
            ((INameScope)nameScope).RegisterName("lblAssigned", lblAssigned);
            userBar.Children.Add(CreateActionButton(lblAssigned, (Color)GetResource("ColorIsDone"), "AssignedCommand"));
            rootGrid.Children.Add(userBar);

            var busyIndicator = new ActivityIndicator
            {
                Color = (Color)GetResource("ColorBackgroundCompany"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(busyIndicator, 2);
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy", BindingMode.TwoWay);
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy", BindingMode.TwoWay);
            rootGrid.Children.Add(busyIndicator);

            Content = rootGrid;
        }

        private object GetResource(string key)
        {
            object value;
            // The page dictionary is searched first, so a page key hides an application key of the
            // same name.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // If neither dictionary has the key, the result is null, and callers that unbox it to
            // Color throw.
            return null;
        }

        private static Label CreateHeadLabel(string text, Style style, int row)
        {
            var label = new Label { Text = text, Style = style };
            Grid.SetRow(label, row);
            return label;
        }

        /// <summary>
        /// Column 1 places the value beside the head label in column 0 of the same row.
        /// </summary>
        private static Label CreateValueLabel(BindingBase binding, double fontSize, int row)
        {
            var label = new Label
            {
                FontSize = fontSize,
                TextColor = Color.Black,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, binding);
            Grid.SetColumn(label, 1);
            Grid.SetRow(label, row);
            return label;
        }

        private static BoxView CreateSeparator(int row)
        {
            var separator = new BoxView();
            Grid.SetRow(separator, row);
            // Spans both columns; the implicit BoxView style makes it 0.5 high, silver and 0.4
            // opaque.
            Grid.SetColumnSpan(separator, 2);
            return separator;
        }

        private Label CreateStageLabel(string text, int column, int row)
        {
            var label = new Label
            {
                Text = text,
                FontSize = 9,
                FontFamily = (string)GetResource("GothamLight")
            };
            Grid.SetColumn(label, column);
            Grid.SetRow(label, row);
            return label;
        }

        private Label CreateHistoryHeadLabel(string text, int column, double fontSize)
        {
            var label = new Label
            {
                Text = text,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = fontSize,
                TextColor = (Color)GetResource("ColorBackgroundCompany"),
                FontFamily = (string)GetResource("GothamLight")
            };
            Grid.SetColumn(label, column);
            return label;
        }

        /// <summary>
        /// Every bar goes in the root grid's row 1, so their visibility bindings decide which bars
        /// show; if more than one is true, they overlap.
        /// </summary>
        private static StackLayout CreateActionBar(string visibilityPath)
        {
            var bar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(bar, 1);
            bar.SetBinding(VisualElement.IsVisibleProperty, visibilityPath, BindingMode.TwoWay);
            return bar;
        }

        /// <summary>
        /// A tap anywhere on the frame runs the command found at commandPath on the binding
        /// context.
        /// </summary>
        private static Frame CreateActionButton(Label label, Color color, string commandPath)
        {
            var frame = new Frame
            {
                CornerRadius = 10,
                HasShadow = false,
                Padding = new Thickness(30, 15),
                BackgroundColor = color,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(frame, 9);
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            frame.GestureRecognizers.Add(tap);
            frame.Content = label;
            return frame;
        }

        private static Label CreateActionLabel(string text, double fontSize)
        {
            return new Label
            {
                TextColor = Color.White,
                Text = text,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = fontSize
            };
        }
    }
}
