using System;
using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Адрес.
    /// </summary>
    [DataContract]
    public sealed class Address
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Address"/>.
        /// </summary>
        /// <param name="street">Улица.</param>
        /// <param name="house">Номер дома.</param>
        /// <param name="building">Корпус.</param>
        /// <param name="flat">Квартира.</param>
        /// <param name="entrance">Подъезд.</param>
        /// <param name="floor">Этаж.</param>
        /// <param name="doorphone">Домофон.</param>
        /// <param name="index">Индекс.</param>
        /// <param name="regionId">Идентификатор региона.</param>
        /// <param name="line1">Адрес, одной строкой.</param>
        public Address(Street street, string house, string building, string flat, string entrance, string floor, string doorphone, string index, Guid? regionId, string line1)
        {
            // Every field is optional and stored as is. House, flat, floor and similar fields are
            // strings, not numbers, so values like "12A" fit. Line1 holds the whole address as one
            // string, next to the structured fields. The region id is nullable so that "not set"
            // can be told apart from an empty Guid.
            Street = street;
            House = house;
            Building = building;
            Flat = flat;
            Entrance = entrance;
            Floor = floor;
            Doorphone = doorphone;
            Index = index;
            RegionId = regionId;
            Line1 = line1;
        }

        /// <summary>
        /// Улица.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Street Street { get; }

        /// <summary>
        /// Номер дома.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string House { get; }

        /// <summary>
        /// Корпус.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Building { get; }

        /// <summary>
        /// Квартира.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Flat { get; }

        /// <summary>
        /// Подъезд.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Entrance { get; }

        /// <summary>
        /// Этаж.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Floor { get; }

        /// <summary>
        /// Домофон.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Doorphone { get; }

        /// <summary>
        /// Индекс.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Index { get; }

        /// <summary>
        /// Идентификатор региона.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Guid? RegionId { get; }

        /// <summary>
        /// Адрес, одной строкой.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Line1 { get; }
    }
}
