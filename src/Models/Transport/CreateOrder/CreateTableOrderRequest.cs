using System;
using System.Runtime.Serialization;
using Plugin.App.Models.Transport.Common;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Данные для создания заказа на стол.
    /// </summary>
    [DataContract]
    public sealed class CreateTableOrderRequest : OrderBase
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CreateTableOrderRequest"/>.
        /// </summary>
        /// <param name="externalId">Идентификатор заказа.</param>
        /// <param name="externalNumber">Внешний номер заказа.</param>
        /// <param name="tableIds">Коллекция идентификаторов столов, куда необходимо добавить заказ. 
        /// Если в коллекции будет несколько столов и добавление будет происходить в существующий заказ, когда все столы новые и на них нет заказа, будет открыт диалог выбора стола, на котором будет создан заказ.</param>
        /// <param name="items">Позиции заказа.</param>
        /// <param name="combos">Комбо в заказе.</param>
        /// <param name="payments">Данные об оплатах.</param>
        /// <param name="tips">Данные об оплатах чаевых.</param>
        /// <param name="sourceKey">Источник заказа. Задается последняя часть строки соединения, являющаяся именем базы данных в RMS.</param>
        /// <param name="discountsInfo">Информация о скидках.</param>
        /// <param name="iikoCard5Info">Информация о скидках iikoCard5.</param>
        /// <param name="isTrustedPrices">Признак того, что для заказа и его позиций нужно использовать переданные суммы, пропустив все возможные пересчеты.
        /// </param>
        /// <param name="orderTypeId">Идентификатор типа заказа. Задается существующий идентификатор типа заказа в системе.</param>
        /// <param name="customer">Регулярный клиент.</param>
        /// <param name="phone">Телефонный номер клиента.</param>
        /// <param name="chequeAdditionalInfo">Дополнительная информация для печати в чеке.</param>
        /// <param name="guestCount">Количество гостей за столом.</param>
        /// <param name="tabName">Имя счета заказа.</param>
        /// <param name="autoServicePrint">Признак необходимости распечатать бегунок обслуживающему персоналу.</param>
        /// <param name="hasIikoCardDiscounts">Признак того, что заказ был создан со скидками из iikoCard 3.6.
        /// В этом случае пересчет скидок на сервере выполняться не будет.</param>
        /// <param name="externalData">Внешние данные.</param>
        /// <param name="priceCategoryId">Идентификатор ценовой категории.</param>
        public CreateTableOrderRequest(Guid externalId, string externalNumber, Guid[] tableIds, OrderItem[] items, Combo[] combos, Payment[] payments, TipsPayment[] tips, string sourceKey, DiscountsInfo discountsInfo, IikoCard5Info iikoCard5Info, bool isTrustedPrices, Guid? orderTypeId, RegularCustomer customer, string phone, ChequeAdditionalInfo chequeAdditionalInfo, int? guestCount, string tabName, bool autoServicePrint, bool hasIikoCardDiscounts, ExternalData[] externalData, Guid? priceCategoryId) 
            : base(items, combos, payments, tips, sourceKey, discountsInfo, iikoCard5Info, isTrustedPrices, orderTypeId, chequeAdditionalInfo, hasIikoCardDiscounts, externalData)
        {
            // A phone number is required only when a regular customer is attached. Then null,
            // empty or whitespace-only phones throw. Without a customer, any phone value,
            // including null, is accepted.
            if (customer != null && string.IsNullOrWhiteSpace(phone))
            {
                throw new ArgumentNullException(nameof(phone));
            }

            ExternalId = externalId;
            ExternalNumber = externalNumber;
            // Table ids are stored without checks. A null or empty array, or duplicate ids, pass
            // through. With several tables, the receiver may ask which table gets the order.
            TableIds = tableIds;
            Customer = customer;
            Phone = phone;
            // Null guest count means not given. Zero or negative values are not rejected.
            GuestCount = guestCount;
            TabName = tabName;
            AutoServicePrint = autoServicePrint;
            PriceCategoryId = priceCategoryId;
        }

        /// <summary>
        /// Идентификатор заказа.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid ExternalId { get; }

        /// <summary>
        /// Внешний номер заказа.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ExternalNumber { get; }

        /// <summary>
        /// Коллекция идентификаторов столов, куда необходимо добавить заказ. Если в коллекции будет несколько столов и добавление будет происходить в существующий заказ, когда все столы новые и на них нет заказа, будет открыт диалог выбора стола, на котором будет создан заказ.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid[] TableIds { get; }

        /// <summary>
        /// Регулярный клиент.
        /// </summary>
        [DataMember(IsRequired = false)]
        public RegularCustomer Customer { get; }

        /// <summary>
        /// Телефонный номер клиента.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Phone { get; }

        /// <summary>
        /// Количество гостей за столом.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? GuestCount { get; }

        /// <summary>
        /// Имя счета заказа.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string TabName { get; }

        /// <summary>
        /// Признак необходимости распечатать бегунок обслуживающему персоналу.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool AutoServicePrint { get; }
        
        /// <summary>
        ///     Идентификатор ценовой категории. Учитывается если система сконфигурирована так, чтобы ценовая категория была доступна вне привилегированного пользователя (Менеджер/Администратор), в противном случае действует категория определённая для заведения или столика
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public Guid? PriceCategoryId { get; set; }
    }
}
