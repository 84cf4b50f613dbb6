namespace Elysium
{
    /// <summary>
    /// The captions a payroll statement shows while it loads.
    /// </summary>
    public class LoadingLabel
    {
        public string PaymentDateLabel { get; } = "Loading date...";
        public string TotalNetLabel { get; } = "Loading amount...";
        public string PayrollPeriodLabel { get; } = "Loading period...";
        public string PayRate { get; } = "Loading rate...";
    }
}
