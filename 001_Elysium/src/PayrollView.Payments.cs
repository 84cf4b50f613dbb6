using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elysium
{
    public partial class PayrollView : ContentPage
    {
        class DataTemplateSelector : Xamarin.Forms.DataTemplateSelector
        {
            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                // Every item gets the same row layout; the item itself is not examined.
                return new DataTemplate(() =>
                {
                    var grid = new Xamarin.Forms.Grid { Padding = new Thickness(5) };
                    // The bank name takes what remains after two fixed 90-unit columns: on a
                    // 360-wide row, 360 - 10 padding - 180 - 12 default spacing = 158.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
                    var title = new Xamarin.Forms.Label { FontSize = 11, TextColor = Xamarin.Forms.Color.FromHex("#0D6E9E") };
                    // Bound by property name; an item without that property leaves the label
                    // empty.
                    title.SetBinding(Xamarin.Forms.Label.TextProperty, "BankName");
                    title.SetValue(Grid.ColumnProperty, 0);
                    title.SetValue(Grid.RowProperty, 0);
                    title.VerticalOptions = Xamarin.Forms.LayoutOptions.Start;
                    grid.Children.Add(title);
                    var value1 = new Xamarin.Forms.Label { FontSize = 11, HorizontalTextAlignment = TextAlignment.End, TextColor = Xamarin.Forms.Color.FromHex("#7F7F7F") };
                    value1.SetValue(Grid.ColumnProperty, 1);
                    value1.SetValue(Grid.RowProperty, 0);
                    value1.SetBinding(Xamarin.Forms.Label.TextProperty, "Account");
                    value1.VerticalOptions = Xamarin.Forms.LayoutOptions.Start;
                    grid.Children.Add(value1);
                    var value2 = new Xamarin.Forms.Label { FontSize = 11, HorizontalTextAlignment = TextAlignment.End, TextColor = Xamarin.Forms.Color.FromHex("#7F7F7F") };
                    value2.SetValue(Grid.ColumnProperty, 2);
                    value2.SetValue(Grid.RowProperty, 0);
                    value2.SetBinding(Xamarin.Forms.Label.TextProperty, "Amount");
                    value2.VerticalOptions = Xamarin.Forms.LayoutOptions.Start;
                    grid.Children.Add(value2);

                    return new ViewCell { View = grid };
                });
            }
        }
    }
}
