/*
 * Converts upstream delivery-creation request models into transport order models, one stateless
 * static function per order element. Composite mappers call the smaller ones: items use the
 * combo-info, compound-component and modifier mappers; delivery points use the address mapper;
 * discount info uses the per-discount mapper. A null input usually yields null, but a null item
 * list yields an empty array. Unknown item and service types throw NotSupportedException, while
 * unknown payment and tip kinds fall back to cash variants. Every collection result is
 * materialized with ToArray.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.App.Models.Zalrevia.CreateDelivery;
using Plugin.App.Models.Transport.Common;
using Plugin.App.Models.Transport.CreateOrder;
using CommonAddress = Plugin.App.Models.Transport.CreateOrder.Address;

namespace Plugin.App.Mappers
{
    /// <summary>
    /// Maps internal upstream models to Transport order element models.
    /// </summary>
    internal static class TransportOrderElementMapper
    {
        /// <summary>
        /// A null service type passes through as null rather than throwing; only enum values
        /// outside the two listed cases raise NotSupportedException.
        /// </summary>
        internal static OrderServiceType? MapOrderServiceType(DeliveryOrderServiceType? serviceType)
            => serviceType switch
            {
                null => null,
                DeliveryOrderServiceType.DeliveryByCourier => OrderServiceType.DeliveryByCourier,
                DeliveryOrderServiceType.DeliveryByClient => OrderServiceType.DeliveryByClient,
                _ => throw new NotSupportedException($"Unsupported order service type: {serviceType}")
            };

        /// <summary>
        /// Unlike the other collection mappers, a null list yields an empty array, not null. The
        /// Type text is matched case-insensitively, so "compound" and "PRODUCT" are both accepted;
        /// "Compound" is tested before "Product". A null or any other Type throws
        /// NotSupportedException for the whole list, so one bad item stops the mapping. Compound
        /// items take their modifiers from CommonModifiers, and product items from Modifiers.
        /// </summary>
        internal static OrderItem[] MapItems(IReadOnlyCollection<OrderItemRequest>? items)
            => items is null
                ? Array.Empty<OrderItem>()
                : items.Select(item =>
                    string.Equals(item.Type, "Compound", StringComparison.OrdinalIgnoreCase)
                        ? (OrderItem)new CompoundOrderItem(
                            item.Amount,
                            MapComboItemInformation(item.ComboItemInformation),
                            MapCompoundComponent(item.PrimaryComponent),
                            MapCompoundComponent(item.SecondaryComponent),
                            MapModifiers(item.CommonModifiers),
                            item.ProductSizeId,
                            item.Comment)
                        : string.Equals(item.Type, "Product", StringComparison.OrdinalIgnoreCase)
                            ? new ProductOrderItem(
                                item.Amount,
                                MapComboItemInformation(item.ComboItemInformation),
                                item.ProductId,
                                MapModifiers(item.Modifiers),
                                item.Price,
                                item.ProductSizeId,
                                item.Comment,
                                item.PositionId)
                            : throw new NotSupportedException($"Unsupported order item type: {item.Type}"))
                    .ToArray();

        /// <summary>
        /// A null component maps to null, so a compound item whose secondary component is missing
        /// gets a null secondary component.
        /// </summary>
        internal static CompoundOrderItemComponent? MapCompoundComponent(CompoundOrderItemComponentRequest? component)
            => component is null
                ? null
                : new CompoundOrderItemComponent(
                    component.ProductId,
                    MapModifiers(component.Modifiers),
                    component.Price,
                    component.PositionId);

        /// <summary>
        /// A null list stays null, while an empty list becomes an empty array; callers can tell
        /// "not sent" from "sent empty".
        /// </summary>
        internal static Modifier[]? MapModifiers(IReadOnlyCollection<OrderModifierRequest>? modifiers)
            => modifiers?.Select(modifier
                => new Modifier(
                    modifier.ProductId,
                    modifier.Amount,
                    modifier.ProductGroupId,
                    modifier.Price,
                    modifier.PositionId))
                .ToArray();

        /// <summary>
        /// Each element goes through MapPayment, so the kind rules there apply per payment.
        /// </summary>
        internal static Payment[]? MapPayments(IReadOnlyCollection<PaymentRequest>? payments)
            => payments?.Select(MapPayment).ToArray();

        /// <summary>
        /// The kind is lower-cased before matching, so "Card" and "CARD" both build a card payment.
        /// A null kind skips ToLowerInvariant through the null-conditional and, like any
        /// unrecognized kind, falls to the default cash branch, which drops Number, CustomData and
        /// CardType.
        /// </summary>
        internal static Payment MapPayment(PaymentRequest payment)
            => payment.PaymentTypeKind?.ToLowerInvariant() switch
            {
                "card" => new CardPayment(
                    payment.Sum,
                    payment.PaymentTypeId,
                    payment.IsProcessedExternally,
                    payment.Number,
                    payment.IsFiscalizedExternally,
                    payment.IsPrepay,
                    payment.CustomData,
                    payment.CardType),
                "external" => new ExternalPayment(
                    payment.Sum,
                    payment.PaymentTypeId,
                    payment.IsProcessedExternally,
                    string.IsNullOrWhiteSpace(payment.CustomData) ? null : new ExternalPaymentAdditionalData(payment.CustomData),
                    payment.IsFiscalizedExternally,
                    payment.IsPrepay),
                _ => new CashPayment(
                    payment.Sum,
                    payment.PaymentTypeId,
                    payment.IsProcessedExternally,
                    payment.IsFiscalizedExternally,
                    payment.IsPrepay)
            };

        /// <summary>
        /// Tips recognize only the "card" kind; every other kind, including "external" and null,
        /// becomes a cash tip, which drops Number, CustomData and CardType.
        /// </summary>
        internal static TipsPayment[]? MapTips(IReadOnlyCollection<TipsPaymentRequest>? tips)
            => tips?.Select(tip => tip.PaymentTypeKind?.ToLowerInvariant() switch
                {
                    "card" => (TipsPayment)new CardTipsPayment(
                        tip.Sum,
                        tip.PaymentTypeId,
                        tip.TipsTypeId,
                        tip.IsProcessedExternally,
                        tip.Number,
                        tip.IsFiscalizedExternally,
                        tip.IsPrepay,
                        tip.CustomData,
                        tip.CardType),
                    _ => new CashTipsPayment(
                        tip.Sum,
                        tip.PaymentTypeId,
                        tip.TipsTypeId,
                        tip.IsProcessedExternally,
                        tip.IsFiscalizedExternally,
                        tip.IsPrepay)
                })
                .ToArray();

        /// <summary>
        /// Copies each combo field for field; a null list stays null.
        /// </summary>
        internal static Combo[]? MapCombos(IReadOnlyCollection<ComboRequest>? combos)
            => combos?.Select(combo
                => new Combo(
                    combo.Id,
                    combo.Name,
                    combo.Amount,
                    combo.Price,
                    combo.SourceId,
                    combo.ProgramId,
                    combo.SizeId))
                .ToArray();

        /// <summary>
        /// Returns null when the item carries no combo information, so non-combo items keep a null
        /// combo reference.
        /// </summary>
        internal static ComboItemInformation? MapComboItemInformation(ComboItemInformationRequest? information)
            => information is null
                ? null
                : new ComboItemInformation(
                    information.ComboId,
                    information.ComboSourceId,
                    information.ComboGroupId,
                    information.ComboGroupName);

        /// <summary>
        /// Coordinates and address are mapped independently, so a point may have coordinates
        /// without an address or the reverse.
        /// </summary>
        internal static DeliveryPoint? MapDeliveryPoint(DeliveryPointRequest? point)
            => point is null
                ? null
                : new DeliveryPoint(
                    point.Coordinates is null
                        ? null
                        : new Coordinates(point.Coordinates.Latitude, point.Coordinates.Longitude),
                    MapAddress(point.Address),
                    point.ExternalCartographyId,
                    point.Comment);

        /// <summary>
        /// Only the street id is carried over: a Street is built with a null second argument when
        /// StreetId has a value, and the street is null otherwise.
        /// </summary>
        internal static CommonAddress? MapAddress(AddressRequest? address)
            => address is null
                ? null
                : new CommonAddress(
                    address.StreetId.HasValue ? new Street(address.StreetId, null) : null,
                    address.House,
                    address.Building,
                    address.Flat,
                    address.Entrance,
                    address.Floor,
                    address.Doorphone,
                    address.Index,
                    address.RegionId,
                    address.Line1);

        /// <summary>
        /// Chooses the customer subtype from the name alone.
        /// </summary>
        internal static Customer? MapCustomer(CustomerRequest? customer)
        {
            if (customer is null)
            {
                return null;
            }

            // A null, empty or whitespace name produces an anonymous customer holding only the
            // phone; Id, email, comment and the other fields are then discarded. Conversely, a
            // regular customer is built without the phone.
            return string.IsNullOrWhiteSpace(customer.Name)
                ? new AnonymousCustomer(customer.Phone)
                : new RegularCustomer(
                    customer.Id,
                    customer.Name,
                    customer.Surname,
                    customer.Comment,
                    customer.Email,
                    customer.Birthdate,
                    customer.ReceivesNotifications);
        }

        /// <summary>
        /// Copies the guest count and split flag; null stays null.
        /// </summary>
        internal static GuestsInfo? MapGuests(GuestsRequest? guests)
            => guests is null
                ? null
                : new GuestsInfo(guests.Count, guests.IsSplitBetweenPersons);

        /// <summary>
        /// Each key/value pair keeps its IsPublic flag; a null list stays null.
        /// </summary>
        internal static ExternalData[]? MapExternalData(IReadOnlyCollection<ExternalDataRequest>? externalData)
            => externalData?.Select(item => new ExternalData(item.Key, item.Value, item.IsPublic)).ToArray();

        /// <summary>
        /// A missing card or discount list becomes null independently; for example, a request with
        /// only a card track yields a card and a null discount list.
        /// </summary>
        internal static DiscountsInfo? MapDiscountsInfo(DiscountsInfoRequest? discountsInfo)
            => discountsInfo is null
                ? null
                : new DiscountsInfo(
                    discountsInfo.Card is null ? null : new DiscountCard(discountsInfo.Card.Track),
                    discountsInfo.Discounts?.Select(MapDiscount).ToArray());

        /// <summary>
        /// The type string is compared case-insensitively; any other value, including null,
        /// produces the other discount subtype built from DiscountTypeId, Sum and
        /// SelectivePositions. For the matched type, a null DiscountItems list becomes an empty
        /// array, unlike the null kept by MapDiscountsInfo for a null discount list.
        /// </summary>
        internal static Discount MapDiscount(DiscountRequest discount)
            => string.Equals(discount.Type, "iikoCard", StringComparison.OrdinalIgnoreCase)
                ? new IikoCardDiscount(
                    discount.ProgramId,
                    discount.ProgramName,
                    discount.DiscountItems?.Select(item
                        => new IikoCardDiscountItem(item.PositionId, item.Sum, item.Amount)).ToArray()
                    ?? Array.Empty<IikoCardDiscountItem>())
                : new RmsDiscount(discount.DiscountTypeId, discount.Sum, discount.SelectivePositions);

        /// <summary>
        /// Coupon, manual conditions and dynamic discounts are passed as received.
        /// </summary>
        internal static IikoCard5Info? MapIikoCard5Info(IikoCard5InfoRequest? iikoCard5Info)
            => iikoCard5Info is null
                ? null
                : new IikoCard5Info(
                    iikoCard5Info.Coupon,
                    iikoCard5Info.ApplicableManualConditions,
                    iikoCard5Info.DynamicDiscounts);

        /// <summary>
        /// Receipt options are copied field for field; a null request yields no cheque info.
        /// </summary>
        internal static ChequeAdditionalInfo? MapChequeAdditionalInfo(ChequeAdditionalInfoRequest? chequeAdditionalInfo)
            => chequeAdditionalInfo is null
                ? null
                : new ChequeAdditionalInfo(
                    chequeAdditionalInfo.NeedReceipt,
                    chequeAdditionalInfo.Phone,
                    chequeAdditionalInfo.Email,
                    chequeAdditionalInfo.RetailAddress,
                    chequeAdditionalInfo.SettlementPlace,
                    chequeAdditionalInfo.IsInternetPayment);
    }
}
