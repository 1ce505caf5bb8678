using System;
using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Скидка (iikoFront).
    /// </summary>
    [DataContract]
    public sealed class RmsDiscount : Discount
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="RmsDiscount"/>.
        /// </summary>
        /// <param name="discountTypeId">Идентфикатор типа скидки или наценки.</param>
        /// <param name="sum">Сумма скидки или наценки.</param>
        /// <param name="selectivePositions">Идентификаторы позиций в чеке, на которые распространяется скидка или наценка.</param>
        public RmsDiscount(Guid discountTypeId, decimal sum, Guid[] selectivePositions)
        {
            // Sum and SelectivePositions are optional members. A null or empty positions array is
            // stored as is. The sum is not checked for sign, so a single type can hold either a
            // discount or a markup.
            DiscountTypeId = discountTypeId;
            Sum = sum;
            SelectivePositions = selectivePositions;
        }

        /// <summary>
        /// Идентфикатор типа скидки или наценки.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid DiscountTypeId { get; }

        /// <summary>
        /// Сумма скидки или наценки.
        /// </summary>
        [DataMember(IsRequired = false)]
        public decimal Sum { get; }

        /// <summary>
        /// Идентификаторы позиций в чеке, на которые распространяется скидка или наценка.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Guid[] SelectivePositions { get; }
    }
}
