using System;
using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Постоянный гость, к которому прикреплён заказ доставки.
    /// </summary>
    [DataContract]
    public sealed class RegularCustomer : Customer
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="RegularCustomer"/>.
        /// </summary>
        /// <param name="id">Идентификатор гостя.</param>
        /// <param name="name">Имя.</param>
        /// <param name="surname">Фамилия.</param>
        /// <param name="comment">Комментарий.</param>
        /// <param name="email">Адрес электронной почты.</param>
        /// <param name="birthdate">Дата рождения.</param>
        /// <param name="shouldReceiveOrderStatusNotifications">Признак того, что необходимо отправлять по электронной почте уведомления о заказе - заберет его, начал готовить и т.д.</param>
        public RegularCustomer(Guid? id, string name, string surname, string comment, string email, DateTime? birthdate, bool? shouldReceiveOrderStatusNotifications)
        {
            // Every field is optional. A null id leaves the guest to be matched or created on the
            // receiving side. The nullable notification flag keeps three states: true, false, and
            // not given. Birthdate is a nullable DateTime, and its kind and time zone are kept
            // exactly as passed.
            Id = id;
            Name = name;
            Surname = surname;
            Comment = comment;
            Email = email;
            Birthdate = birthdate;
            ShouldReceiveOrderStatusNotifications = shouldReceiveOrderStatusNotifications;
        }

        /// <summary>
        /// Идентификатор гостя.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Guid? Id { get; }

        /// <summary>
        /// Имя.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Name { get; }

        /// <summary>
        /// Фамилия.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Surname { get; }

        /// <summary>
        /// Комментарий.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Comment { get; }

        /// <summary>
        /// Адрес электронной почты.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Email { get; }

        /// <summary>
        /// Дата рождения.
        /// </summary>
        [DataMember(IsRequired = false)]
        public DateTime? Birthdate { get; }
        
        /// <summary>
        ///     Признак того, что необходимо отправлять по электронной почте уведомления о заказе - заберет его, начал готовить и т.д.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool? ShouldReceiveOrderStatusNotifications { get; }
    }
}
