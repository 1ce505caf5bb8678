using System;
using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Скидка из iikoCard.
    /// </summary>
    [DataContract]
    public sealed class IikoCardDiscount : Discount
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="IikoCardDiscount"/>.
        /// </summary>
        /// <param name="programId">Идентификатор программы.</param>
        /// <param name="programName">Название программы.</param>
        /// <param name="discountItems">Позиции чека, на которые распространяются скидки.</param>
        public IikoCardDiscount(Guid programId, string programName, IikoCardDiscountItem[] discountItems)
        {
            // The program name and the item array must not be null. An empty name or an empty
            // array is still accepted. Duplicate position ids in the items are not checked.
            ProgramId = programId;
            ProgramName = programName ?? throw new ArgumentNullException(nameof(programName));
            DiscountItems = discountItems ?? throw new ArgumentNullException(nameof(discountItems));
        }

        /// <summary>
        /// Идентификатор программы.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid ProgramId { get; }

        /// <summary>
        /// Название программы.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string ProgramName { get; }

        /// <summary>
        /// Позиции чека, на которые распространяются скидки.
        /// </summary>
        [DataMember(IsRequired = true)]
        public IikoCardDiscountItem[] DiscountItems { get; }
    }
}
