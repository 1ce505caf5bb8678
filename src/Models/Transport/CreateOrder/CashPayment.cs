using System;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Данные об оплате наличными.
    /// </summary>
    public sealed class CashPayment : Payment
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CashPayment"/>.
        /// </summary>
        /// <param name="sum">Сумма платежа.</param>
        /// <param name="paymentTypeId">Идентификатор типа платежа.</param>
        /// <param name="isProcessedExternally">Признак того, что обработка платежа произведена внешней системой.</param>
        /// <param name="isFiscalizedExternally">Признак того, что платеж уже фискализирован.</param>
        /// <param name="isPrepay">Признак того, что оплата является предварительной.</param>
        public CashPayment(decimal sum, Guid paymentTypeId, bool isProcessedExternally, bool isFiscalizedExternally, bool isPrepay) : base(sum, paymentTypeId, isProcessedExternally, paymentAdditionalData: null, isFiscalizedExternally, isPrepay)
        {
        }
    }
}
