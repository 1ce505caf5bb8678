using System;
using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Улица.
    /// </summary>
    [DataContract]
    public sealed class Street
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Street"/>.
        /// </summary>
        /// <param name="id">Идентфикатор.</param>
        /// <param name="name">Название.</param>
        public Street(Guid? id, string name)
        {
            // Both the id and the name are optional. The street can be given by id, by name, or
            // both. A null id means "not set", not an empty Guid.
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Идентфикатор.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Guid? Id { get; }

        /// <summary>
        /// Название.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Name { get; }
    }
}
