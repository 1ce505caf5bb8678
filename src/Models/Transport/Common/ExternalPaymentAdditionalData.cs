using System;

namespace Plugin.App.Models.Transport.Common
{
    /// <summary>
    /// Дополнительные данные об оплате внешней платежной системой.
    /// </summary>
    public sealed class ExternalPaymentAdditionalData : PaymentAdditionalData
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ExternalPaymentAdditionalData"/>.
        /// </summary>
        /// <param name="customData">Произвольные дополнительные данные.</param>
        public ExternalPaymentAdditionalData(string customData)
        {
            // The custom data must not be null, which differs from card payments, where it is
            // optional. An empty string is accepted.
            CustomData = customData ?? throw new ArgumentNullException(nameof(customData));
        }

        /// <summary>
        /// Произвольные дополнительные данные.
        /// </summary>
        public string CustomData { get; }
    }
}
