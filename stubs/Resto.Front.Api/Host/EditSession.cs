// Stand-in for the POS front (the host program), not rebuilt: the plain in-memory host's edit
// session. Each call is checked and recorded; FrontHost.SubmitChanges applies the records in order,
// to a saved order through one new snapshot of it.
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Editors.Stubs;

namespace Resto.Front.Api.Host;

public sealed class EditSession : IEditSession
{
    private readonly FrontHost _host;
    private readonly List<Action> _changes = new();
    private readonly Dictionary<Order, Order> _savedOrderSnapshots = new();

    internal EditSession(FrontHost host)
    {
        _host = host;
    }

    internal List<Order> NewOrders { get; } = new();
    internal List<NewClient> NewClients { get; } = new();
    internal List<PaymentItem> NewPayments { get; } = new();

    internal void Apply()
    {
        foreach (var change in _changes)
            change();
    }

    public INewOrderStub CreateOrder(IReadOnlyList<ITable> tables, bool? createOrderWithAutoService, bool hasIikoCardDiscounts, IUser user)
    {
        var order = new Order { Tables = tables ?? Array.Empty<ITable>(), HasIikoCardDiscounts = hasIikoCardDiscounts, Waiter = user };
        NewOrders.Add(order);
        return order;
    }

    public INewDeliveryOrderStub CreateDeliveryOrder(Guid id, Guid deliveryId, IUser courier, DateTime createdTime, string phone, AddressDto address, DateTime? expectedDeliverTime, IOrderType orderType, IClientStub client, IUser operatorUser, TimeSpan? duration, string comment, bool isSelfService, bool hasIikoCardDiscounts, string phoneExtension)
    {
        if (address != null && _host.TryGetStreetById(address.StreetId) == null)
            throw new ArgumentException($"Unknown street: {address.StreetId}");

        var order = new DeliveryOrder
        {
            Id = id,
            DeliveryId = deliveryId,
            Courier = courier,
            CreatedTime = createdTime,
            Phone = phone,
            Address = address,
            ExpectedDeliverTime = expectedDeliverTime,
            OrderType = orderType ?? throw new ArgumentNullException(nameof(orderType)),
            Client = client,
            Operator = operatorUser,
            Duration = duration,
            Comment = comment,
            IsSelfService = isSelfService,
            HasIikoCardDiscounts = hasIikoCardDiscounts,
            PhoneExtension = phoneExtension
        };
        NewOrders.Add(order);
        return order;
    }

    /// <summary>
    /// This stub keeps only the id, name and phones and drops the card number and creation time,
    /// while the real front stores them on the client it creates.
    /// </summary>
    public INewClientStub CreateClient(Guid id, string name, List<PhoneDto> phones, string cardNumber, DateTime createdTime)
    {
        var client = new NewClient { Id = id, Name = name, Phones = phones ?? new List<PhoneDto>() };
        NewClients.Add(client);
        return client;
    }

    public void ChangeClientSurname(string surname, IClientStub client) => Change(client, c => c.Surname = surname);
    public void ChangeClientComment(string comment, IClientStub client) => Change(client, c => c.Comment = comment);
    public void ChangeClientEmails(List<EmailDto> emails, IClientStub client) => Change(client, c => c.Emails = emails);
    public void ChangeClientBirthDate(DateTime? birthDate, IClientStub client) => Change(client, c => c.BirthDate = birthDate);

    public void ChangeClientReceivesOrderStatusNotifications(bool receives, IClientStub client) =>
        Change(client, c => c.ReceivesOrderStatusNotifications = receives);

    public void SetOrderType(IOrderType orderType, IOrderStub order) => Change(order, o => o.OrderType = orderType);
    public void ChangeOrderOriginName(string originName, IOrderStub order) => Change(order, o => o.OriginName = originName);
    public void ChangeOrderExternalNumber(string externalNumber, IOrderStub order) => Change(order, o => o.ExternalNumber = externalNumber);
    public void ChangeOrderPricingTime(DateTime? pricingTime, IOrderStub order) => Change(order, o => o.PricingTime = pricingTime);
    public void ChangeEstimatedOrderGuestsCount(int count, IOrderStub order) => Change(order, o => o.EstimatedGuestsCount = count);
    public void ChangePriceCategory(IPriceCategory priceCategory, IOrderStub order) => Change(order, o => o.PriceCategory = priceCategory);
    public void MarkOrderAsTab(string tabName, IOrderStub order) => Change(order, o => o.TabName = tabName);
    public void AddOrderExternalData(string key, ExternalDataItem item, IOrderStub order) => Change(order, o => o.ExternalData[key] = item);
    public void SetChequeAdditionalInfo(ChequeAdditionalInfo info, IOrderStub order) => Change(order, o => o.ChequeAdditionalInfo = info);

