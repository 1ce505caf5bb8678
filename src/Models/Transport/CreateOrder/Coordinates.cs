using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Координаты.
    /// </summary>
    [DataContract]
    public sealed class Coordinates
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Coordinates"/>.
        /// </summary>
        /// <param name="latitude">Северная широта.</param>
        /// <param name="longitude">Восточная долгота.</param>
        public Coordinates(double latitude, double longitude)
        {
            // The values are not range-checked. Latitude is expected in -90..90 and longitude in
            // -180..180, but out-of-range or NaN values are stored as given.
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// Северная широта.
        /// </summary>
        [DataMember(IsRequired = true)]
        public double Latitude { get; }

        /// <summary>
        /// Восточная долгота.
        /// </summary>
        [DataMember(IsRequired = true)]
        public double Longitude { get; }
    }
}
