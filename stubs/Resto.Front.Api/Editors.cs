// Stand-in for the POS front's plug-in API (Resto.Front.Api): the edit session through which a
// plug-in creates and changes orders and clients, and the stubs it hands out for entities that
// exist only once the session is submitted.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors.Stubs;

namespace Resto.Front.Api.Editors.Stubs
{
    public interface IOrderStub
    {
    }

    public interface INewOrderStub : IOrderStub
    {
    }

    public interface INewDeliveryOrderStub : IOrderStub
    {
    }

    public interface IClientStub
    {
    }

    public interface INewClientStub : IClientStub
    {
    }

    public interface IOrderGuestItemStub
    {
    }

    /// <summary>An order line that modifiers can be attached to.</summary>
    public interface IOrderItemStub
    {
    }

    public interface IOrderCookingItemStub : IOrderItemStub
    {
    }

    public interface IOrderProductItemStub : IOrderCookingItemStub
    {
    }

    public interface INewOrderProductItemStub : IOrderProductItemStub
    {
    }

    public interface IOrderCompoundItemStub : IOrderCookingItemStub
    {
    }

    public interface INewOrderCompoundItemStub : IOrderCompoundItemStub
    {
    }

    public interface IOrderCompoundItemComponentStub : IOrderItemStub
    {
    }

    public interface IOrderModifierItemStub
    {
    }

    public interface INewPaymentItemStub
    {
    }
}

namespace Resto.Front.Api.Editors
{
    /// <summary>Entities created by a submitted edit session, looked up by the stubs it handed out.</summary>
    public interface ISubmittedEntities
    {
        IOrder Get(INewOrderStub stub);
        IDeliveryOrder Get(INewDeliveryOrderStub stub);
        IClient Get(INewClientStub stub);
        IPaymentItem Get(INewPaymentItemStub stub);
    }

    /// <summary>Records changes; none of them takes effect before IOperationService.SubmitChanges.</summary>
    public interface IEditSession
    {
        INewOrderStub CreateOrder(IReadOnlyList<ITable> tables, bool? createOrderWithAutoService, bool hasIikoCardDiscounts, IUser user);

        INewDeliveryOrderStub CreateDeliveryOrder(Guid id, Guid deliveryId, IUser courier, DateTime createdTime, string phone, AddressDto address, DateTime? expectedDeliverTime, IOrderType orderType, IClientStub client, IUser operatorUser, TimeSpan? duration, string comment, bool isSelfService, bool hasIikoCardDiscounts, string phoneExtension);

        INewClientStub CreateClient(Guid id, string name, List<PhoneDto> phones, string cardNumber, DateTime createdTime);
        void ChangeClientSurname(string surname, IClientStub client);
        void ChangeClientComment(string comment, IClientStub client);
        void ChangeClientEmails(List<EmailDto> emails, IClientStub client);
        void ChangeClientBirthDate(DateTime? birthDate, IClientStub client);
        void ChangeClientReceivesOrderStatusNotifications(bool receives, IClientStub client);

        void SetOrderType(IOrderType orderType, IOrderStub order);
        void ChangeOrderOriginName(string originName, IOrderStub order);
        void ChangeOrderExternalNumber(string externalNumber, IOrderStub order);
        void ChangeOrderPricingTime(DateTime? pricingTime, IOrderStub order);
        void ChangeEstimatedOrderGuestsCount(int count, IOrderStub order);
        void ChangePriceCategory(IPriceCategory priceCategory, IOrderStub order);
        void MarkOrderAsTab(string tabName, IOrderStub order);
        void AddOrderExternalData(string key, ExternalDataItem item, IOrderStub order);
        void SetChequeAdditionalInfo(ChequeAdditionalInfo info, IOrderStub order);
        IOrderGuestItemStub AddOrderGuest(string name, IOrderStub order);

        INewOrderProductItemStub AddOrderProductItem(Guid positionId, decimal amount, IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course, decimal? price);
        INewOrderCompoundItemStub AddOrderCompoundItem(IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course);
        IOrderCompoundItemComponentStub AddPrimaryComponent(Guid positionId, IProduct product, IOrderStub order, IOrderCompoundItemStub item, decimal? price);
        IOrderCompoundItemComponentStub AddSecondaryComponent(Guid positionId, IProduct product, IOrderStub order, IOrderCompoundItemStub item, decimal? price);
        IOrderModifierItemStub AddOrderModifierItem(Guid positionId, int amount, IProduct product, IProductGroup group, IOrderStub order, IOrderItemStub item, string comment, decimal? price);
        void ChangeOrderCookingItemAmount(decimal amount, IOrderCookingItemStub item, IOrderStub order);
        void ChangeOrderItemComment(string comment, IOrderStub order, IOrderCookingItemStub item);
        void AddOrderCombo(Guid id, string name, int amount, decimal price, Guid sourceId, Guid programId, IReadOnlyDictionary<ComboGroupIdAndName, IOrderCookingItemStub> items, IOrderStub order, IOrderGuestItemStub guest, IProductSize size);

        INewPaymentItemStub AddExternalPaymentItem(decimal sum, bool isProcessed, IPaymentItemAdditionalData additionalData, string externalId, IPaymentType paymentType, IOrderStub order, IUser cashier, string comment);
        INewPaymentItemStub AddExternalFiscalizedPaymentItem(decimal sum, IPaymentItemAdditionalData additionalData, IPaymentType paymentType, IOrderStub order, IUser cashier, string comment);

        void AddDiscount(IDiscountType discountType, IOrderStub order);
        void AddFlexibleSumDiscount(decimal sum, IDiscountType discountType, IOrderStub order);
        void ChangeSelectiveDiscount(IOrderStub order, IDiscountType discountType, IEnumerable<IOrderProductItemStub> products, IEnumerable<IOrderModifierItemStub> modifiers, IEnumerable<IOrderCompoundItemComponentStub> components);
        void AddDiscountByCardNumber(string cardNumber, IOrderStub order, IDiscountCard card);
        void AddCardLoyaltyDiscounts(IReadOnlyList<CardLoyaltyDiscount> discounts, IOrderStub order);
        void ChangeOrderIikoCard5Coupons(List<string> coupons, IOrderStub order);
        void ChangeOrderAppliedIikoCard5ManualConditions(List<Guid> conditions, IOrderStub order);
        void ChangeOrderLoyaltyDynamicDiscounts(IDictionary<Guid, decimal> discounts, IOrderStub order);

        void AddDeliveryAutoAddition(INewDeliveryOrderStub order);
        void ChangeDeliverySplitBetweenPersons(bool split, INewDeliveryOrderStub order);
        void ChangeDeliveryComment(string comment, INewDeliveryOrderStub order);
        void ChangeDeliveryLocation(double latitude, double longitude, INewDeliveryOrderStub order);
        void ChangeDeliveryZone(string zone, INewDeliveryOrderStub order);
        void ChangeDeliveryFixedRestrictions(bool fixedRestrictions, INewDeliveryOrderStub order);
        void ChangeDeliveryMarketingSource(INewDeliveryOrderStub order, IMarketingSource marketingSource);
        void ChangeDeliveryConfirmTime(DateTime? confirmTime, INewDeliveryOrderStub order);
        void ChangeDeliveryClientName(string clientName, INewDeliveryOrderStub order);
    }
}