    public IOrderGuestItemStub AddOrderGuest(string name, IOrderStub order)
    {
        var guest = new Guest { Name = name };
        Change(order, o => o.Guests.Add(guest));
        return guest;
    }

    public INewOrderProductItemStub AddOrderProductItem(Guid positionId, decimal amount, IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course, decimal? price)
    {
        var item = new ProductItem { PositionId = positionId, Amount = amount, Product = Known(product), Guest = (Guest)guest, Size = (ProductSize)size, Course = course, Price = price };
        Change(order, o => o.CookingItems.Add(item));
        return item;
    }

    public INewOrderCompoundItemStub AddOrderCompoundItem(IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course)
    {
        var item = new CompoundItem { Product = Known(product), Amount = 1, Guest = (Guest)guest, Size = (ProductSize)size, Course = course };
        Change(order, o => o.CookingItems.Add(item));
        return item;
    }

    public IOrderCompoundItemComponentStub AddPrimaryComponent(Guid positionId, IProduct product, IOrderStub order, IOrderCompoundItemStub item, decimal? price) =>
        AddComponent(positionId, product, price, component => ((CompoundItem)item).Primary = component);

    public IOrderCompoundItemComponentStub AddSecondaryComponent(Guid positionId, IProduct product, IOrderStub order, IOrderCompoundItemStub item, decimal? price) =>
        AddComponent(positionId, product, price, component => ((CompoundItem)item).Secondary = component);

    /// <summary>
    /// The comment argument is ignored in this stub, so the modifier carries no comment, while the
    /// real front keeps the comment on the modifier it adds.
    /// </summary>
    public IOrderModifierItemStub AddOrderModifierItem(Guid positionId, int amount, IProduct product, IProductGroup group, IOrderStub order, IOrderItemStub item, string comment, decimal? price)
    {
        var modifier = new ModifierItem { PositionId = positionId, Amount = amount, Product = Known(product), Group = (ProductGroup)group, Price = price };
        _changes.Add(() => ((PricedLine)item).Modifiers.Add(modifier));
        return modifier;
    }

    public void ChangeOrderCookingItemAmount(decimal amount, IOrderCookingItemStub item, IOrderStub order) =>
        _changes.Add(() => ((CookingItem)item).Amount = amount);

    public void ChangeOrderItemComment(string comment, IOrderStub order, IOrderCookingItemStub item) =>
        _changes.Add(() => ((CookingItem)item).Comment = comment);

    public void AddOrderCombo(Guid id, string name, int amount, decimal price, Guid sourceId, Guid programId, IReadOnlyDictionary<ComboGroupIdAndName, IOrderCookingItemStub> items, IOrderStub order, IOrderGuestItemStub guest, IProductSize size)
    {
        var combo = new ComboEntry { Id = id, Name = name, Amount = amount, Price = price, SourceId = sourceId, ProgramId = programId, Items = items, Size = (ProductSize)size };
        Change(order, o => o.Combos.Add(combo));
    }

    public INewPaymentItemStub AddExternalPaymentItem(decimal sum, bool isProcessed, IPaymentItemAdditionalData additionalData, string externalId, IPaymentType paymentType, IOrderStub order, IUser cashier, string comment) =>
        AddPayment(order, new PaymentItem { Sum = sum, IsProcessedExternally = isProcessed, AdditionalData = additionalData, PaymentType = paymentType });

    public INewPaymentItemStub AddExternalFiscalizedPaymentItem(decimal sum, IPaymentItemAdditionalData additionalData, IPaymentType paymentType, IOrderStub order, IUser cashier, string comment) =>
        AddPayment(order, new PaymentItem { Sum = sum, IsFiscalizedExternally = true, AdditionalData = additionalData, PaymentType = paymentType });

    public void AddDiscount(IDiscountType discountType, IOrderStub order)
    {
        if (discountType.DiscountByFlexibleSum)
            throw new ArgumentException("A discount by flexible sum needs its sum.");
        Change(order, o => o.Discounts.Add(new AppliedDiscount { DiscountType = discountType }));
    }

    public void AddFlexibleSumDiscount(decimal sum, IDiscountType discountType, IOrderStub order)
    {
        if (!discountType.DiscountByFlexibleSum)
            throw new ArgumentException("The discount type is not by flexible sum.");
        Change(order, o => o.Discounts.Add(new AppliedDiscount { DiscountType = discountType, Sum = sum }));
    }

