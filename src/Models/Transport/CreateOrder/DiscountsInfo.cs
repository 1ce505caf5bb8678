using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Информация о скидках
    /// </summary>
    [DataContract]
    public sealed class DiscountsInfo
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DiscountsInfo"/>.
        /// </summary>
        /// <param name="card">Дисконтная карта.</param>
        /// <param name="discounts">Скидки.</param>
        public DiscountsInfo(DiscountCard card, Discount[] discounts)
        {
            // Both parts may be null. An order can carry a card without discounts, discounts
            // without a card, or neither. The array is kept by reference, not copied.
            Card = card;
            Discounts = discounts;
        }

        /// <summary>
        /// Дисконтная карта.
        /// </summary>
        [DataMember(IsRequired = false)]
        public DiscountCard Card { get; }

        /// <summary>
        /// Скидки.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Discount[] Discounts { get; }
    }
}
