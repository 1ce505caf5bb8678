using System;
using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Дисконтная карта.
    /// </summary>
    [DataContract]
    public sealed class DiscountCard
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DiscountCard"/>.
        /// </summary>
        /// <param name="track">Номер дисконтной карты.</param>
        public DiscountCard(string track)
        {
            // A null track is rejected here. An empty string is accepted, so callers must check
            // for an empty track themselves.
            Track = track ?? throw new ArgumentNullException(nameof(track));
        }

        /// <summary>
        /// Номер дисконтной карты.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Track { get; }
    }
}
