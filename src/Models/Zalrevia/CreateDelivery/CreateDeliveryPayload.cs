/*
 * Models the JSON request envelope for creating a delivery order: organization id, optional
 * terminal group and settings, and the order itself, each mapped by Newtonsoft.Json to the key in
 * its JsonProperty attribute.
 */
using System;
using Newtonsoft.Json;

namespace Plugin.App.Models.Zalrevia.CreateDelivery
{
    public sealed class CreateDeliveryPayload
    {
        [JsonProperty("organizationId")]
        public Guid OrganizationId { get; set; }

        [JsonProperty("terminalGroupId")]
        public Guid? TerminalGroupId { get; set; }

        [JsonProperty("createOrderSettings")]
        public CreateOrderSettingsPayload? CreateOrderSettings { get; set; }

        [JsonProperty("order")]
        public DeliveryOrderPayload Order { get; set; } = null!;
    }

    /// <summary>
    /// Both settings are nullable, so each one can be left unset on its own without forcing a false
    /// or 0 into the request.
    /// </summary>
    public sealed class CreateOrderSettingsPayload
    {
        [JsonProperty("transportToFrontTimeout")]
        public int? TransportToFrontTimeout { get; set; }

        [JsonProperty("checkStopList")]
        public bool? CheckStopList { get; set; }
    }
}
