using System;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Данные об оплате чаевых наличными.
    /// </summary>
    public sealed class CashTipsPayment : TipsPayment
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CashTipsPayment"/>.
        /// </summary>
        /// <param name="sum">Сумма платежа.</param>
        /// <param name="paymentTypeId">Идентификатор типа платежа.</param>
        /// <param name="tipsTypeId">Идентификатор типа чаевых.</param>
        /// <param name="isProcessedExternally">Признак того, что обработка платежа произведена внешней системой.</param>
        /// <param name="isFiscalizedExternally">Признак того, что платеж уже фискализирован.</param>
        /// <param name="isPrepay">Признак того, что оплата является предварительной.</param>
        public CashTipsPayment(decimal sum, Guid paymentTypeId, Guid tipsTypeId, bool isProcessedExternally, bool isFiscalizedExternally, bool isPrepay) : base(sum, paymentTypeId, tipsTypeId, isProcessedExternally, paymentAdditionalData: null, isFiscalizedExternally, isPrepay)
        {
        }
    }
}
