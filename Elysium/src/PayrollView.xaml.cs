/*
 * Builds a payroll statement page entirely in code and fills it from the data service.
 * InitializeComponent creates a header with back controls, a summary grid, and earnings,
 * deductions and payments lists, each wrapped in a sized container above a totals row. An activity
 * indicator is placed in the same root grid as the scrolling content, on top of it. The record
 * constructor shows loading captions, reveals the indicator and sets UpdateIndicatorCommand to
 * hide it. It then starts LoadPayroll, which fills the labels and passes each list to ShowRows.
 * Back invokes returnHandler and then pops the modal page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Elysium
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayrollView : ContentPage
    {
        /// <summary>
        /// Same hex as ColorTheme.OnButtonRelease, so the Android back control returns to the
        /// header colour when released.
        /// </summary>
        private static readonly Color AccentColor = Color.FromHex("#0D6E9E");
        private static readonly Color ValueColor = Color.FromHex("#7F7F7F");

        /// <summary>
        /// All of these are assigned in InitializeComponent. SetText, ShowRows, LoadPayroll and the
        /// press handlers read them, so those must run only after the layout is built.
        /// </summary>
        private Button btnBack;
        private Button btnBackiOS;
        private Image btnBackAndroid;
        private Label txtPaymentDate;
        private Label txtPaymentAmount;
        private Label txtPayrollPeriod;
        private Label txtPayRate;
        private ListView lstEarnings;
        private Grid rowHeightEarnings;
        private Label lblTotalEarningPeriod;
        private Label lblTotalEarningYtd;
        private ListView lstDeductions;
        private Grid rowHeightDeductions;
        private Label lblTotalDeductionPeriod;
        private Label lblTotalDeductionYtd;
        private ListView lstBanks;
        private Grid rowHeightBanks;
        private Label lblTotalBankAmount;
        private ActivityIndicator actIndicator;

        /// <summary>
        /// Stays null when the parameterless constructor is used; Back_Clicked tolerates that
        /// through a null-conditional call.
        /// </summary>
        private EventHandler returnHandler;

        /// <summary>
        /// Builds the layout only and loads no data. Both platform back controls keep IsVisible
        /// false, leaving the text button btnBack as the only back control.
        /// </summary>
        public PayrollView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows one statement of the list; back calls returnHandler before the page closes.
        /// </summary>
        public PayrollView(PayrollRecord record, EventHandler returnHandler) : this()
        {
            this.returnHandler = returnHandler;
            // Exactly one of the two image back controls is shown, placed in the 40-unit first
            // header column. btnBack spans both header columns and stays visible on either
            // platform.
            if (Device.RuntimePlatform == Device.iOS)
                btnBackiOS.IsVisible = true;
            else
                btnBackAndroid.IsVisible = true;

            // Puts the "Loading ..." captions into the summary labels; LoadPayroll overwrites them
            // once the statement arrives.
            SetText();
            // The indicator was created with IsRunning true but hidden, so this visibility flag
            // alone controls whether it shows.
            actIndicator.IsVisible = true;
            // Must be assigned before LoadPayroll reaches CallPayrollMethod, which executes it.
            // LoadPayroll's first await returns control here, so this constructor finishes before
            // any data is read.
            UpdateIndicatorCommand = new Command(() => actIndicator.IsVisible = false);
            LoadPayroll(record);
        }

        /// <summary>
        /// Yields first so the loading captions and the indicator render before the statement is
        /// read, synchronously, from the service.
        /// </summary>
        private async void LoadPayroll(PayrollRecord record)
        {
            await Task.Delay(100);
            // The call runs on the UI thread after the delay, so the page stays unresponsive until
            // the statement returns.
            var payroll = DataServices.GetEmployeePayroll(App.UserConnected.Login, App.UserConnected.UserId, App.UserConnected.ConnectionString, record.PayrollId);

            txtPaymentDate.Text = payroll.PaymentDate;
            txtPaymentAmount.Text = payroll.PaymentAmount;
            txtPayrollPeriod.Text = payroll.PayrollPeriod;
            txtPayRate.Text = payroll.PayRate;
            lblTotalEarningPeriod.Text = payroll.TotalEarningPeriod;
            lblTotalEarningYtd.Text = payroll.TotalEarningYtd;
            lblTotalDeductionPeriod.Text = payroll.TotalDeductionPeriod;
            lblTotalDeductionYtd.Text = payroll.TotalDeductionYtd;
            lblTotalBankAmount.Text = payroll.TotalBankAmount;

            // A null collection becomes an empty array so ShowRows can read Count. With no rows
            // the container height becomes 0 * 30 + 10 = 10.
            ShowRows(lstDeductions, rowHeightDeductions, payroll.Deductions ?? new PayrollDeduction[0]);
            ShowRows(lstBanks, rowHeightBanks, payroll.Payments ?? new PayrollBank[0]);
            // Earnings are loaded last, through CallPayrollMethod, because it also hides the
            // indicator. The indicator therefore stays up until every section is filled.
            CallPayrollMethod(new List<Payroll>(payroll.Earnings ?? new Payroll[0]));
        }

        /// <summary>
        /// Lists sit in a ScrollView, so each container is sized to its rows: 4 rows at 30 give
        /// 4 * 30 + 10 = 130.
        /// </summary>
        private static void ShowRows(ListView list, Grid container, ICollection rows)
        {
            list.ItemsSource = rows;
            // Earnings rows are 50 high, so 3 earnings give 3 * 50 + 10 = 160.
            container.HeightRequest = (rows.Count * list.RowHeight) + 10;
        }

        /// <summary>
        /// Replaces a XAML-generated InitializeComponent with the same name, so the constructors
        /// call it as they would call generated code.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.White;

            var header = new Grid { BackgroundColor = AccentColor };
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = 40 });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.RowDefinitions.Add(new RowDefinition { Height = 56 });

            btnBack = new Button
            {
                Text = "",
                TextColor = Color.White,
                BackgroundColor = AccentColor,
                BorderRadius = 0
            };
            btnBack.Clicked += Back_Clicked;
            btnBack.Pressed += OnButtonPressed;
            btnBack.Released += OnButtonReleased;
            Grid.SetColumnSpan(btnBack, 2);
            header.Children.Add(btnBack);

            btnBackiOS = new Button
            {
                Image = "btn_previous.png",
                BackgroundColor = AccentColor,
                BorderRadius = 0,
                IsVisible = false
            };
            btnBackiOS.Clicked += Back_Clicked;
            header.Children.Add(btnBackiOS, 0, 0);

            btnBackAndroid = new Image
            {
                Source = "btn_previous.png",
                BackgroundColor = AccentColor,
                Margin = new Thickness(5),
                IsVisible = false
            };
            var backTap = new TapGestureRecognizer();
            backTap.Tapped += Back_Clicked;
            btnBackAndroid.GestureRecognizers.Add(backTap);
            header.Children.Add(btnBackAndroid, 0, 0);

            var summary = CreateSectionGrid(Color.White, GridLength.Star, GridLength.Star);
            summary.RowDefinitions.Add(new RowDefinition { Height = 12 });
            summary.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            summary.RowDefinitions.Add(new RowDefinition { Height = 5 });
            summary.RowDefinitions.Add(new RowDefinition { Height = 12 });
            summary.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            txtPaymentDate = CreateLabel("", ValueColor);
            txtPaymentAmount = CreateLabel("", ValueColor, alignEnd: true);
            txtPayrollPeriod = CreateLabel("", ValueColor);
            txtPayRate = CreateLabel("", ValueColor, alignEnd: true);

            summary.Children.Add(CreateLabel("PAYMENT DATE", AccentColor), 0, 0);
            summary.Children.Add(txtPaymentDate, 0, 1);
            summary.Children.Add(CreateLabel("PAYMENT AMOUNT", AccentColor, alignEnd: true), 1, 0);
            summary.Children.Add(txtPaymentAmount, 1, 1);
            summary.Children.Add(CreateLabel("PAYROLL PERIOD", AccentColor), 0, 3);
            summary.Children.Add(txtPayrollPeriod, 0, 4);
            summary.Children.Add(CreateLabel("PAY RATE", AccentColor, alignEnd: true), 1, 3);
            summary.Children.Add(txtPayRate, 1, 4);

            lstEarnings = CreateList(50, CreatePayrollItemTemplate());
            rowHeightEarnings = CreateListContainer(lstEarnings);

            lblTotalEarningPeriod = CreateLabel("", AccentColor, bold: true, alignEnd: true);
            lblTotalEarningYtd = CreateLabel("", AccentColor, bold: true, alignEnd: true);
            var earningTotals = CreateSectionGrid(null, GridLength.Star, 90, 90);
            AddBand(earningTotals, Color.WhiteSmoke);
            earningTotals.Children.Add(lblTotalEarningPeriod, 1, 0);
            earningTotals.Children.Add(lblTotalEarningYtd, 2, 0);

            lstDeductions = CreateList(30, new DataTemplate(CreateDeductionCell));
            rowHeightDeductions = CreateListContainer(lstDeductions);

            lblTotalDeductionPeriod = CreateLabel("", AccentColor, bold: true, alignEnd: true);
            lblTotalDeductionYtd = CreateLabel("", AccentColor, bold: true, alignEnd: true);
            var deductionTotals = CreateSectionGrid(Color.White, GridLength.Star, 90, 90);
            AddBand(deductionTotals, Color.WhiteSmoke);
            deductionTotals.Children.Add(lblTotalDeductionPeriod, 1, 0);
            deductionTotals.Children.Add(lblTotalDeductionYtd, 2, 0);

            lstBanks = CreateList(30, new DataTemplateSelector());
            rowHeightBanks = CreateListContainer(lstBanks);

            lblTotalBankAmount = CreateLabel("", AccentColor, bold: true, alignEnd: true);
            var bankTotals = CreateSectionGrid(Color.White, GridLength.Star, 90, 90);
            AddBand(bankTotals, Color.WhiteSmoke);
            bankTotals.Children.Add(lblTotalBankAmount, 2, 0);

            var details = new StackLayout();
            details.Children.Add(summary);
            details.Children.Add(CreateSectionHeader("EARNINGS", "PERIOD", "YTD"));
            details.Children.Add(rowHeightEarnings);
            details.Children.Add(earningTotals);
            details.Children.Add(CreateSectionHeader("DEDUCTIONS", "PERIOD", "YTD"));
            details.Children.Add(rowHeightDeductions);
            details.Children.Add(deductionTotals);
            details.Children.Add(CreateSectionHeader("PAYMENTS", "ACCOUNT", "AMOUNT"));
            details.Children.Add(rowHeightBanks);
            details.Children.Add(bankTotals);

            var pageLayout = new StackLayout();
            pageLayout.Children.Add(header);
            pageLayout.Children.Add(new ScrollView { Content = details });

            actIndicator = new ActivityIndicator
            {
                IsRunning = true,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center,
                Color = AccentColor
            };

            var root = new Grid
            {
                Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 18, 0, 0) : new Thickness(0)
            };
            root.Children.Add(pageLayout);
            root.Children.Add(actIndicator);

            Content = root;
        }

        /// <summary>
        /// Builds a grid with 5-unit padding and one column per width, in order. A null background
        /// leaves the grid's default, so the page's white shows through.
        /// </summary>
        private static Grid CreateSectionGrid(Color? background, params GridLength[] columns)
        {
            var grid = new Grid { Padding = new Thickness(5) };
            if (background.HasValue)
            {
                grid.BackgroundColor = background.Value;
            }
            foreach (var width in columns)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });
            }
            return grid;
        }

        /// <summary>
        /// Adds a one-space label spanning three columns as a coloured strip behind the row. The -5
        /// margin cancels the section grid's 5-unit padding so the colour reaches the edges. It is
        /// added before the row's labels, so it draws beneath them.
        /// </summary>
        private static void AddBand(Grid grid, Color color)
        {
            var band = new Label
            {
                Text = " ",
                BackgroundColor = color,
                Margin = new Thickness(-5)
            };
            Grid.SetColumnSpan(band, 3);
            grid.Children.Add(band);
        }

        private static Grid CreateSectionHeader(string title, string middleCaption, string lastCaption)
        {
            var grid = CreateSectionGrid(Color.White, GridLength.Star, 90, 90);
            AddBand(grid, Color.LightGray);
            grid.Children.Add(CreateLabel(title, AccentColor, bold: true), 0, 0);
            grid.Children.Add(CreateLabel(middleCaption, AccentColor, alignEnd: true), 1, 0);
            grid.Children.Add(CreateLabel(lastCaption, AccentColor, alignEnd: true), 2, 0);
            return grid;
        }

        private static Label CreateLabel(string text, Color textColor, bool bold = false, bool alignEnd = false)
        {
            return new Label
            {
                Text = text,
                TextColor = textColor,
                FontSize = 11,
                FontAttributes = bold ? FontAttributes.Bold : FontAttributes.None,
                HorizontalTextAlignment = alignEnd ? TextAlignment.End : TextAlignment.Start
            };
        }

        /// <summary>
        /// Lists are disabled and non-selectable, so rows are display-only and cannot be tapped.
        /// Row height is fixed per list (50 for earnings, 30 for the others).
        /// </summary>
        private static ListView CreateList(int rowHeight, DataTemplate itemTemplate)
        {
            return new ListView
            {
                SelectionMode = ListViewSelectionMode.None,
                IsEnabled = false,
                RowHeight = rowHeight,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = itemTemplate
            };
        }

        /// <summary>
        /// Wraps a list in a white grid. Its reference is kept in a rowHeight field so the list's
        /// visible height can be set from outside.
        /// </summary>
        private static Grid CreateListContainer(ListView list)
        {
            var container = new Grid { BackgroundColor = Color.White };
            container.Children.Add(list);
            return container;
        }

        private void OnMenuClicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The page is shown modally, so back tells the list and pops the modal stack. The returned
        /// task is not awaited.
        /// </summary>
        private void Back_Clicked(object sender, EventArgs e)
        {
            // The handler runs while this page is still on the modal stack, before the pop begins.
            returnHandler?.Invoke(this, EventArgs.Empty);
            Navigation.PopModalAsync();
        }
    }
}
