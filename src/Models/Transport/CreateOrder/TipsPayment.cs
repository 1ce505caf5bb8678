using System;
using System.Runtime.Serialization;
using Plugin.App.Models.Transport.Common;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Данные об оплате чаевых.
    /// </summary>
    [DataContract]
    public abstract class TipsPayment : Payment
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="TipsPayment"/>.
        /// </summary>
        /// <param name="sum">Сумма платежа.</param>
        /// <param name="paymentTypeId">Идентификатор типа платежа.</param>
        /// <param name="tipsTypeId">Идентификатор типа чаевых.</param>
        /// <param name="isProcessedExternally">Признак того, что обработка платежа произведена внешней системой.</param>
        /// <param name="paymentAdditionalData">Дополнительные данные.</param>
        /// <param name="isFiscalizedExternally">Признак того, что платеж уже фискализирован.</param>
        /// <param name="isPrepay">Признак того, что оплата является предварительной.</param>
        protected TipsPayment(decimal sum, Guid paymentTypeId, Guid tipsTypeId, bool isProcessedExternally, PaymentAdditionalData paymentAdditionalData, bool isFiscalizedExternally, bool isPrepay) : base(sum, paymentTypeId, isProcessedExternally, paymentAdditionalData, isFiscalizedExternally, isPrepay)
        {
            // The tips type id is kept apart from the payment type id. A tip therefore carries two
            // ids: how it was paid, and which kind of tip it is. Neither is checked for being
            // empty.
            TipsTypeId = tipsTypeId;
        }

        /// <summary>
        /// Идентификатор типа чаевых.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid TipsTypeId { get; }
    }
}
