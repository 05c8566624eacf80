using System;

using Xamarin.Forms;

namespace CysaVik.Views
{
	/// <summary>
	/// Vista para mostrar los detalles de un ticket determinado
	/// </summary>
	public partial class TicketDetailView : ContentPage
	{
		/// <summary>
		/// Evento que se activa cuando el contenido del ContentPage cambia
		/// </summary>
		/// <param name="sender">Objecto que lanza el evento</param>
		/// <param name="e">Opciones del evento argumento</param>
		private void OnBindingContextChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Plantilla para cada elemento del historial del ticket (fecha, hora y estado)
		/// </summary>
		/// <returns>Plantilla de datos de la celda</returns>
		private DataTemplate CreateHistoryItemTemplate()
		{
			// The factory runs once for every cell the list creates, so each row gets its own grid
			// and labels, and the resources are looked up again each time.
			return new DataTemplate(() =>
			{
				var grid = new Grid { ColumnSpacing = 2d };
				// Column definitions left at their default width share the row equally, giving
				// date, time and state a third each.
				grid.ColumnDefinitions.Add(new ColumnDefinition());
				grid.ColumnDefinitions.Add(new ColumnDefinition());
				grid.ColumnDefinitions.Add(new ColumnDefinition());

				var lblDate = new Label();
				lblDate.SetBinding(Label.TextProperty, new Binding("DateCreated", stringFormat: "{0:MMM d yyyy}"));
				lblDate.Style = this.GetResource("DetailItem") as Style;
				// No column is set, so the date stays in column 0.
				grid.Children.Add(lblDate);

				var lblTime = new Label();
				// "h:mm tt" gives a 12-hour time without a leading zero, such as "3:07 PM".
				lblTime.SetBinding(Label.TextProperty, new Binding("DateCreated", stringFormat: "{0:h:mm tt}"));
				Grid.SetColumn(lblTime, 1);
				lblTime.Style = this.GetResource("DetailItem") as Style;
				grid.Children.Add(lblTime);

				var lblState = new Label();
				// If the converter resource is missing or is not an IValueConverter, the cast
				// yields null and the raw state value is shown instead.
				lblState.SetBinding(Label.TextProperty, new Binding("State", converter: this.GetResource("ConverterTicketStateToName") as IValueConverter));
				Grid.SetColumn(lblState, 2);
				lblState.Style = this.GetResource("DetailItem") as Style;
				grid.Children.Add(lblState);

				var content = new ContentView
				{
					BackgroundColor = Color.Transparent,
					Padding = new Thickness(0d, 5d),
					Content = grid
				};

				return new ViewCell { View = content };
			});
		}
	}
}
