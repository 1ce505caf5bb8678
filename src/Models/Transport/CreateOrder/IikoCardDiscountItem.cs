using System;
using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Позиция чека, на которую распространяются скидки определенной программы.
    /// </summary>
    [DataContract]
    public sealed class IikoCardDiscountItem
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="IikoCardDiscountItem"/>.
        /// </summary>
        /// <param name="positionId">Идентификатор позиции в чеке.</param>
        /// <param name="sum">Сумма скидки.</param>
        /// <param name="amount">Размер скидки.</param>
        public IikoCardDiscountItem(Guid positionId, decimal sum, decimal amount)
        {
            // Sum and amount are separate values and are stored without checks. Zero and negative
            // values pass. Positions are matched only by their id.
            PositionId = positionId;
            Sum = sum;
            Amount = amount;
        }

        /// <summary>
        /// Идентификатор позиции в чеке.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid PositionId { get; }

        /// <summary>
        /// Сумма скидки.
        /// </summary>
        [DataMember(IsRequired = true)]
        public decimal Sum { get; }

        /// <summary>
        /// Размер скидки.
        /// </summary>
        [DataMember(IsRequired = true)]
        public decimal Amount { get; }
    }
}
