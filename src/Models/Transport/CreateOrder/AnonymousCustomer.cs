using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Незарегистрированный гость.
    /// </summary>
    [DataContract]
    public sealed class AnonymousCustomer : Customer
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AnonymousCustomer"/>.
        /// </summary>
        /// <param name="name">Имя.</param>
        public AnonymousCustomer(string name)
        {
            // The name may be null or empty. No other data identifies an anonymous guest.
            Name = name;
        }

        /// <summary>
        /// Имя.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Name { get; }
    }
}
