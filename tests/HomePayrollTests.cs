using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace Elysium.Tests
{
    /// <summary>Jobs 7, 17 and 18: Home (balances), the payroll statements and one statement.</summary>
    public class HomePayrollTests : AppTest
    {
        static readonly CultureInfo Us = CultureInfo.GetCultureInfo("en-US");

        [Fact]
        public void Home_shows_one_row_a_type_with_its_rows_added_up_and_picking_a_month_reloads()
        {
            SignIn("jsmith", "Smith1");
            Assert.Equal(new[] { "#1 Vacation | Available | 80 | Used | 24", "#2 Sick | Available | 36 | Used | 4" }, Rows);

            // The date command picks a day of last month, and that month's balances replace the
            // list.
            Do("date " + DateTime.Today.AddMonths(-1).ToString("MM/dd/yyyy", Us));
            Assert.Equal(new[] { "#1 Vacation | Available | 72 | Used | 8", "#2 Sick | Available | 40 | Used | 0" }, Rows);

            Do("refresh");
            Assert.Equal(2, Rows.Length);
            // Once the pull to refresh has finished, the list must no longer be marked as
            // refreshing.
            Assert.False(Top.FindByName<ListView>("listView").IsRefreshing);
        }

        [Fact]
        public void A_month_without_balances_opens_the_empty_page_and_back_stays_on_home()
        {
            SignIn("jsmith", "Smith1");
            // Three months back has no balances in the seed data, which sends the app to BackPage
            // with the empty message.
            Do("date " + DateTime.Today.AddMonths(-3).ToString("MM/dd/yyyy", Us));
            Assert.IsType<BackPage>(Top);
            Assert.Contains("There is no information to show.", Screen);

            Do("tap btnBackAndroid");
            Assert.IsType<Elysium.Balances>(Top);
        }

        [Fact]
        public void Payroll_lists_the_years_statements_and_the_toolbar_steps_only_to_years_with_statements()
        {
            SignIn("jsmith", "Smith1");
            Do("tap Payroll");
            // The toolbar keeps two items and blanks the text of a step that has no statements;
            // this year has no next year.
            Assert.Equal(new[] { "Previous Year", "" }, Top.ToolbarItems.Select(t => t.Text));
            Assert.Equal($"#1 {DateTime.Today.ToString("ddd MM/dd/yyyy", Us)} | Gross | $2,150.00 | Net | $1,620.02 | 84.00", Rows[0]);

            Do("tap Previous Year");
            // The newest statement of last year is dated December 31.
            var lastYear = new DateTime(DateTime.Today.Year - 1, 12, 31);
            Assert.Equal($"#1 {lastYear.ToString("ddd MM/dd/yyyy", Us)} | Gross | $2,225.00 | Net | $1,676.54 | 86.00", Rows[0]);
            Assert.Equal(new[] { "", "Next Year" }, Top.ToolbarItems.Select(t => t.Text));

            Do("tap Next Year");
            Assert.Equal(new[] { "Previous Year", "" }, Top.ToolbarItems.Select(t => t.Text));
        }

        [Fact]
        public void A_statement_shows_every_section_and_back_returns_to_the_list_without_reloading()
        {
            SignIn("jsmith", "Smith1");
            Do("tap Payroll");
            // Sums the Gross column of this year's rows: splitting "#1 date | Gross | $2,150.00 |
            // Net | ..." on '|' puts the amount at index 2, which is parsed as en-US currency.
            var grossThisYear = Rows.Sum(r => decimal.Parse(r.Split('|')[2].Trim(), NumberStyles.Currency, Us));
            var list = Top.FindByName<ListView>("listView");
            // Kept so that, after going back, the list can be shown to hold the same collection
            // and not to have reloaded.
            var statements = list.ItemsSource;

            Do("row 1");
            Assert.IsType<PayrollView>(Top);
            var screen = Screen;
            // The amounts tie together: 2,000.00 + 150.00 make the gross of 2,150.00, 529.98 is
            // the gross minus the net of 1,620.02, and the net is paid as 1,296.02 + 324.00 to two
            // accounts.
            foreach (var shown in new[] { DateTime.Today.ToString("MM/dd/yyyy", Us), "$1,620.02", DateTime.Today.AddDays(-19).ToString("MM/dd/yyyy", Us) + " - ", "$25.00",
                "#1 Regular | 80.00 | $2,000.00 |", "#2 Overtime | 4.00 | $150.00 |", "#1 Federal Income Tax | $258.00 |", "#4 401(k) | $107.50 |",
                "#1 First National Bank | ****1234 | $1,296.02", "#2 Credit Union | ****9876 | $324.00", "$2,150.00", grossThisYear.ToString("C", Us), "$529.98" })
                Assert.Contains(shown, screen);

            Do("tap btnBackAndroid");
            Assert.IsType<Payrolls>(Top);
            Assert.Same(statements, list.ItemsSource);
            Assert.Null(list.SelectedItem);
        }
    }
}
