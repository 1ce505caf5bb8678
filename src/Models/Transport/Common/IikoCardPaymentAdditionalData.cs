using System;

namespace Plugin.App.Models.Transport.Common
{
    /// <summary>
    /// Дополнительные данные об оплате картой iikoCard.
    /// </summary>
    public sealed class IikoCardPaymentAdditionalData : PaymentAdditionalData
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="IikoCardPaymentAdditionalData"/>.
        /// </summary>
        /// <param name="cardNumber">Номер карты, с которой списываются деньги (внутренний номер, используемый в базе данных RMS).</param>
        /// <param name="cardTrack">Полный идентификатор карты.</param>
        public IikoCardPaymentAdditionalData(string cardNumber, string cardTrack)
        {
            // The card number must not be null, but the track may be. An empty number is still
            // accepted.
            CardNumber = cardNumber ?? throw new ArgumentNullException(nameof(cardNumber));
            CardTrack = cardTrack;
        }

        /// <summary>
        /// Номер карты, с которой списываются деньги (внутренний номер, используемый в базе данных RMS).
        /// </summary>
        public string CardNumber { get; }

        /// <summary>
        /// Полный идентификатор карты.
        /// </summary>
        public string CardTrack { get; }
    }
}
