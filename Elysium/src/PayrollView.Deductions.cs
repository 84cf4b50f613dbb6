/*
 * Builds the row template for a payroll deductions list, with one cell per deduction showing its
 * name, its amount for the period and its year-to-date amount. Each label binds by property name
 * to the row item, and PayrollViewData supplies those three string properties.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elysium
{
    public partial class PayrollView : ContentPage
    {
        /// <summary>
        /// Each call builds a new cell, and its labels bind to whatever item becomes the cell's
        /// BindingContext.
        /// </summary>
        private static ViewCell CreateDeductionCell()
        {
            Grid grid = new Grid()
            {
                Padding = new Thickness(5)
            };
            // The name column takes the width left after the two fixed 90-unit amount columns: a
            // 300-wide row less 10 padding, 180 and two default 6-unit column gaps leaves 98.
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(90) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(90) });

            Label deductionLabel = new Label()
            {
                FontSize = 11,
                TextColor = AccentColor,
                VerticalOptions = LayoutOptions.Start
            };
            // Binding paths are plain strings, so renaming a PayrollViewData property leaves its
            // label empty without any compile error.
            deductionLabel.SetBinding(Label.TextProperty, "Deduction");
            Grid.SetColumn(deductionLabel, 0);
            Grid.SetRow(deductionLabel, 0);
            grid.Children.Add(deductionLabel);

            // The amount labels are end-aligned so figures line up down both fixed-width columns.
            Label periodLabel = new Label()
            {
                FontSize = 11,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = ValueColor,
                VerticalOptions = LayoutOptions.Start
            };
            periodLabel.SetBinding(Label.TextProperty, "Period");
            Grid.SetColumn(periodLabel, 1);
            Grid.SetRow(periodLabel, 0);
            grid.Children.Add(periodLabel);

            Label ytdLabel = new Label()
            {
                FontSize = 11,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = ValueColor,
                VerticalOptions = LayoutOptions.Start
            };
            ytdLabel.SetBinding(Label.TextProperty, "Ytd");
            Grid.SetColumn(ytdLabel, 2);
            Grid.SetRow(ytdLabel, 0);
            grid.Children.Add(ytdLabel);

            return new ViewCell()
            {
                View = grid
            };
        }

        /// <summary>
        /// Every value is a string, so the amounts appear exactly as the caller formatted them.
        /// </summary>
        public class PayrollViewData
        {
            public string Deduction { get; set; }
            public string Period { get; set; }
            public string Ytd { get; set; }
        }
    }
}
