/*
 * Defines the JSON request and response bodies for creating a delivery order, serialized with
 * Newtonsoft.Json under the camelCase names in each JsonProperty attribute. DeliveryOrderPayload
 * is the root; it nests a delivery point with address and coordinates, a customer, guest settings,
 * order lines, combos, payments, tips, discounts, receipt details and extra key/value data. The
 * lines, combos and modifiers follow the shape of the transport order model, but here every type
 * is a mutable class with public setters and no validation. A few members start with defaults, so
 * an unset request still carries them. CreateDeliveryResponse and DeliveryOrderInfoResponse
 * describe the reply to such a request.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Plugin.App.Models.Zalrevia.CreateDelivery
{
    public sealed partial class DeliveryOrderPayload
    {
        /// <summary>
        /// Root request body; the class is partial, and the members here make up the delivery
        /// request fields, with nullable types on those that may be omitted.
        /// </summary>
        [JsonProperty("id")]
        public Guid? Id { get; set; }
        [JsonProperty("externalNumber")]
        public string ExternalNumber { get; set; }
        [JsonProperty("completeBefore")]
        public DateTime? CompleteBefore { get; set; }
        [JsonProperty("phone")]
        public string Phone { get; set; }
        [JsonProperty("phoneExtension")]
        public string PhoneExtension { get; set; }
        [JsonProperty("orderTypeId")]
        public Guid? OrderTypeId { get; set; }
        /// <summary>
        /// Nullable, so leaving it unset sends null rather than the enum's default member.
        /// </summary>
        [JsonProperty("orderServiceType")]
        public DeliveryOrderServiceType? OrderServiceType { get; set; }
        [JsonProperty("deliveryPoint")]
        public DeliveryPointRequest DeliveryPoint { get; set; }
        [JsonProperty("comment")]
        public string Comment { get; set; }
        [JsonProperty("customer")]
        public CustomerRequest Customer { get; set; }
        [JsonProperty("guests")]
        public GuestsRequest Guests { get; set; }
        [JsonProperty("marketingSourceId")]
        public Guid? MarketingSourceId { get; set; }
        [JsonProperty("operatorId")]
        public Guid? OperatorId { get; set; }
        /// <summary>
        /// Nullable int, so an unset duration is sent as null rather than zero.
        /// </summary>
        [JsonProperty("deliveryDuration")]
        public int? DeliveryDuration { get; set; }
        [JsonProperty("deliveryZone")]
        public string DeliveryZone { get; set; }
        [JsonProperty("sourceKey")]
        public string SourceKey { get; set; }
        /// <summary>
        /// Items alone starts as an empty list, so a payload with no lines added still sends an
        /// empty array; the other lists start as null.
        /// </summary>
        [JsonProperty("items")]
        public List<OrderItemRequest> Items { get; set; } = new List<OrderItemRequest>();
        [JsonProperty("combos")]
        public List<ComboRequest> Combos { get; set; }
        [JsonProperty("payments")]
        public List<PaymentRequest> Payments { get; set; }
        [JsonProperty("tips")]
        public List<TipsPaymentRequest> Tips { get; set; }
        [JsonProperty("discountsInfo")]
        public DiscountsInfoRequest DiscountsInfo { get; set; }
        [JsonProperty("iikoCard5Info")]
        public IikoCard5InfoRequest IikoCard5Info { get; set; }
        /// <summary>
        /// These two flags are non-nullable bools and are always written, as false when never set.
        /// </summary>
        [JsonProperty("isTrustedPrices")]
        public bool IsTrustedPrices { get; set; }
        [JsonProperty("hasIikoCardDiscounts")]
        public bool HasIikoCardDiscounts { get; set; }
        [JsonProperty("chequeAdditionalInfo")]
        public ChequeAdditionalInfoRequest ChequeAdditionalInfo { get; set; }
        [JsonProperty("externalData")]
        public List<ExternalDataRequest> ExternalData { get; set; }
        [JsonProperty("priceCategoryId")]
        public Guid? PriceCategoryId { get; set; }
        /// <summary>
        /// Nullable, so a request can leave the choice out entirely instead of sending false.
        /// </summary>
        [JsonProperty("autoConfirmation")]
        public bool? AutoConfirmation { get; set; }
    }

    /// <summary>
    /// Where the order goes: coordinates, a structured address, an external map reference and a
    /// free-text comment, each of which may be left null.
    /// </summary>
    public sealed class DeliveryPointRequest
    {
        [JsonProperty("coordinates")]
        public CoordinatesRequest Coordinates { get; set; }
        [JsonProperty("address")]
        public AddressRequest Address { get; set; }
        [JsonProperty("externalCartographyId")]
        public string ExternalCartographyId { get; set; }
        [JsonProperty("comment")]
        public string Comment { get; set; }
    }

    /// <summary>
    /// Plain doubles, so once a coordinates object is attached both values are always written, as 0
    /// when never set.
    /// </summary>
    public sealed class CoordinatesRequest
    {
        [JsonProperty("latitude")]
        public double Latitude { get; set; }
        [JsonProperty("longitude")]
        public double Longitude { get; set; }
    }

    /// <summary>
    /// Address parts are kept as strings, so house, flat or floor values are sent exactly as given,
    /// with no numeric parsing.
    /// </summary>
    public sealed class AddressRequest
    {
        [JsonProperty("streetId")]
        public Guid? StreetId { get; set; }
        [JsonProperty("house")]
        public string House { get; set; }
        [JsonProperty("building")]
        public string Building { get; set; }
        [JsonProperty("flat")]
        public string Flat { get; set; }
        [JsonProperty("entrance")]
        public string Entrance { get; set; }
        [JsonProperty("floor")]
        public string Floor { get; set; }
        [JsonProperty("doorphone")]
        public string Doorphone { get; set; }
        [JsonProperty("index")]
        public string Index { get; set; }
        [JsonProperty("regionId")]
        public Guid? RegionId { get; set; }
        [JsonProperty("line1")]
        public string Line1 { get; set; }
    }

    /// <summary>
    /// Customer details; every member is nullable, so any subset may be sent.
    /// </summary>
    public sealed class CustomerRequest
    {
        [JsonProperty("id")]
        public Guid? Id { get; set; }
        [JsonProperty("phone")]
        public string Phone { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("surname")]
        public string Surname { get; set; }
        [JsonProperty("comment")]
        public string Comment { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("birthdate")]
        public DateTime? Birthdate { get; set; }
        [JsonProperty("receivesNotifications")]
        public bool? ReceivesNotifications { get; set; }
        [JsonProperty("gender")]
        public string Gender { get; set; }
    }

    public sealed class GuestsRequest
    {
        /// <summary>
        /// Defaults to 1, so a payload that never sets the guest count still reports one guest.
        /// </summary>
        [JsonProperty("count")]
        public int Count { get; set; } = 1;
        [JsonProperty("isSplitBetweenPersons")]
        public bool IsSplitBetweenPersons { get; set; }
    }

    /// <summary>
    /// A single shape for both kinds of line: product lines use ProductId, Modifiers and Price,
    /// while compound lines use PrimaryComponent, SecondaryComponent and CommonModifiers, and Type
    /// tells them apart.
    /// </summary>
    public sealed class OrderItemRequest
    {
        [JsonProperty("productId")]
        public Guid ProductId { get; set; }
        [JsonProperty("amount")]
        public decimal Amount { get; set; }
        [JsonProperty("price")]
        public decimal? Price { get; set; }
        [JsonProperty("productSizeId")]
        public Guid? ProductSizeId { get; set; }
        [JsonProperty("comboItemInformation")]
        public ComboItemInformationRequest ComboItemInformation { get; set; }
        [JsonProperty("positionId")]
        public Guid? PositionId { get; set; }
        [JsonProperty("comment")]
        public string Comment { get; set; }
        [JsonProperty("modifiers")]
        public List<OrderModifierRequest> Modifiers { get; set; }
        [JsonProperty("primaryComponent")]
        public CompoundOrderItemComponentRequest PrimaryComponent { get; set; }
        [JsonProperty("secondaryComponent")]
        public CompoundOrderItemComponentRequest SecondaryComponent { get; set; }
        [JsonProperty("commonModifiers")]
        public List<OrderModifierRequest> CommonModifiers { get; set; }
        /// <summary>
        /// Defaults to "Product", so a compound line must have Type set explicitly or it is sent
        /// labelled as a product line.
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; } = "Product";
    }

    /// <summary>
    /// One half of a compound line, with the same fields as CompoundOrderItemComponent in the
    /// transport model.
    /// </summary>
    public sealed class CompoundOrderItemComponentRequest
    {
        [JsonProperty("productId")]
        public Guid ProductId { get; set; }
        [JsonProperty("modifiers")]
        public List<OrderModifierRequest> Modifiers { get; set; }
        [JsonProperty("price")]
        public decimal? Price { get; set; }
        [JsonProperty("positionId")]
        public Guid? PositionId { get; set; }
    }

    /// <summary>
    /// Mirrors Combo, but no constructor checks Name here, so a null name is serialized as null.
    /// </summary>
    public sealed class ComboRequest
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("amount")]
        public int Amount { get; set; }
        [JsonProperty("price")]
        public decimal Price { get; set; }
        [JsonProperty("sourceId")]
        public Guid SourceId { get; set; }
        [JsonProperty("programId")]
        public Guid ProgramId { get; set; }
        [JsonProperty("sizeId")]
        public Guid? SizeId { get; set; }
    }

    public sealed class ComboItemInformationRequest
    {
        [JsonProperty("comboId")]
        public Guid ComboId { get; set; }
        [JsonProperty("comboSourceId")]
        public Guid ComboSourceId { get; set; }
        [JsonProperty("comboGroupId")]
        public Guid ComboGroupId { get; set; }
        [JsonProperty("comboGroupName")]
        public string ComboGroupName { get; set; }
    }

    /// <summary>
    /// Same fields as Modifier in the transport model; ProductId and Amount are non-nullable and
    /// always written.
    /// </summary>
    public sealed class OrderModifierRequest
    {
        [JsonProperty("productId")]
        public Guid ProductId { get; set; }
        [JsonProperty("amount")]
        public decimal Amount { get; set; }
        [JsonProperty("productGroupId")]
        public Guid? ProductGroupId { get; set; }
        [JsonProperty("price")]
        public decimal? Price { get; set; }
        [JsonProperty("positionId")]
        public Guid? PositionId { get; set; }
    }

    /// <summary>
    /// Left unsealed because TipsPaymentRequest extends it with a tips type.
    /// </summary>
    public class PaymentRequest
    {
        [JsonProperty("paymentTypeId")]
        public Guid PaymentTypeId { get; set; }
        [JsonProperty("paymentTypeKind")]
        public string PaymentTypeKind { get; set; }
        [JsonProperty("sum")]
        public decimal Sum { get; set; }
        /// <summary>
        /// These three flags are non-nullable and are always written, as false unless set.
        /// </summary>
        [JsonProperty("isProcessedExternally")]
        public bool IsProcessedExternally { get; set; }
        [JsonProperty("isFiscalizedExternally")]
        public bool IsFiscalizedExternally { get; set; }
        [JsonProperty("isPrepay")]
        public bool IsPrepay { get; set; }
        [JsonProperty("customData")]
        public string CustomData { get; set; }
        [JsonProperty("number")]
        public string Number { get; set; }
        [JsonProperty("cardType")]
        public string CardType { get; set; }
    }

    /// <summary>
    /// A tip is a payment with every PaymentRequest field plus the tips type id, so tips and
    /// payments share one JSON shape apart from tipsTypeId.
    /// </summary>
    public sealed class TipsPaymentRequest : PaymentRequest
    {
        [JsonProperty("tipsTypeId")]
        public Guid TipsTypeId { get; set; }
    }

    /// <summary>
    /// Discount input: an optional card given by its track string and a list of discounts.
    /// </summary>
    public sealed class DiscountsInfoRequest
    {
        [JsonProperty("card")]
        public DiscountCardRequest Card { get; set; }
        [JsonProperty("discounts")]
        public List<DiscountRequest> Discounts { get; set; }
    }

    public sealed class DiscountCardRequest
    {
        [JsonProperty("track")]
        public string Track { get; set; }
    }

    public sealed class DiscountRequest
    {
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("discountTypeId")]
        public Guid DiscountTypeId { get; set; }
        [JsonProperty("sum")]
        public decimal Sum { get; set; }
        /// <summary>
        /// Ids of the positions this discount applies to; null leaves the array out of the
        /// discount's scope entirely.
        /// </summary>
        [JsonProperty("selectivePositions")]
        public Guid[] SelectivePositions { get; set; }
        [JsonProperty("programId")]
        public Guid ProgramId { get; set; }
        [JsonProperty("programName")]
        public string ProgramName { get; set; }
        [JsonProperty("discountItems")]
        public List<IikoCardDiscountItemRequest> DiscountItems { get; set; }
    }

    /// <summary>
    /// Per-position breakdown of a discount, with both the discounted sum and the amount it covers.
    /// </summary>
    public sealed class IikoCardDiscountItemRequest
    {
        [JsonProperty("positionId")]
        public Guid PositionId { get; set; }
        [JsonProperty("sum")]
        public decimal Sum { get; set; }
        [JsonProperty("amount")]
        public decimal Amount { get; set; }
    }

    public sealed class IikoCard5InfoRequest
    {
        [JsonProperty("coupon")]
        public string Coupon { get; set; }
        [JsonProperty("applicableManualConditions")]
        public Guid[] ApplicableManualConditions { get; set; }
        /// <summary>
        /// Newtonsoft writes Guid dictionary keys as strings, so this becomes a JSON object keyed
        /// by Guid text with decimal values.
        /// </summary>
        [JsonProperty("dynamicDiscounts")]
        public Dictionary<Guid, decimal> DynamicDiscounts { get; set; }
    }

    /// <summary>
    /// Receipt details; the two bools are always written, while the strings may be null.
    /// </summary>
    public sealed class ChequeAdditionalInfoRequest
    {
        [JsonProperty("needReceipt")]
        public bool NeedReceipt { get; set; }
        [JsonProperty("phone")]
        public string Phone { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("retailAddress")]
        public string RetailAddress { get; set; }
        [JsonProperty("settlementPlace")]
        public string SettlementPlace { get; set; }
        [JsonProperty("isInternetPayment")]
        public bool IsInternetPayment { get; set; }
    }

    public sealed class ExternalDataRequest
    {
        [JsonProperty("key")]
        public string Key { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }
        /// <summary>
        /// Defaults to true, so each entry is marked public unless IsPublic is set to false.
        /// </summary>
        [JsonProperty("isPublic")]
        public bool IsPublic { get; set; } = true;
    }

    /// <summary>
    /// Reply to the create-delivery call: a correlation id plus details of the created order.
    /// </summary>
    public sealed class CreateDeliveryResponse
    {
        [JsonProperty("correlationId")]
        public Guid CorrelationId { get; set; }

        [JsonProperty("orderInfo")]
        public DeliveryOrderInfoResponse OrderInfo { get; set; }
    }

    public sealed class DeliveryOrderInfoResponse
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("posId")]
        public Guid PosId { get; set; }

        [JsonProperty("externalNumber")]
        public string ExternalNumber { get; set; }

        /// <summary>
        /// Status and ErrorMessage arrive as plain strings, so callers compare text rather than an
        /// enum.
        /// </summary>
        [JsonProperty("creationStatus")]
        public string CreationStatus { get; set; }

        /// <summary>
        /// Number is an int while Sum is a decimal; both are non-nullable and read as 0 if the
        /// reply leaves them out.
        /// </summary>
        [JsonProperty("number")]
        public int Number { get; set; }

        [JsonProperty("sum")]
        public decimal Sum { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
    }
}
