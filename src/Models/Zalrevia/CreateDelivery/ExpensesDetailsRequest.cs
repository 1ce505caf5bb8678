namespace Plugin.App.Models.Zalrevia.CreateDelivery
{
    /// <summary>
    /// Part of the delivery payload that is received but not read.
    /// </summary>
    public sealed class ExpensesDetailsRequest
    {
    }
}
