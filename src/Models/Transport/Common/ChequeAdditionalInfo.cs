using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.Common
{
    /// <summary>
    /// Дополнительная информация для печати в чеке.
    /// </summary>
    [DataContract]
    public sealed class ChequeAdditionalInfo
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ChequeAdditionalInfo"/>.
        /// </summary>
        /// <param name="needReceipt">Признак необходимости печати чека покупателю.</param>
        /// <param name="phone">Телефон для отправки чека покупателю по СМС.</param>
        /// <param name="email">Электронная почта для отправки чека покупателю по почте.</param>
        /// <param name="retailAddress">Адрес проведения расчетов (приложение 3 к п.4.2.2 Методических рекомендаций).</param>
        /// <param name="settlementPlace">Место совершения расчетов (приложение 3 к п.4.2.2 Методических рекомендаций).</param>
        /// <param name="isInternetPayment">Признак оплаты через интернет.</param>
        public ChequeAdditionalInfo(bool needReceipt, string phone, string email, string retailAddress, string settlementPlace, bool isInternetPayment)
        {
            // Nothing is validated. Phone and email are optional targets for sending the receipt.
            // The two address strings are passed through for the fiscal receipt.
            NeedReceipt = needReceipt;
            Phone = phone;
            Email = email;
            RetailAddress = retailAddress;
            SettlementPlace = settlementPlace;
            IsInternetPayment = isInternetPayment;
        }

        /// <summary>
        /// Признак необходимости печати чека покупателю.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool NeedReceipt { get; }

        /// <summary>
        /// Телефон для отправки чека покупателю по СМС.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Phone { get; }

        /// <summary>
        /// Электронная почта для отправки чека покупателю по почте.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Email { get; }

        /// <summary>
        /// Адрес проведения расчетов (приложение 3 к п.4.2.2 Методических рекомендаций).
        /// </summary>
        [DataMember(IsRequired = false)]
        public string RetailAddress { get; }

        /// <summary>
        /// Место совершения расчетов (приложение 3 к п.4.2.2 Методических рекомендаций).
        /// </summary>
        [DataMember(IsRequired = false)]
        public string SettlementPlace { get; }

        /// <summary>
        /// Признак оплаты через интернет.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsInternetPayment { get; }
    }
}
