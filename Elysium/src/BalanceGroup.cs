namespace Elysium
{
    /// <summary>
    /// One row of the balances page: the used and available hours of one type, added up over the
    /// service's rows of that type.
    /// </summary>
    public class BalanceGroup
    {
        public BalanceGroup(string productType, decimal usageHours, decimal availableHours)
        {
            Product_Type = productType;
            Usage_Hours = usageHours;
            Available_Hours = availableHours;
        }

        public string Product_Type { get; set; }
        public decimal Usage_Hours { get; set; }
        public decimal Available_Hours { get; set; }

        // The names Balances.xaml binds.
        public string Name { get { return Product_Type; } }
        public decimal UsageHours { get { return Usage_Hours; } }
        public decimal AvailableHours { get { return Available_Hours; } }
    }
}
