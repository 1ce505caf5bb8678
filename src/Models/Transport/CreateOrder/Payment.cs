using System;
using System.Runtime.Serialization;
using Plugin.App.Models.Transport.Common;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Данные об оплате.
    /// </summary>
    [DataContract]
    public abstract class Payment
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Payment"/>.
        /// </summary>
        /// <param name="sum">Сумма платежа.</param>
        /// <param name="paymentTypeId">Идентификатор типа платежа.</param>
        /// <param name="isProcessedExternally">Признак того, что обработка платежа произведена внешней системой.</param>
        /// <param name="paymentAdditionalData">Дополнительные данные.</param>
        /// <param name="isFiscalizedExternally">Признак того, что платеж уже фискализирован.</param>
        /// <param name="isPrepay">Признак того, что оплата является предварительной.</param>
        protected Payment(decimal sum, Guid paymentTypeId, bool isProcessedExternally, PaymentAdditionalData paymentAdditionalData, bool isFiscalizedExternally, bool isPrepay)
        {
            // All six values are stored as given, with no checks. A zero or negative sum, an empty
            // type id, or null additional data passes through unchanged. Subclasses decide what
            // goes into PaymentAdditionalData: cash and card pass null, and external payments pass
            // their own data.
            Sum = sum;
            PaymentTypeId = paymentTypeId;
            IsProcessedExternally = isProcessedExternally;
            PaymentAdditionalData = paymentAdditionalData;
            IsFiscalizedExternally = isFiscalizedExternally;
            IsPrepay = isPrepay;
        }

        /// <summary>
        /// Идентификатор типа платежа.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid PaymentTypeId { get; }

        /// <summary>
        /// Сумма платежа.
        /// </summary>
        [DataMember(IsRequired = true)]
        public decimal Sum { get; }

        /// <summary>
        ///  Признак того, что обработка платежа произведена внешней системой.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsProcessedExternally { get; }

        /// <summary>
        /// Дополнительные данные.
        /// </summary>
        [DataMember(IsRequired = false)]
        public PaymentAdditionalData PaymentAdditionalData { get; }

        /// <summary>
        ///     Признак того, что платеж уже фискализирован.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsFiscalizedExternally { get; }

        /// <summary>
        ///     Признак того, что оплата является предварительной. В этом случае заказ фискализироваться не будет
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsPrepay { get; }
    }
}
