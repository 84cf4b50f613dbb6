/*
 * Builds the row layout for a list of payment entries, each showing a bank name, an account and an
 * amount side by side. The nested selector hands out one grid-based cell template whose labels are
 * bound by property name to whatever object each row displays.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elysium
{
    public partial class PayrollView : ContentPage
    {
        class DataTemplateSelector : Xamarin.Forms.DataTemplateSelector
        {
            /// <summary>
            /// Neither item nor container is read, so every row gets the same layout, and each call
            /// builds a new DataTemplate.
            /// </summary>
            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                return new DataTemplate(() =>
                {
                    var grid = new Xamarin.Forms.Grid { Padding = new Thickness(5) };
                    // The star column takes whatever width the two fixed 90-unit columns leave.
                    // For a 400-wide grid, minus 10 for padding, the bank name gets 390 - 180 =
                    // 210.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
                    var title = new Xamarin.Forms.Label { FontSize = 11, TextColor = AccentColor };
                    // These binding paths resolve against each row's binding context. A missing
                    // property leaves the label empty.
                    title.SetBinding(Xamarin.Forms.Label.TextProperty, "BankName");
                    title.SetValue(Grid.ColumnProperty, 0);
                    title.SetValue(Grid.RowProperty, 0);
                    // Top alignment keeps the three labels level when one wraps onto extra lines.
                    title.VerticalOptions = Xamarin.Forms.LayoutOptions.Start;
                    grid.Children.Add(title);
                    var accountLabel = new Xamarin.Forms.Label { FontSize = 11, HorizontalTextAlignment = TextAlignment.End, TextColor = ValueColor };
                    accountLabel.SetValue(Grid.ColumnProperty, 1);
                    accountLabel.SetValue(Grid.RowProperty, 0);
                    accountLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "Account");
                    accountLabel.VerticalOptions = Xamarin.Forms.LayoutOptions.Start;
                    grid.Children.Add(accountLabel);
                    var amountLabel = new Xamarin.Forms.Label { FontSize = 11, HorizontalTextAlignment = TextAlignment.End, TextColor = ValueColor };
                    amountLabel.SetValue(Grid.ColumnProperty, 2);
                    amountLabel.SetValue(Grid.RowProperty, 0);
                    amountLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "Amount");
                    amountLabel.VerticalOptions = Xamarin.Forms.LayoutOptions.Start;
                    grid.Children.Add(amountLabel);

                    return new ViewCell { View = grid };
                });
            }
        }
    }
}
