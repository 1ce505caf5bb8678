using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Plugin.App.Models.Zalrevia.CreateDelivery
{
    /// <summary>
    /// Delivery order body. It shares most fields with TableOrderPayload but carries a delivery
    /// point, a deadline and a self-service flag instead of tables.
    /// </summary>
    public sealed class DeliveryOrderPayload
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("externalNumber")]
        public string ExternalNumber { get; set; } = null!;

        [JsonProperty("phone")]
        public string Phone { get; set; } = null!;

        [JsonProperty("isSelfService")]
        public bool IsSelfService { get; set; }

        /// <summary>
        /// Not nullable, so an unset deadline serializes as DateTimeOffset.MinValue rather than
        /// being left out.
        /// </summary>
        [JsonProperty("completeBefore")]
        public DateTimeOffset CompleteBefore { get; set; }

        [JsonProperty("deliveryPoint")]
        public DeliveryPointRequest DeliveryPoint { get; set; } = null!;

        [JsonProperty("customer")]
        public CustomerRequest Customer { get; set; } = null!;

        [JsonProperty("guestCount")]
        public int GuestCount { get; set; }

        [JsonProperty("additionalInfo")]
        public string AdditionalInfo { get; set; } = null!;

        [JsonProperty("expensesDetails")]
        public ExpensesDetailsRequest? ExpensesDetails { get; set; }

        [JsonProperty("marketing")]
        public MarketingRequest Marketing { get; set; } = null!;

        [JsonProperty("customerComment")]
        public string CustomerComment { get; set; } = null!;

        [JsonProperty("menuId")]
        public string MenuId { get; set; } = null!;

        [JsonProperty("priceCategoryId")]
        public Guid PriceCategoryId { get; set; }

        [JsonProperty("combos")]
        public List<ComboRequest>? Combos { get; set; }

        [JsonProperty("payments")]
        public List<PaymentRequest> Payments { get; set; } = null!;

        [JsonProperty("tips")]
        public List<TipsPaymentRequest> Tips { get; set; } = null!;

        [JsonProperty("sourceKey")]
        public string SourceKey { get; set; } = null!;

        [JsonProperty("discountsInfo")]
        public DiscountsInfoRequest? DiscountsInfo { get; set; }

        [JsonProperty("iikoCard5Info")]
        public IikoCard5InfoRequest? IikoCard5Info { get; set; }

        [JsonProperty("isTrustedPrices")]
        public bool IsTrustedPrices { get; set; }

        [JsonProperty("hasIikoCardDiscounts")]
        public bool HasIikoCardDiscounts { get; set; }

        /// <summary>
        /// Only Items starts as an empty list. The other null! lists stay null until assigned and
        /// serialize as null.
        /// </summary>
        [JsonProperty("items")]
        public List<OrderItemRequest> Items { get; set; } = new();

        /// <summary>
        /// An unset order type is sent as an empty guid.
        /// </summary>
        [JsonProperty("orderTypeId")]
        public Guid OrderTypeId { get; set; }

        [JsonProperty("chequeAdditionalInfo")]
        public ChequeAdditionalInfoRequest? ChequeAdditionalInfo { get; set; }

        [JsonProperty("externalData")]
        public List<ExternalDataRequest>? ExternalData { get; set; }
    }
}
