using System;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Данные об оплате картой.
    /// </summary>
    public sealed class CardPayment : Payment
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CardPayment"/>.
        /// </summary>
        /// <param name="sum">Сумма платежа.</param>
        /// <param name="paymentTypeId">Идентификатор типа платежа.</param>
        /// <param name="isProcessedExternally">Признак того, что обработка платежа произведена внешней системой.</param>
        /// <param name="number">Номер карты.</param>
        /// <param name="isFiscalizedExternally">Признак того, что платеж уже фискализирован.</param>
        /// <param name="isPrepay">Признак того, что оплата является предварительной.</param>
        /// <param name="customData">Произвольные дополнительные данные.</param>
        /// <param name="cardType">Тип банковской карты.</param>
        public CardPayment(decimal sum, Guid paymentTypeId, bool isProcessedExternally, string number, bool isFiscalizedExternally, bool isPrepay, string customData, string cardType) : base(sum, paymentTypeId, isProcessedExternally, paymentAdditionalData: null, isFiscalizedExternally, isPrepay)
        {
            // Number, custom data and card type are all optional. Null and empty strings are
            // stored as they are. The base always receives null additional data, so card details
            // live only in these three properties.
            Number = number;
            CustomData = customData;
            CardType = cardType;
        }

        /// <summary>
        /// Номер карты, с которой списываются деньги.
        /// </summary>
        public string Number { get; }
        
        /// <summary>
        ///     Произвольные дополнительные данные
        /// </summary>
        public string CustomData { get; }
        
        /// <summary>
        ///     Тип банковской карты
        /// </summary>
        public string CardType { get; }
    }
}
