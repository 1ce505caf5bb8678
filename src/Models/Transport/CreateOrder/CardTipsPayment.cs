using System;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Данные об оплате чаевых картой.
    /// </summary>
    public sealed class CardTipsPayment : TipsPayment
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CardTipsPayment"/>.
        /// </summary>
        /// <param name="sum">Сумма платежа.</param>
        /// <param name="paymentTypeId">Идентификатор типа платежа.</param>
        /// <param name="tipsTypeId">Идентификатор типа чаевых.</param>
        /// <param name="isProcessedExternally">Признак того, что обработка платежа произведена внешней системой.</param>
        /// <param name="number">Номер карты.</param>
        /// <param name="isFiscalizedExternally">Признак того, что платеж уже фискализирован.</param>
        /// <param name="isPrepay">Признак того, что оплата является предварительной.</param>
        /// <param name="customData">Произвольные дополнительные данные.</param>
        /// <param name="cardType">Тип банковской карты.</param>
        public CardTipsPayment(decimal sum, Guid paymentTypeId, Guid tipsTypeId, bool isProcessedExternally, string number, bool isFiscalizedExternally, bool isPrepay, string customData, string cardType) : base(sum, paymentTypeId, tipsTypeId, isProcessedExternally, paymentAdditionalData: null, isFiscalizedExternally, isPrepay)
        {
            // These mirror CardPayment. Card tips carry the same card number, custom data and card
            // type. Null is accepted for each, and the base always gets null additional data.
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
