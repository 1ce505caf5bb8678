using System;
using System.Runtime.Serialization;
using Plugin.App.Models.Transport.Common;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Данные для создания заказа.
    /// </summary>
    [DataContract]
    public class CreateOrderRequest : OrderBase
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CreateOrderRequest"/>.
        /// </summary>
        /// <param name="id">Идентификатор заказа.</param>
        /// <param name="externalNumber">Внешний номер заказа.</param>
        /// <param name="deliveryId">Идентификатор доставки, на основании которой создан заказ.</param>
        /// <param name="completeBefore">Дата и время, к которым необходимо доставить заказ.</param>
        /// <param name="items">Позиции заказа.</param>
        /// <param name="combos">Комбо в заказе.</param>
        /// <param name="payments">Данные об оплатах.</param>
        /// <param name="tips">Данные об оплатах чаевых.</param>
        /// <param name="phone">Телефонный номер клиента.</param>
        /// <param name="phoneExtension">Добавочный номер телефона.</param>
        /// <param name="orderTypeId">Идентификатор типа заказа. Задается существующий идентификатор типа заказа в системе.</param>
        /// <param name="orderServiceType">Тип обслуживания заказа, с которым он создается в RMS. Игнорируется, если передано <paramref name="orderTypeId"/>.</param>
        /// <param name="deliveryPoint">Адрес доставки.</param>
        /// <param name="comment">Комментарий.</param>
        /// <param name="guests">Гости.</param>
        /// <param name="sourceKey">Источник заказа. Задается последняя часть строки соединения, являющаяся именем базы данных в RMS.</param>
        /// <param name="marketingSourceId">Идентификатор источника рекламы.</param>
        /// <param name="discountsInfo">Информация о скидках.</param>
        /// <param name="customer">Врач или гость, к которому прикреплён заказ доставки.</param>
        /// <param name="iikoCard5Info">Информация о скидках iikoCard5.</param>
        /// <param name="isTrustedPrices">Признак того, что для заказа и его позиций нужно использовать переданные суммы, пропустив все возможные пересчеты.</param>
        /// <param name="chequeAdditionalInfo">Дополнительная информация для печати в чеке.</param>
        /// <param name="operatorId">Идентификатор оператора, создавшего заказ.</param>
        /// <param name="confirmed">Признак того, что заказ уже подтвержден.</param>
        /// <param name="autoCreateStreet">Создавать новую улицу, если она не найдена.</param>
        /// <param name="hasIikoCardDiscounts">Признак того, что заказ был создан со скидками из iikoCard 3.6.
        /// В этом случае пересчет скидок на сервере выполняться не будет.</param>
        /// <param name="externalData">Внешние данные.</param>
        /// <param name="deliveryDuration">Ожидаемое по карте время доставки (в минутах).
        /// В случае переопределения пользователем меняется на фактическое.</param>
        /// <param name="deliveryZone">Зона доставки (устарело).</param>
        /// <param name="priceCategoryId">Идентификатор ценовой категории.</param>
        /// <param name="autoConfirmation">Признак того, что заказ сразу нужно обработать как обычный вручную подтвержденный заказ.
        /// Параметр игнорируется, если <see cref="OrderServiceType"/> равен <see cref="OrderServiceType.DeliveryByCourier"/>.</param> 
        public CreateOrderRequest(Guid id, string externalNumber, Guid deliveryId, DateTime? completeBefore, OrderItem[] items, Combo[] combos, Payment[] payments, TipsPayment[] tips, string phone, string phoneExtension, Guid? orderTypeId, OrderServiceType? orderServiceType, DeliveryPoint deliveryPoint, string comment, GuestsInfo guests, string sourceKey, Guid? marketingSourceId, DiscountsInfo discountsInfo, Customer customer, IikoCard5Info iikoCard5Info, bool isTrustedPrices, ChequeAdditionalInfo chequeAdditionalInfo, Guid? operatorId, bool confirmed, bool autoCreateStreet, bool hasIikoCardDiscounts, ExternalData[] externalData, int? deliveryDuration, string deliveryZone, Guid? priceCategoryId, bool? autoConfirmation)
            : base(items, combos, payments, tips, sourceKey, discountsInfo, iikoCard5Info, isTrustedPrices, orderTypeId, chequeAdditionalInfo, hasIikoCardDiscounts, externalData)
        {
            // At least one of orderTypeId and orderServiceType must be given. Passing both is
            // allowed, and then the service type is ignored by the receiver. The check runs after
            // the base constructor, so base argument errors surface first.
            if (!orderTypeId.HasValue && !orderServiceType.HasValue)
            {
                throw new ArgumentException("Only one of this parameters required: orderTypeId or orderServiceType.");
            }
            
            Id = id;
            ExternalNumber = externalNumber;
            DeliveryId = deliveryId;
            CompleteBefore = completeBefore;
            // The phone number is mandatory for delivery orders. Null throws, but an empty or
            // whitespace-only string is accepted.
            Phone = phone ?? throw new ArgumentNullException(nameof(phone));
            PhoneExtension = phoneExtension;
            OrderServiceType = orderServiceType;
            DeliveryPoint = deliveryPoint;
            Comment = comment;
            Customer = customer;
            Guests = guests;
            MarketingSourceId = marketingSourceId;
            OperatorId = operatorId;
            // Confirmed is obsolete but still a required member, so it is always serialized.
            // AutoConfirmation is its nullable replacement and is left out when null.
            Confirmed = confirmed;
            AutoCreateStreet = autoCreateStreet;
            // The delivery duration is in minutes. Null means no estimate. The value is not
            // checked for sign.
            DeliveryDuration = deliveryDuration;
            DeliveryZone = deliveryZone;
            PriceCategoryId = priceCategoryId;
            AutoConfirmation = autoConfirmation;
        }

        /// <summary>
        /// Идентификатор заказа.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid Id { get; }

        /// <summary>
        /// Внешний номер заказа.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ExternalNumber { get; }

        /// <summary>
        /// Идентификатор доставки, на основании которой создан заказ.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid DeliveryId { get; }

        /// <summary>
        /// Дата и время, к которым необходимо доставить заказ.
        /// </summary>
        [DataMember(IsRequired = false)]
        public DateTime? CompleteBefore { get; set; }

        /// <summary>
        /// Телефонный номер клиента.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Phone { get; }

        /// <summary>
        /// Добавочный номер телефона.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string PhoneExtension { get; }

        /// <summary>
        /// Тип обслуживания заказа, с которым он создается в RMS. Игнорируется, если передано <see cref="OrderBase.OrderTypeId"/>.
        /// </summary>
        [DataMember(IsRequired = false)]
        public OrderServiceType? OrderServiceType { get; }

        /// <summary>
        /// Адрес доставки.
        /// </summary>
        [DataMember(IsRequired = false)]
        public DeliveryPoint DeliveryPoint { get; }

        /// <summary>
        /// Комментарий.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Comment { get; }

        /// <summary>
        /// Врач или гость, к которому прикреплён заказ доставки.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Customer Customer { get; }

        /// <summary>
        /// Гости.
        /// </summary>
        [DataMember(IsRequired = false)]
        public GuestsInfo Guests { get; }

        /// <summary>
        /// Идентификатор источника рекламы.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Guid? MarketingSourceId { get; }

        /// <summary>
        /// Идентификатор оператора, создавшего заказ.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Guid? OperatorId { get; }

        /// <summary>
        /// Признак того, что заказ уже подтвержден.
        /// </summary>
        [DataMember(IsRequired = true)]
        [Obsolete("Use AutoConfirmation instead.")]
        public bool Confirmed { get; }

        /// <summary>
        /// Создавать новую улицу, если она не найдена.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool AutoCreateStreet { get; }

        /// <summary>
        /// Ожидаемое по карте время доставки (в минутах).
        /// В случае переопределения пользователем меняется на фактическое.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? DeliveryDuration { get; }

        /// <summary>
        /// Зона доставки (устарело).
        /// </summary>
        [DataMember(IsRequired = false)]
        public string DeliveryZone { get; }
        
        /// <summary>
        ///     Идентификатор ценовой категории. Учитывается если система сконфигурирована так, чтобы ценовая категория была доступна вне привилегированного пользователя (Менеджер/Администратор), в противном случае действует категория определённая для заведения или столика
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public Guid? PriceCategoryId { get; }
        
        /// <summary>
        ///     Признак того, что заказ сразу нужно обработать как обычный вручную подтвержденный заказ. Параметр игнорируется, если <see cref="OrderServiceType"/> равен <see cref="OrderServiceType.DeliveryByCourier"/>.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public bool? AutoConfirmation { get; }
    }
}
