/*
 * Holds delivery order fields for the JSON request, each mapped by Newtonsoft.Json to its
 * JsonProperty key. The strings and Marketing carry null! initializers that only quiet nullable
 * warnings, so they stay null until set, while ExpensesDetails is openly optional.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Plugin.App.Models.Zalrevia.CreateDelivery
{
    public sealed partial class DeliveryOrderPayload
    {
        [JsonProperty("isSelfService")]
        public bool IsSelfService { get; set; }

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
    }
}
