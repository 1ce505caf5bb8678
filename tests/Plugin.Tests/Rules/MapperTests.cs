/*
 * Checks how CreateDeliveryMapper and CreateHallMapper turn incoming payloads into a
 * CreateOrderRequest. The tests cover item type names, payment and tips kinds, customers, delivery
 * service types, the hall guest count and the fallback from an empty order id to the task id. Each
 * case starts from a valid payload from Payloads and changes only the field under test, then
 * inspects the mapped request or the exception that Map throws.
 */
using System;
using System.Collections.Generic;
using Plugin.App.Models.Transport.Common;
using Plugin.App.Models.Transport.CreateOrder;
using Plugin.App.Models.Zalrevia.CreateDelivery;
using Plugin.App.Routes.CreateDelivery;
using Plugin.App.Routes.CreateHall;
using Xunit;

namespace Plugin.Tests.Rules
{
    public class MapperTests
    {
        /// <summary>
        /// Every call maps with a new random task id, because none of these delivery tests look at
        /// the id taken from it.
        /// </summary>
        private static CreateOrderRequest MapDelivery(Action<DeliveryOrderPayload> change) =>
            new CreateDeliveryMapper().Map(Payloads.Delivery(change), Guid.NewGuid());

        [Fact]
        public void Maps_item_types_by_name_and_rejects_an_unknown_one()
        {
            // The names differ in case, so mapping by name has to ignore case; the compound item
            // has no product id of its own, only a primary component.
            var request = MapDelivery(order => order.Items = new List<OrderItemRequest>
            {
                new() { Type = "product", ProductId = Guid.NewGuid(), Amount = 1 },
                new() { Type = "COMPOUND", Amount = 1, PrimaryComponent = new CompoundOrderItemComponentRequest { ProductId = Guid.NewGuid() } }
            });

            Assert.IsType<ProductOrderItem>(request.Items[0]);
            Assert.IsType<CompoundOrderItem>(request.Items[1]);
            // The exception message repeats the unsupported type name exactly as it was sent.
            var error = Assert.Throws<NotSupportedException>(() => MapDelivery(order => order.Items[0].Type = "Service"));
            Assert.Equal("Unsupported order item type: Service", error.Message);
        }

        [Fact]
        public void Maps_payment_and_tips_kinds()
        {
            var request = MapDelivery(order =>
            {
                // These are card with a number, external with custom data, external with blank
                // custom data, and "bonus".
                order.Payments = new List<PaymentRequest>
                {
                    new() { PaymentTypeKind = "Card", Number = "4111" },
                    new() { PaymentTypeKind = "external", CustomData = "ref-1" },
                    new() { PaymentTypeKind = "external", CustomData = " " },
                    new() { PaymentTypeKind = "bonus" }
                };
                order.Tips = new List<TipsPaymentRequest> { new() { PaymentTypeKind = "card" }, new() { PaymentTypeKind = "external" } };
            });

            // The card number is carried over, and external custom data becomes additional data.
            // Whitespace-only custom data leaves the additional data null. "bonus" is expected to
            // map to a cash payment.
            Assert.Equal("4111", Assert.IsType<CardPayment>(request.Payments[0]).Number);
            Assert.Equal("ref-1", Assert.IsType<ExternalPaymentAdditionalData>(request.Payments[1].PaymentAdditionalData).CustomData);
            Assert.Null(Assert.IsType<ExternalPayment>(request.Payments[2]).PaymentAdditionalData);
            Assert.IsType<CashPayment>(request.Payments[3]);
            // Tips follow the same idea: "card" gives card tips, and "external" gives cash tips.
            Assert.IsType<CardTipsPayment>(request.Tips[0]);
            Assert.IsType<CashTipsPayment>(request.Tips[1]);
        }

        [Fact]
        public void Maps_a_customer_without_name_as_anonymous()
        {
            var anonymous = MapDelivery(order => order.Customer = new CustomerRequest { Id = Guid.NewGuid(), Name = " ", Phone = "+7001" });
            var regular = MapDelivery(order => order.Customer = new CustomerRequest { Name = "Anna", Surname = "Ivanova" });

            Assert.Equal("+7001", Assert.IsType<AnonymousCustomer>(anonymous.Customer).Name);
            Assert.Equal("Ivanova", Assert.IsType<RegularCustomer>(regular.Customer).Surname);
        }

        [Fact]
        public void Maps_delivery_service_types()
        {
            // The default payload's DeliveryByClient passes straight through.
            Assert.Equal(OrderServiceType.DeliveryByClient, MapDelivery(null).OrderServiceType);
            Assert.Equal(OrderServiceType.DeliveryByCourier,
                MapDelivery(order => order.OrderServiceType = DeliveryOrderServiceType.DeliveryByCourier).OrderServiceType);
            // With the service type cleared and an order type id given instead, the mapped request
            // carries no service type.
            var byType = MapDelivery(order =>
            {
                order.OrderServiceType = null;
                order.OrderTypeId = Guid.NewGuid();
            });
            Assert.Null(byType.OrderServiceType);
            // 7 is not a defined member of the enum, and the mapper refuses it instead of passing
            // it on.
            Assert.Throws<NotSupportedException>(() => MapDelivery(order => order.OrderServiceType = (DeliveryOrderServiceType)7));
        }

        [Fact]
        public void Hall_guest_count_takes_the_guests_before_the_plain_count_and_the_task_id_for_an_empty_order_id()
        {
            var taskId = Guid.NewGuid();
            var mapper = new CreateHallMapper();

            // Both counts are set here, and the count from Guests (3) wins over the plain
            // GuestCount (5).
            var withGuests = mapper.Map(Payloads.Hall(order =>
            {
                order.GuestCount = 5;
                order.Guests = new GuestsRequest { Count = 3 };
            }), taskId);
            // An empty order id makes the mapper fall back to the task id for ExternalId; only the
            // plain count is set here, so it is used.
            var withCount = mapper.Map(Payloads.Hall(order =>
            {
                order.Id = Guid.Empty;
                order.GuestCount = 5;
            }), taskId);

            Assert.Equal(3, withGuests.GuestCount);
            Assert.Equal(5, withCount.GuestCount);
            Assert.Equal(taskId, withCount.ExternalId);
        }

        [Fact]
        public void Hall_customer_needs_a_phone_of_its_own_or_of_the_order()
        {
            var mapper = new CreateHallMapper();

            var error = Assert.Throws<ArgumentException>(() => mapper.Map(
                Payloads.Hall(order => order.Customer = new CustomerRequest { Name = "Anna" }), Guid.NewGuid()));
            var request = mapper.Map(Payloads.Hall(order =>
            {
                order.Phone = "+7002";
                order.Customer = new CustomerRequest { Name = "Anna" };
            }), Guid.NewGuid());

            Assert.Equal("phone is required when customer is set for hall order.", error.Message);
            Assert.Equal("Anna", request.Customer.Name);
        }
    }
}
