using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Адрес доставки.
    /// </summary>
    [DataContract]
    public sealed class DeliveryPoint
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeliveryPoint"/>.
        /// </summary>
        /// <param name="coordinates">Координаты.</param>
        /// <param name="address">Адрес.</param>
        /// <param name="externalCartographyId">Внешний идентификатор адреса.</param>
        /// <param name="comment">Коментарий.</param>
        public DeliveryPoint(Coordinates coordinates, Address address, string externalCartographyId, string comment)
        {
            // Every part is optional. Coordinates, a structured address and an external
            // cartography id can be sent on their own or together. Which one wins when they
            // disagree is not decided here.
            Coordinates = coordinates;
            Address = address;
            ExternalCartographyId = externalCartographyId;
            Comment = comment;
        }

        /// <summary>
        /// Координаты.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Coordinates Coordinates { get; }

        /// <summary>
        /// Адрес.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Address Address { get; }

        /// <summary>
        /// Внешний идентификатор адреса.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ExternalCartographyId { get; }

        /// <summary>
        /// Коментарий.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Comment { get; }
    }
}
