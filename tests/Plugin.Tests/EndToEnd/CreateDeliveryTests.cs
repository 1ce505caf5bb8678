/*
 * End-to-end checks of the create_delivery task. Each test builds a terminal and sends a delivery
 * payload altered by a lambda. It then reads both the task's completion (its status, and the JSON
 * result or error_message) and the orders the in-memory host now holds. The completion is read as
 * soon as Send returns, so the asserts hold only if the plug-in answers within that call. Failures
 * come in two kinds: entries the terminal lacks, which must leave no order, and tips that do not
 * suit the order, which fail after the order is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.App.Models.Zalrevia.CreateDelivery;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Host;
using TerminalService.Sdk;
using TerminalService.Sdk.Enums;
using Xunit;

namespace Plugin.Tests.EndToEnd
{
    public class CreateDeliveryTests
    {
        /// <summary>
        /// Created once for the class and shared by every test in it. It is the position id that
        /// ties the pizza item to the discounts that aim at it by position.
        /// </summary>
        private static readonly Guid PizzaPosition = Guid.NewGuid();

        /// <summary>
        /// Sends one create_delivery task whose payload Payloads.Delivery builds from the change.
        /// Tests pass null to keep the payload as it comes, and pass a taskId when the answer or a
        /// repeat must refer to a known task.
        /// </summary>
        private static TaskCompletion Send(Terminal terminal, Action<DeliveryOrderPayload> change, Guid? taskId = null) =>
            terminal.Send("create_delivery", Payloads.Delivery(change), taskId);

        /// <summary>
        /// Only checks that error_message contains the text, so an expected message ending in ": "
        /// matches whatever id follows. Result parses ResultJson anew on each read.
        /// </summary>
        private static void AssertFailed(TaskCompletion completion, string message)
        {
            Assert.Equal(TerminalTaskStatus.Failed, completion.Status);
            Assert.Contains(message, (string)completion.Result["error_message"]);
        }

        /// <summary>
        /// Fills nearly every payload field, then checks both the JSON answer and where each field
        /// landed on the created DeliveryOrder.
        /// </summary>
        [Fact]
        public void Creates_the_delivery_order_and_completes_the_task_with_it()
        {
            using var terminal = new Terminal();
            var taskId = Guid.NewGuid();
            var comboId = Guid.NewGuid();

            var completion = Send(terminal, order =>
            {
                order.OrderServiceType = DeliveryOrderServiceType.DeliveryByCourier;
                order.CompleteBefore = DateTime.Now.AddHours(1);
                order.DeliveryPoint = new DeliveryPointRequest
                {
                    Address = new AddressRequest { StreetId = Sample.Street, House = "7" },
                    Coordinates = new CoordinatesRequest { Latitude = 55.75, Longitude = 37.62 }
                };
                order.DeliveryZone = "North";
                order.MarketingSourceId = Sample.Advert;
                order.AutoConfirmation = true;
                order.Customer = new CustomerRequest { Name = "Anna", Email = "anna@example.local" };
                order.Items = new List<OrderItemRequest>
                {
                    new()
                    {
                        ProductId = Sample.Pizza, Amount = 2, PositionId = PizzaPosition, ProductSizeId = Sample.Large,
                        Modifiers = new List<OrderModifierRequest> { new() { ProductId = Sample.Cheese, ProductGroupId = Sample.Toppings, Amount = 1, Price = 50 } }
                    },
                    new()
                    {
                        Type = "Compound", Amount = 1,
                        PrimaryComponent = new CompoundOrderItemComponentRequest { ProductId = Sample.HalfA },
                        SecondaryComponent = new CompoundOrderItemComponentRequest { ProductId = Sample.HalfB, Price = 250 },
                        CommonModifiers = new List<OrderModifierRequest> { new() { ProductId = Sample.Cheese, Amount = 1 } }
                    },
                    new()
                    {
                        ProductId = Sample.Cola, Amount = 1,
                        ComboItemInformation = new ComboItemInformationRequest { ComboId = comboId, ComboGroupId = Guid.NewGuid(), ComboGroupName = "Drink" }
                    }
                };
                order.Combos = new List<ComboRequest> { new() { Id = comboId, Name = "Lunch", Amount = 1, Price = 100 } };
                order.Payments = new List<PaymentRequest>
                {
                    new() { PaymentTypeId = Sample.Cash, Sum = 1000, IsPrepay = true },
                    new() { PaymentTypeId = Sample.Card, PaymentTypeKind = "Card", Number = "4111", Sum = 690 }
                };
                order.Tips = new List<TipsPaymentRequest> { new() { PaymentTypeId = Sample.Card, TipsTypeId = Sample.Tips, Sum = 100 } };
                order.DiscountsInfo = new DiscountsInfoRequest
                {
                    Card = new DiscountCardRequest { Track = Sample.CardNumber },
                    Discounts = new List<DiscountRequest>
                    {
                        new() { DiscountTypeId = Sample.Flexible, Sum = 50 },
                        new() { Type = "iikoCard", ProgramName = "Loyalty", DiscountItems = new List<IikoCardDiscountItemRequest> { new() { PositionId = PizzaPosition, Sum = 10, Amount = 1 } } }
                    }
                };
                order.IikoCard5Info = new IikoCard5InfoRequest { Coupon = "SPRING" };
                order.ExternalData = new List<ExternalDataRequest> { new() { Key = "source", Value = "site" } };
            }, taskId);

            Assert.Equal(TerminalTaskStatus.Complete, completion.Status);
            var created = Assert.IsType<DeliveryOrder>(Assert.Single(terminal.Host.GetOrders(false, true)));
            var result = completion.Result;
            // The task id appears here as the correlation id and as the order's id in the answer.
            // Below, it is also DeliveryId and the iikoTransport.ExternalId external data. posId
            // is the host's own id for the order.
            Assert.Equal(taskId, (Guid)result["correlationId"]);
            Assert.Equal(taskId, (Guid)result["orderInfo"]["id"]);
            Assert.Equal(created.Id, (Guid)result["orderInfo"]["posId"]);
            Assert.Equal("EXT-1", (string)result["orderInfo"]["externalNumber"]);
            Assert.Equal("Success", (string)result["orderInfo"]["creationStatus"]);
            // The number is 1 because the terminal is fresh and this is its first order. The
            // expected sum works out as 1050 + 590 + 100 = 1740, less 50 = 1690, which equals the
            // two payments, 1000 + 690. So the 10 of the iikoCard discount item is not taken off
            // the sum.
            Assert.Equal(1, (int)result["orderInfo"]["number"]);
            // 2 × 500 + 50, then 300 + 250 + 40, then 100, less the flexible 50.
            Assert.Equal(1690m, (decimal)result["orderInfo"]["sum"]);

            // DeliveryByCourier must resolve to the catalogue's default courier type, not just any
            // courier type; the next test checks that preference.
            Assert.Equal(Sample.CourierDefault, ((OrderType)created.OrderType).Id);
            Assert.Equal(taskId, created.DeliveryId);
            Assert.Equal("7", created.Address.House);
            Assert.Equal((55.75, 37.62), (created.Latitude.Value, created.Longitude.Value));
            Assert.Equal("North", created.Zone);
            Assert.True(created.FixedRestrictions);
            Assert.Equal(Sample.Advert, ((MarketingSource)created.MarketingSource).Id);
            // ConfirmTime is expected because the payload asked for AutoConfirmation.
            Assert.NotNull(created.ConfirmTime);
            Assert.Equal("anna@example.local", ((Client)created.Client).Emails.Single().EmailValue);
            // The customer carries no id, so a new client is expected, holding the email and
            // registered with the host.
            Assert.Contains(created.Client, terminal.Host.Clients);
            // Three items: the pizza with its modifier, the compound of two halves with its common
            // modifier, and the cola that belongs to the Lunch combo. The cola's combo group name
            // must reach the combo's item key.
            Assert.Equal(3, created.Items.Count);
            Assert.Equal("Drink", created.Combos.Single().Items.Keys.Single().GroupName);
            // Only the cash payment was marked IsPrepay, so only it is processed as a prepayment.
            // The card payment keeps its number in its card additional data.
            Assert.Equal(new[] { true, false }, created.Payments.Select(payment => payment.IsPrepayProcessed));
            Assert.Equal("4111", ((CardPaymentItemAdditionalData)created.Payments[1].AdditionalData).CardNumber);
            // The 100 of tips is recorded as a donation, not as a payment.
            Assert.Equal(100m, created.Donations.Single().Sum);
            Assert.Equal(Sample.CardNumber, created.DiscountCards.Single().CardNumber);
            // The iikoCard discount item keeps the position id it named, which is the pizza's.
            Assert.Equal(PizzaPosition, created.LoyaltyDiscounts.Single().Discounts.Single().PositionId);
            Assert.Equal(new[] { "SPRING" }, created.Coupons);
            Assert.Equal("site", created.ExternalData["source"].Value);
            Assert.Equal(taskId.ToString(), terminal.Host.TryGetOrderExternalDataByKey(created, "iikoTransport.ExternalId"));
        }

        /// <summary>
        /// Pickup is removed from the catalogue. That way the unchanged payload, whose service type
        /// is DeliveryByClient according to the expected error, finds no order type.
        /// </summary>
        [Fact]
        public void Resolves_the_order_type_by_id_else_by_service_type_preferring_the_default()
        {
            using var terminal = new Terminal(catalogue => catalogue.OrderTypes.RemoveAll(type => ((OrderType)type).Id == Sample.Pickup));

            // With the service type cleared, the order type can only be found by OrderTypeId.
            Send(terminal, order =>
            {
                order.OrderServiceType = null;
                order.OrderTypeId = Sample.Courier;
                order.DeliveryPoint = new DeliveryPointRequest { ExternalCartographyId = "map-1" };
            });
            // With only the service type given, the default courier type must be picked over the
            // plain courier type. Neither send passes a task id, and both are expected to succeed,
            // although the next test shows that a repeated task id fails.
            Send(terminal, order =>
            {
                order.OrderServiceType = DeliveryOrderServiceType.DeliveryByCourier;
                order.DeliveryPoint = new DeliveryPointRequest { ExternalCartographyId = "map-1" };
            });
            var noType = Send(terminal, null);
            // An unknown id with no service type fails, with the id after the expected text.
            var unknownType = Send(terminal, order =>
            {
                order.OrderServiceType = null;
                order.OrderTypeId = Guid.NewGuid();
            });

            // Only the two successful sends leave orders, listed in the order they were sent.
            Assert.Equal(new[] { Sample.Courier, Sample.CourierDefault },
                terminal.Host.GetOrders(false, true).Select(order => ((OrderType)((Order)order).OrderType).Id));
            AssertFailed(noType, "Order type not found for service type: DeliveryByClient");
            AssertFailed(unknownType, "Order type not found: ");
        }

        /// <summary>
        /// A repeated task id fails with that id in the message, and so does a new task id carrying
        /// an order id already used. Either way, the first order stays the only one.
        /// </summary>
        [Fact]
        public void Fails_a_task_for_a_delivery_or_an_order_that_exists()
        {
            using var terminal = new Terminal();
            var taskId = Guid.NewGuid();
            var orderId = Guid.NewGuid();

            Assert.Equal(TerminalTaskStatus.Complete, Send(terminal, order => order.Id = orderId, taskId).Status);
            // Same task id with the unchanged payload: the repeat is caught by the task id alone.
            AssertFailed(Send(terminal, null, taskId), $"Delivery order already exists: {taskId}");
            // A fresh task id but the first order's id: the repeat is caught by the order id.
            AssertFailed(Send(terminal, order => order.Id = orderId), "Delivery order already exists");
            Assert.Single(terminal.Host.GetOrders(false, true));
        }

        /// <summary>
        /// Each case points one reference at an id the catalogue lacks, or at the track NONE, and
        /// gives the start of the expected error. The local Case packs that pair for MemberData.
        /// </summary>
        public static IEnumerable<object[]> UnknownEntries()
        {
            object[] Case(string message, Action<DeliveryOrderPayload> change) => new object[] { message, change };

            yield return Case("Product not found: ", order => order.Items[0].ProductId = Guid.NewGuid());
            yield return Case("Street not found: ", order => order.DeliveryPoint = new DeliveryPointRequest { Address = new AddressRequest { StreetId = Guid.NewGuid() } });
            yield return Case("Marketing source not found: ", order => order.MarketingSourceId = Guid.NewGuid());
            yield return Case("Payment type not found: ", order => order.Payments = new List<PaymentRequest> { new() { PaymentTypeId = Guid.NewGuid(), Sum = 1 } });
            yield return Case("Discount type not found: ", order => order.DiscountsInfo = new DiscountsInfoRequest { Discounts = new List<DiscountRequest> { new() { DiscountTypeId = Guid.NewGuid() } } });
            yield return Case("Discount card not found by track: NONE", order => order.DiscountsInfo = new DiscountsInfoRequest { Card = new DiscountCardRequest { Track = "NONE" } });
        }

        [Theory]
        [MemberData(nameof(UnknownEntries))]
        public void Fails_with_the_root_cause_when_the_terminal_lacks_an_entry(string message, Action<DeliveryOrderPayload> change)
        {
            using var terminal = new Terminal();

            // These failures come before any order exists, so the host must stay empty.
            AssertFailed(Send(terminal, change), message);
            Assert.Empty(terminal.Host.GetOrders(false, true));
        }

        /// <summary>
        /// Two flexible entries, one aimed at the pizza's position, must merge into one discount of
        /// 30 + 20 = 50 on the pizza only. A percent entry with an empty position list, and a
        /// whole-order entry that names the pizza, both end with no selective products.
        /// </summary>
        [Fact]
        public void Applies_rms_discounts_per_type_on_the_selected_positions_or_the_whole_order()
        {
            using var terminal = new Terminal();

            Send(terminal, order =>
            {
                // Replacing the first item with a pizza at PizzaPosition gives SelectivePositions
                // a position that exists in the order.
                order.Items[0] = Payloads.Product(Sample.Pizza, positionId: PizzaPosition);
                order.DiscountsInfo = new DiscountsInfoRequest
                {
                    Discounts = new List<DiscountRequest>
                    {
                        new() { DiscountTypeId = Sample.Flexible, Sum = 30, SelectivePositions = new[] { PizzaPosition } },
                        new() { DiscountTypeId = Sample.Flexible, Sum = 20 },
                        new() { DiscountTypeId = Sample.Percent, SelectivePositions = new Guid[0] },
                        new() { DiscountTypeId = Sample.WholeOrder, SelectivePositions = new[] { PizzaPosition } }
                    }
                };
            });

            var created = (Order)Assert.Single(terminal.Host.GetOrders(false, true));
            var flexible = created.Discounts[0];
            Assert.Equal(50m, flexible.Sum);
            Assert.Equal(PizzaPosition, ((ProductItem)Assert.Single(flexible.SelectiveProducts)).PositionId);
            Assert.All(created.Discounts.Skip(1), discount => Assert.Empty(discount.SelectiveProducts));
            // One discount per type, in the order each type first appears in the request.
            Assert.Equal(new[] { Sample.Flexible, Sample.Percent, Sample.WholeOrder }, created.Discounts.Select(discount => ((DiscountType)discount.DiscountType).Id));
            Assert.Equal(450m, created.ResultSum);
        }

        /// <summary>
        /// Hall tips do not suit a delivery. The task fails, yet the order already exists and is
        /// tagged with the task id, and no donation is added.
        /// </summary>
        [Fact]
        public void Fails_tips_of_a_type_that_does_not_suit_the_order_after_the_order_is_tagged()
        {
            using var terminal = new Terminal();
            var taskId = Guid.NewGuid();

            var completion = Send(terminal, order => order.Tips = new List<TipsPaymentRequest>
            {
                new() { PaymentTypeId = Sample.Cash, TipsTypeId = Sample.HallTips, Sum = 10 }
            }, taskId);

            AssertFailed(completion, $"Tips type is not applicable to the current order: {Sample.HallTips}");
            // Unlike the unknown-entry failures, the order is kept here.
            var created = (Order)Assert.Single(terminal.Host.GetOrders(false, true));
            Assert.Empty(created.Donations);
            Assert.Equal(taskId.ToString(), created.ExternalData["iikoTransport.ExternalId"].Value);
        }
    }
}
