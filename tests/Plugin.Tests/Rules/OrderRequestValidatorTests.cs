/*
 * Checks that OrderRequestValidator rejects a mapped request when exactly one rule is broken, and
 * accepts a courier delivery located only by coordinates. The theory cases each pair an expected
 * message fragment with a change to the valid delivery payload. The change is mapped with a fixed
 * task id outside the assertion, so an exception from Map fails the case instead of passing it.
 * The remaining facts cover the ids that come from the task id: an empty task id leaves a delivery
 * without a delivery id and a hall order with an empty id without an external id.
 */
using System;
using System.Collections.Generic;
using Plugin.App.Models.Zalrevia.CreateDelivery;
using Plugin.App.Routes.CreateDelivery;
using Plugin.App.Routes.CreateHall;
using Xunit;

namespace Plugin.Tests.Rules
{
    public class OrderRequestValidatorTests
    {
        /// <summary>
        /// These values are shared by every case. Position is the one position id reused to build
        /// duplicated and unknown position references.
        /// </summary>
        private static readonly Guid TaskId = Guid.NewGuid();
        private static readonly Guid Position = Guid.NewGuid();

        public static IEnumerable<object[]> DeliveryErrors()
        {
            // The helper pairs the expected message fragment with the change, in the order the
            // theory takes its two parameters.
            object[] Case(string message, Action<DeliveryOrderPayload> change) => new object[] { message, change };

            yield return Case("id is required.", order => order.Id = Guid.Empty);
            yield return Case("phone is required.", order => order.Phone = " ");
            // The default payload already has DeliveryByClient, so adding an order type id sets
            // both at once.
            yield return Case("Only one of orderTypeId or orderServiceType", order => order.OrderTypeId = Guid.NewGuid());
            // The default payload has no delivery point, so switching it to courier is enough to
            // break this rule.
            yield return Case("deliveryPoint is required for DeliveryByCourier.",
                order => order.OrderServiceType = DeliveryOrderServiceType.DeliveryByCourier);
            // The deadline is one minute before the local time when the cases are enumerated.
            yield return Case("has already expired.", order => order.CompleteBefore = DateTime.Now.AddMinutes(-1));
            yield return Case("items must contain at least one item.", order => order.Items.Clear());
            yield return Case("items[].productId is required.", order => order.Items[0].ProductId = Guid.Empty);
            yield return Case("items[].amount must be positive.", order => order.Items[0].Amount = 0);
            yield return Case("items[].price cannot be negative.", order => order.Items[0].Price = -1);
            // The component is created without a product id, so the compound item lacks the
            // product it needs.
            yield return Case("items[].primaryComponent.productId is required.", order =>
            {
                order.Items[0].Type = "Compound";
                order.Items[0].PrimaryComponent = new CompoundOrderItemComponentRequest();
            });
            yield return Case("items[].positionId cannot be empty guid.", order => order.Items[0].PositionId = Guid.Empty);
            // The default item and a second item share Position.
            yield return Case("items[].positionId must be unique within the order.", order =>
            {
                order.Items[0].PositionId = Position;
                order.Items.Add(Payloads.Product(Guid.NewGuid(), positionId: Position));
            });
            // The same modifier product appears twice on one item; the differing amounts do not
            // stop it from counting as a duplicate.
            yield return Case("Duplicated modifier", order =>
            {
                var modifier = Guid.NewGuid();
                order.Items[0].Modifiers = new List<OrderModifierRequest>
                {
                    new() { ProductId = modifier, Amount = 1 },
                    new() { ProductId = modifier, Amount = 2 }
                };
            });
            // The item points to a combo id while the order lists no combos at all.
            yield return Case("Order item has reference to combo while combo is not specified.",
                order => order.Items[0].ComboItemInformation = new ComboItemInformationRequest { ComboId = Guid.NewGuid() });
            // The combo's amount is 2 while the default item's amount is 1.
            yield return Case("Combo and its order items should have the same amount", order =>
            {
                var combo = new ComboRequest { Id = Guid.NewGuid(), Name = "Lunch", Amount = 2 };
                order.Combos = new List<ComboRequest> { combo };
                order.Items[0].ComboItemInformation = new ComboItemInformationRequest { ComboId = combo.Id };
            });
            // The same combo instance is listed twice, so the two share one id.
            yield return Case("Combo is duplicated", order =>
            {
                var combo = new ComboRequest { Id = Guid.NewGuid(), Name = "Lunch", Amount = 1 };
                order.Combos = new List<ComboRequest> { combo, combo };
            });
            // The item really has Position, so only the repetition inside the discount is wrong.
            yield return Case("Discounts contain duplicate position ids.", order =>
            {
                order.Items[0].PositionId = Position;
                order.DiscountsInfo = Discount(Position, Position);
            });
            // The default item has no position id, so Position matches nothing in the order.
            yield return Case("Discounts contain unknown position ids", order => order.DiscountsInfo = Discount(Position));
            // This payment has a sum but no payment type id; the next case has a type id but no
            // sum set.
            yield return Case("payments[].paymentTypeId is required.",
                order => order.Payments = new List<PaymentRequest> { new() { Sum = 10 } });
            yield return Case("payments[].sum must be positive.",
                order => order.Payments = new List<PaymentRequest> { new() { PaymentTypeId = Guid.NewGuid() } });
            yield return Case("externalData[].key is required.",
                order => order.ExternalData = new List<ExternalDataRequest> { new() { Key = " " } });
        }

