/*
 * Shows payroll data on the page: header texts come from a fresh LoadingLabel, and a list of
 * Payroll records goes to ShowRows with the earnings list and its row height. After that, the
 * loading indicator's command runs if the indicator is still spinning. Each earnings row is built
 * in code as a two-row grid. On Android the back button changes colour while pressed.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;

namespace Elysium
{
	public partial class PayrollView : ContentPage
	{
		/// <summary>
		/// Only this class reads the command, so callers must assign it before CallPayrollMethod
		/// runs while actIndicator is spinning.
		/// </summary>
		public Command UpdateIndicatorCommand { private get; set; }
		public void SetText()
        {
			LoadingLabel loadinglabels = new LoadingLabel();
			txtPaymentDate.Text = loadinglabels.PaymentDateLabel;
			txtPaymentAmount.Text = loadinglabels.TotalNetLabel;
			txtPayrollPeriod.Text = loadinglabels.PayrollPeriodLabel;
			txtPayRate.Text = loadinglabels.PayRate;
        }

		public void CallPayrollMethod(List<Payroll> payrolls)
        {
			try
			{
				AssignListViewValue (payrolls);
			}
			catch(Exception)
			{
			}
			finally
			{
				// The finally block runs whether or not rendering threw, so a running indicator is
				// always told to update.
				if (actIndicator.IsRunning)
				{
					UpdateIndicatorCommand.Execute(null);
				}
			}
		}

		void AssignListViewValue(List<Payroll> payrolls)
		{
			ShowRows(lstEarnings, rowHeightEarnings, payrolls);
		}

		/// <summary>
		/// Column 0 stretches and columns 1 and 2 are 90 units wide each. Row 0 holds only the
		/// earning name, and row 1 holds hours, period and year-to-date values.
		/// </summary>
		private static DataTemplate CreatePayrollItemTemplate()
		{
			return new DataTemplate(() =>
			{
				Grid grid = new Grid { Padding = new Thickness(5) };
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

				Label earningLabel = new Label
				{
					FontSize = 11,
					TextColor = AccentColor,
					VerticalOptions = LayoutOptions.Start
				};
				// Binding paths are property names looked up on each row's bound item.
				earningLabel.SetBinding(Label.TextProperty, "Earning");
				Grid.SetColumn(earningLabel, 0);
				Grid.SetRow(earningLabel, 0);
				grid.Children.Add(earningLabel);

				Label hoursLabel = new Label
				{
					FontSize = 11,
					VerticalOptions = LayoutOptions.Start,
					TextColor = ValueColor
				};
				hoursLabel.SetBinding(Label.TextProperty, "Hours");
				Grid.SetColumn(hoursLabel, 0);
				Grid.SetRow(hoursLabel, 1);
				grid.Children.Add(hoursLabel);

				Label periodLabel = new Label
				{
					FontSize = 11,
					HorizontalTextAlignment = TextAlignment.End,
					VerticalOptions = LayoutOptions.Start,
					TextColor = ValueColor
				};
				periodLabel.SetBinding(Label.TextProperty, "Period");
				Grid.SetColumn(periodLabel, 1);
				Grid.SetRow(periodLabel, 1);
				grid.Children.Add(periodLabel);

				Label ytdLabel = new Label
				{
					FontSize = 11,
					HorizontalTextAlignment = TextAlignment.End,
					VerticalOptions = LayoutOptions.Start,
					TextColor = ValueColor
				};
				ytdLabel.SetBinding(Label.TextProperty, "Ytd");
				Grid.SetColumn(ytdLabel, 2);
				Grid.SetRow(ytdLabel, 1);
				grid.Children.Add(ytdLabel);

				return new ViewCell { View = grid };
			});
		}

		void OnButtonPressed(object sender, System.EventArgs e)
        {
			// Other platforms get no colour change, so the button keeps its colour.
			if(Device.RuntimePlatform == Device.Android)
            {
				btnBackAndroid.BackgroundColor = ColorTheme.OnButtonPress;
			}            
        }

		void OnButtonReleased(object sender, System.EventArgs e)
        {
			if (Device.RuntimePlatform == Device.Android)
			{
				btnBackAndroid.BackgroundColor = ColorTheme.OnButtonRelease;
			}
		}
	}
}