    public void ChangeSelectiveDiscount(IOrderStub order, IDiscountType discountType, IEnumerable<IOrderProductItemStub> products, IEnumerable<IOrderModifierItemStub> modifiers, IEnumerable<IOrderCompoundItemComponentStub> components)
    {
        if (!discountType.CanApplySelectively)
            throw new ArgumentException("The discount type can't apply selectively.");

        Change(order, o =>
        {
            var discount = o.Discounts.LastOrDefault(item => item.DiscountType == discountType)
                           ?? throw new InvalidOperationException("The discount is not on the order.");
            discount.SelectiveProducts.AddRange(products);
            discount.SelectiveModifiers.AddRange(modifiers);
            discount.SelectiveComponents.AddRange(components);
        });
    }

    public void AddDiscountByCardNumber(string cardNumber, IOrderStub order, IDiscountCard card) => Change(order, o => o.DiscountCards.Add(card));
    public void AddCardLoyaltyDiscounts(IReadOnlyList<CardLoyaltyDiscount> discounts, IOrderStub order) => Change(order, o => o.LoyaltyDiscounts.AddRange(discounts));
    public void ChangeOrderIikoCard5Coupons(List<string> coupons, IOrderStub order) => Change(order, o => o.Coupons = coupons);
    public void ChangeOrderAppliedIikoCard5ManualConditions(List<Guid> conditions, IOrderStub order) => Change(order, o => o.ManualConditions = conditions);
    public void ChangeOrderLoyaltyDynamicDiscounts(IDictionary<Guid, decimal> discounts, IOrderStub order) => Change(order, o => o.DynamicDiscounts = discounts);

    public void AddDeliveryAutoAddition(INewDeliveryOrderStub order) => Change(order, o => o.AutoAdditionApplied = true);
    public void ChangeDeliverySplitBetweenPersons(bool split, INewDeliveryOrderStub order) => Change(order, o => o.SplitBetweenPersons = split);
    public void ChangeDeliveryComment(string comment, INewDeliveryOrderStub order) => Change(order, o => o.Comment = comment);
    public void ChangeDeliveryZone(string zone, INewDeliveryOrderStub order) => Change(order, o => o.Zone = zone);
    public void ChangeDeliveryFixedRestrictions(bool fixedRestrictions, INewDeliveryOrderStub order) => Change(order, o => o.FixedRestrictions = fixedRestrictions);
    public void ChangeDeliveryMarketingSource(INewDeliveryOrderStub order, IMarketingSource marketingSource) => Change(order, o => o.MarketingSource = marketingSource);
    public void ChangeDeliveryConfirmTime(DateTime? confirmTime, INewDeliveryOrderStub order) => Change(order, o => o.ConfirmTime = confirmTime);
    public void ChangeDeliveryClientName(string clientName, INewDeliveryOrderStub order) => Change(order, o => o.ClientName = clientName);

    public void ChangeDeliveryLocation(double latitude, double longitude, INewDeliveryOrderStub order) => Change(order, o =>
    {
        o.Latitude = latitude;
        o.Longitude = longitude;
    });

    private INewPaymentItemStub AddPayment(IOrderStub order, PaymentItem payment)
    {
        if (payment.PaymentType == null)
            throw new ArgumentNullException(nameof(payment.PaymentType));
        NewPayments.Add(payment);
        Change(order, o => o.Payments.Add(payment));
        return payment;
    }

    private CompoundComponent AddComponent(Guid positionId, IProduct product, decimal? price, Action<CompoundComponent> attach)
    {
        var component = new CompoundComponent { PositionId = positionId, Product = Known(product), Price = price };
        _changes.Add(() => attach(component));
        return component;
    }

    private static Product Known(IProduct product) => (Product)(product ?? throw new ArgumentNullException(nameof(product)));

    private void Change(IOrderStub order, Action<Order> change) => Change<Order>(order, change);
    private void Change(INewDeliveryOrderStub order, Action<DeliveryOrder> change) => Change<DeliveryOrder>(order, change);
    private void Change(IClientStub client, Action<Client> change) => Change<Client>(client, change);

    private void Change<T>(object stub, Action<T> change) where T : class
    {
        var entity = stub as T ?? throw new ArgumentException($"Not a stub of this host: {stub?.GetType().Name ?? "null"}");
        _changes.Add(() => change(entity is Order order ? (T)(object)Target(order) : entity));
    }

    private Order Target(Order order) =>
        NewOrders.Contains(order) ? order
        : _savedOrderSnapshots.TryGetValue(order, out var snapshot) ? snapshot
        : _savedOrderSnapshots[order] = _host.Changed(order);
}