        [Theory]
        [MemberData(nameof(DeliveryErrors))]
        public void Rejects_a_delivery_request_that_breaks_a_rule(string message, Action<DeliveryOrderPayload> change)
        {
            var request = new CreateDeliveryMapper().Map(Payloads.Delivery(change), TaskId);

            // ThrowsAny also accepts exceptions derived from ArgumentException. Contains only
            // needs the fragment to appear, so any wording around it is not checked.
            var error = Assert.ThrowsAny<ArgumentException>(() => new OrderRequestValidator().Validate(request));
            Assert.Contains(message, error.Message);
        }

        [Fact]
        public void Rejects_a_delivery_request_without_delivery_id_and_a_hall_request_without_external_id()
        {
            var validator = new OrderRequestValidator();
            // An empty task id leaves the delivery request with no delivery id. The hall order's
            // id is also empty, so its external id has nothing to fall back to.
            var delivery = new CreateDeliveryMapper().Map(Payloads.Delivery(), Guid.Empty);
            var hall = new CreateHallMapper().Map(Payloads.Hall(order => order.Id = Guid.Empty), Guid.Empty);

            Assert.Equal("deliveryId is required.", Assert.Throws<ArgumentException>(() => validator.Validate(delivery)).Message);
            Assert.Equal("externalId is required.", Assert.Throws<ArgumentException>(() => validator.Validate(hall)).Message);
        }

        [Fact]
        public void Accepts_a_courier_delivery_with_coordinates_only()
        {
            // The delivery point has only coordinates, with no address; the test passes as long as
            // Validate does not throw.
            var request = new CreateDeliveryMapper().Map(Payloads.Delivery(order =>
            {
                order.OrderServiceType = DeliveryOrderServiceType.DeliveryByCourier;
                order.DeliveryPoint = new DeliveryPointRequest { Coordinates = new CoordinatesRequest { Latitude = 55.7, Longitude = 37.6 } };
            }), TaskId);

            new OrderRequestValidator().Validate(request);
        }

        /// <summary>
        /// This builds one discount of a new random type, applied selectively to exactly the given
        /// positions, duplicates included.
        /// </summary>
        private static DiscountsInfoRequest Discount(params Guid[] positions) => new()
        {
            Discounts = new List<DiscountRequest> { new() { DiscountTypeId = Guid.NewGuid(), SelectivePositions = positions } }
        };
    }
}
