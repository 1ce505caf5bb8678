using System;
using Plugin.App.Models.Transport.Common;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Данные об оплате внешней платежной системой.
    /// </summary>
    public sealed class ExternalPayment : Payment
    {
        /// <summary>
        /// Инициализирует новый эксземпляр класса <see cref="ExternalPayment"/>.
        /// </summary>
        /// <param name="sum">Сумма платежа.</param>
        /// <param name="paymentTypeId">Идентификатор типа платежа.</param>
        /// <param name="isProcessedExternally">Признак того, что обработка платежа произведена внешней системой.</param>
        /// <param name="paymentAdditionalData">Дополнительные данные.</param>
        /// <param name="isFiscalizedExternally">Признак того, что платеж уже фискализирован.</param>
        /// <param name="isPrepay">Признак того, что оплата является предварительной.</param>
        public ExternalPayment(decimal sum, Guid paymentTypeId, bool isProcessedExternally, ExternalPaymentAdditionalData paymentAdditionalData, bool isFiscalizedExternally, bool isPrepay) : base(sum, paymentTypeId, isProcessedExternally, paymentAdditionalData, isFiscalizedExternally, isPrepay)
        {
        }
    }
}
