/*
 * Builds valid create-delivery and create-hall payloads, each with one sample pizza item. A test's
 * callback can then change only the order it is about before the order is wrapped. Product builds
 * the single item used by both builders, and tests also call it directly.
 */
using System;
using System.Collections.Generic;
using Plugin.App.Models.Zalrevia.CreateDelivery;
using Plugin.App.Models.Zalrevia.CreateHall;

namespace Plugin.Tests
{
    /// <summary>Valid payloads that a test changes in the one place it is about.</summary>
    internal static class Payloads
    {
        public static CreateDeliveryPayload Delivery(Action<DeliveryOrderPayload> change = null)
        {
            var order = new DeliveryOrderPayload
            {
                Id = Guid.NewGuid(),
                ExternalNumber = "EXT-1",
                Phone = "+70000000001",
                OrderServiceType = DeliveryOrderServiceType.DeliveryByClient,
                Items = new List<OrderItemRequest> { Product(Sample.Pizza) }
            };
            // The callback runs after the defaults are set, so it can override or clear any of
            // them; a null callback leaves the valid payload unchanged.
            change?.Invoke(order);
            return new CreateDeliveryPayload { Order = order };
        }

        public static CreateHallPayload Hall(Action<TableOrderPayload> change = null)
        {
            var order = new TableOrderPayload
            {
                Id = Guid.NewGuid(),
                ExternalNumber = "HALL-1",
                Items = new List<OrderItemRequest> { Product(Sample.Pizza) }
            };
            change?.Invoke(order);
            return new CreateHallPayload { Order = order };
        }

        /// <summary>
        /// With the defaults, an item is one unit with no position id, which is how the sample item
        /// in both builders is made.
        /// </summary>
        public static OrderItemRequest Product(Guid productId, decimal amount = 1, Guid? positionId = null) =>
            new() { ProductId = productId, Amount = amount, PositionId = positionId };
    }
}
