namespace Plugin.App.Models.Transport.Common
{
    /// <summary>
    /// Дополнительные данные об оплате.
    /// </summary>
    public abstract class PaymentAdditionalData
    {
    }
}
