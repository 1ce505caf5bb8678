/*
 * Models the JSON reply to creating a table order: a correlation id plus the created order's info,
 * read by Newtonsoft.Json using the key in each JsonProperty attribute.
 */
using System;
using Newtonsoft.Json;

namespace Plugin.App.Models.Zalrevia.CreateHall
{
    public sealed class CreateHallResponse
    {
        [JsonProperty("correlationId")]
        public Guid CorrelationId { get; set; }

        [JsonProperty("orderInfo")]
        public HallOrderInfoResponse OrderInfo { get; set; } = null!;
    }

    public sealed class HallOrderInfoResponse
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// When the reply has no posId key, Newtonsoft leaves the initializer in place, so PosId
        /// stays Guid.Empty.
        /// </summary>
        [JsonProperty("posId")]
        public Guid PosId { get; set; } = Guid.Empty;

        [JsonProperty("externalNumber")]
        public string ExternalNumber { get; set; } = null!;

        [JsonProperty("number")]
        public int Number { get; set; }

        [JsonProperty("sum")]
        public decimal Sum { get; set; }

        /// <summary>
        /// Likewise, CreationStatus reads as "Success" when the key is absent from the reply.
        /// </summary>
        [JsonProperty("creationStatus")]
        public string CreationStatus { get; set; } = "Success";
    }
}
