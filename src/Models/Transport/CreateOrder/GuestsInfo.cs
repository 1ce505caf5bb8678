using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Информация о гостях (количество и разделение суммы заказа по гостям).
    /// </summary>
    [DataContract]
    public sealed class GuestsInfo
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="GuestsInfo"/>.
        /// </summary>
        /// <param name="count">Количество гостей.</param>
        /// <param name="isSplitBetweenPersons">Признак того, что сумму заказа нужно разделить между гостями.</param>
        public GuestsInfo(int count, bool isSplitBetweenPersons)
        {
            // The count is not checked. Zero or negative values are stored as is. The split flag
            // only asks for the sum to be divided between guests; it does not do the division
            // itself.
            Count = count;
            IsSplitBetweenPersons = isSplitBetweenPersons;
        }

        /// <summary>
        /// Количество гостей.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int Count { get; }

        /// <summary>
        /// Признак того, что сумму заказа нужно разделить между гостями.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsSplitBetweenPersons { get; }
    }
}
