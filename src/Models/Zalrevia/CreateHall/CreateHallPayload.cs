/*
 * Models the JSON request for creating a table order: an envelope with organization, optional
 * terminal group and optional settings, wrapping a TableOrderPayload that carries tables,
 * customer, guests, items, combos, payments, tips, discounts and external data. Newtonsoft.Json
 * maps each property to the key in its JsonProperty attribute.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Plugin.App.Models.Zalrevia.CreateDelivery;

namespace Plugin.App.Models.Zalrevia.CreateHall
{
    public sealed class CreateHallPayload
    {
        [JsonProperty("organizationId")]
        public Guid OrganizationId { get; set; }

        [JsonProperty("terminalGroupId")]
        public Guid? TerminalGroupId { get; set; }

        [JsonProperty("createOrderSettings")]
        public CreateTableOrderSettingsPayload? CreateOrderSettings { get; set; }

        [JsonProperty("order")]
        public TableOrderPayload Order { get; set; } = null!;
    }

    /// <summary>
    /// Unlike the delivery settings, these fields are not nullable, so an unset value is false or 0
    /// rather than null.
    /// </summary>
    public sealed class CreateTableOrderSettingsPayload
    {
        [JsonProperty("servicePrint")]
        public bool ServicePrint { get; set; }

        [JsonProperty("transportToFrontTimeout")]
        public int TransportToFrontTimeout { get; set; }

        [JsonProperty("checkStopList")]
        public bool CheckStopList { get; set; }
    }
    
    public sealed class TableOrderPayload
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// The null! initializers here only silence nullable warnings; these properties stay null
        /// until the caller assigns them.
        /// </summary>
        [JsonProperty("externalNumber")]
        public string ExternalNumber { get; set; } = null!;

        [JsonProperty("tableIds")]
        public List<Guid> TableIds { get; set; } = null!;

        [JsonProperty("customer")]
        public CustomerRequest? Customer { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; } = null!;

        [JsonProperty("guestCount")]
        public int GuestCount { get; set; }

        [JsonProperty("guests")]
        public GuestsRequest? Guests { get; set; }

        [JsonProperty("tabName")]
        public string TabName { get; set; } = null!;

        [JsonProperty("menuId")]
        public string MenuId { get; set; } = null!;

        /// <summary>
        /// PriceCategoryId and OrderTypeId are plain Guids, so if never assigned they hold
        /// Guid.Empty rather than null.
        /// </summary>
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
        /// Items is the only list given a real initial value, so it starts empty rather than null
        /// and can be added to directly.
        /// </summary>
        [JsonProperty("items")]
        public List<OrderItemRequest> Items { get; set; } = new();

        [JsonProperty("orderTypeId")]
        public Guid OrderTypeId { get; set; }

        [JsonProperty("chequeAdditionalInfo")]
        public ChequeAdditionalInfoRequest? ChequeAdditionalInfo { get; set; }

        [JsonProperty("externalData")]
        public List<ExternalDataRequest>? ExternalData { get; set; }
    }
}
