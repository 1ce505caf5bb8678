/*
 * End-to-end checks of the create_hall task, which creates a table order. Each test sends a hall
 * payload through Send, which also sets the service print flag, then reads the completion and the
 * host's orders. Send passes no task id, and the answer is expected to carry the payload's order
 * id as its correlation id. The tests cover the full mapping of a payload, the repeat check on the
 * external id, which entries are skipped and which fail, creating a new client, and printing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.App.Models.Zalrevia.CreateDelivery;
using Plugin.App.Models.Zalrevia.CreateHall;
using Resto.Front.Api.Host;
using TerminalService.Sdk;
using TerminalService.Sdk.Enums;
using Xunit;

namespace Plugin.Tests.EndToEnd
{
    public class CreateHallTests
    {
        /// <summary>
        /// CreateOrderSettings is set after the change runs, so a change cannot alter it; only
        /// servicePrint decides the flag.
        /// </summary>
        private static TaskCompletion Send(Terminal terminal, Action<TableOrderPayload> change, bool servicePrint = false)
        {
            var payload = Payloads.Hall(change);
            payload.CreateOrderSettings = new CreateTableOrderSettingsPayload { ServicePrint = servicePrint };
            return terminal.Send("create_hall", payload);
        }

        /// <summary>
        /// Casts the host's only order, and fails the test unless there is exactly one.
        /// </summary>
        private static Order Single(Terminal terminal) => (Order)Assert.Single(terminal.Host.GetOrders(false, true));

        private static void AssertFailed(TaskCompletion completion, string message)
        {
            Assert.Equal(TerminalTaskStatus.Failed, completion.Status);
            Assert.Contains(message, (string)completion.Result["error_message"]);
        }

        /// <summary>
        /// Fills every table order field, including two prepayments and two tips, then checks the
        /// answer and each mapped field.
        /// </summary>
        [Fact]
        public void Creates_the_table_order_and_completes_the_task_with_it()
        {
            using var terminal = new Terminal();
            var orderId = Guid.NewGuid();
            var comboId = Guid.NewGuid();

            var completion = Send(terminal, order =>
            {
                order.Id = orderId;
                order.TableIds = new List<Guid> { Sample.Table };
                order.OrderTypeId = Sample.Hall;
                order.SourceKey = "site";
                order.GuestCount = 3;
                order.PriceCategoryId = Sample.Evening;
                order.TabName = "Window";
                order.Phone = "+7003";
                order.Customer = new CustomerRequest { Id = Sample.RegularClient };
                // The cola is added to the payload's existing items rather than replacing them,
                // and is tied to the combo through comboId.
                order.Items.Add(new OrderItemRequest
                {
                    ProductId = Sample.Cola, Amount = 2, Price = 90,
                    ComboItemInformation = new ComboItemInformationRequest { ComboId = comboId, ComboGroupName = "Drink" }
                });
                order.Combos = new List<ComboRequest> { new() { Id = comboId, Name = "Two colas", Amount = 2, Price = 180 } };
                // Two prepayments and two tips: each is made on the order as the one before left it.
                order.Payments = new List<PaymentRequest>
                {
                    new() { PaymentTypeId = Sample.Card, PaymentTypeKind = "external", CustomData = "ref", Sum = 600, IsPrepay = true },
                    new() { PaymentTypeId = Sample.Cash, Sum = 80, IsPrepay = true }
                };
                order.Tips = new List<TipsPaymentRequest>
                {
                    new() { PaymentTypeId = Sample.Cash, TipsTypeId = Sample.HallTips, Sum = 20 },
                    new() { PaymentTypeId = Sample.Cash, TipsTypeId = Sample.HallTips, Sum = 5 }
                };
                order.DiscountsInfo = new DiscountsInfoRequest { Card = new DiscountCardRequest { Track = Sample.CardNumber } };
                order.IikoCard5Info = new IikoCard5InfoRequest { ApplicableManualConditions = new[] { Sample.Advert } };
                order.ExternalData = new List<ExternalDataRequest> { new() { Key = "waiter", Value = "Olga", IsPublic = false } };
                order.ChequeAdditionalInfo = new ChequeAdditionalInfoRequest { NeedReceipt = true, Email = "guest@example.local" };
            }, servicePrint: true);

            Assert.Equal(TerminalTaskStatus.Complete, completion.Status);
            var created = Single(terminal);
            var result = completion.Result;
            Assert.Equal(orderId, (Guid)result["correlationId"]);
            Assert.Equal(orderId, (Guid)result["orderInfo"]["id"]);
            Assert.Equal(created.Id, (Guid)result["orderInfo"]["posId"]);
            Assert.Equal("HALL-1", (string)result["orderInfo"]["externalNumber"]);
            Assert.Equal("Success", (string)result["orderInfo"]["creationStatus"]);
            Assert.Equal(1, (int)result["orderInfo"]["number"]);
            // The sum equals the two prepayments, 600 + 80 = 680.
            Assert.Equal(680m, (decimal)result["orderInfo"]["sum"]);

            Assert.Equal(Sample.Table, ((Table)created.Tables.Single()).Id);
            Assert.Equal(Sample.Hall, ((OrderType)created.OrderType).Id);
            Assert.Equal(("site", "HALL-1", 3), (created.OriginName, created.ExternalNumber, created.EstimatedGuestsCount));
            Assert.Equal(Sample.Evening, ((PriceCategory)created.PriceCategory).Id);
            Assert.Equal("Window", created.TabName);
            // The customer gives only the id of a known client, and that client must be attached.
            Assert.Equal(Sample.RegularClient, ((Client)created.Client).Id);
            Assert.Equal(2, created.Combos.Single().Amount);
            // Both payments were marked IsPrepay, so both must be processed as prepayments.
            Assert.Equal(new[] { true, true }, created.Payments.Select(payment => payment.IsPrepayProcessed));
            Assert.Equal(Sample.CardNumber, created.DiscountCards.Single().CardNumber);
            Assert.Equal(new[] { Sample.Advert }, created.ManualConditions);
            Assert.False(created.ExternalData["waiter"].IsPublic);
            Assert.Equal("guest@example.local", created.ChequeAdditionalInfo.Email);
            // ServicePrint was set, so every item is expected among the printed ones.
            Assert.Equal(created.Items, created.PrintedItems);
            Assert.Equal(orderId.ToString(), created.ExternalData["iikoTransport.ExternalId"].Value);
            // The tips become donations, in the order they were listed.
            Assert.Equal(new[] { 20m, 5m }, created.Donations.Select(donation => donation.Sum));
        }

        /// <summary>
        /// A delivery order created with the same id does not count as a repeat. Only the second
        /// table order with that id fails, which leaves two orders.
        /// </summary>
        [Fact]
        public void Fails_a_repeated_external_id_but_does_not_count_delivery_orders()
        {
            using var terminal = new Terminal();
            var id = Guid.NewGuid();

            terminal.Send("create_delivery", Payloads.Delivery(), id);
            var first = Send(terminal, order => order.Id = id);
            var repeated = Send(terminal, order => order.Id = id);

            Assert.Equal(TerminalTaskStatus.Complete, first.Status);
            AssertFailed(repeated, $"Hall order already exists (external id): {id}");
            Assert.Equal(2, terminal.Host.GetOrders(false, true).Count);
        }

        /// <summary>
        /// An unknown order type and an unknown price category are left empty and the order still
        /// completes. An unknown table or an empty items list fails and creates nothing, which
        /// Single confirms.
        /// </summary>
        [Fact]
        public void Skips_an_unknown_order_type_and_price_category_but_fails_an_unknown_table_or_an_invalid_payload()
        {
            using var terminal = new Terminal();

            var skipped = Send(terminal, order =>
            {
                order.OrderTypeId = Guid.NewGuid();
                order.PriceCategoryId = Guid.NewGuid();
            });
            var unknownTable = Send(terminal, order => order.TableIds = new List<Guid> { Guid.NewGuid() });
            var invalid = Send(terminal, order => order.Items.Clear());

            Assert.Equal(TerminalTaskStatus.Complete, skipped.Status);
            var created = Single(terminal);
            Assert.Null(created.OrderType);
            Assert.Null(created.PriceCategory);
            AssertFailed(unknownTable, "Table not found: ");
            AssertFailed(invalid, "items must contain at least one item.");
        }

        /// <summary>
        /// A customer without an id makes a new client, named from the customer and given the
        /// order's phone. A customer without a name, or an order without a phone of its own, fails,
        /// even when the customer has a phone.
        /// </summary>
        [Fact]
        public void Attaches_a_new_client_created_from_the_customer_and_the_order_phone()
        {
            using var terminal = new Terminal();

            var created = Send(terminal, order =>
            {
                order.Phone = "+7004";
                order.Customer = new CustomerRequest { Name = "Boris", Surname = "Petrov" };
            });
            var nameless = Send(terminal, order =>
            {
                order.Phone = "+7005";
                order.Customer = new CustomerRequest { Phone = "+7005" };
            });
            var withoutOrderPhone = Send(terminal, order => order.Customer = new CustomerRequest { Name = "Vera", Phone = "+7006" });

            Assert.Equal(TerminalTaskStatus.Complete, created.Status);
            var client = (Client)Single(terminal).Client;
            Assert.Equal(("Boris", "Petrov", "+7004"), (client.Name, client.Surname, client.Phones.Single().PhoneValue));
            Assert.Contains(client, terminal.Host.Clients);
            AssertFailed(nameless, "customer.name is required for new customer.");
            AssertFailed(withoutOrderPhone, "phone");
        }

        /// <summary>
        /// The first send leaves print off. For the second, the host's printer is made unavailable
        /// and print is asked for. The task still completes, and both orders keep no printed items.
        /// </summary>
        [Fact]
        public void Prints_the_cooking_items_only_when_asked_and_keeps_the_order_when_printing_fails()
        {
            using var terminal = new Terminal();

            Send(terminal, null);
            terminal.Host.PrinterAvailable = false;
            var printFailed = Send(terminal, null, servicePrint: true);

            var orders = terminal.Host.GetOrders(false, true).Cast<Order>().ToArray();
            Assert.Equal(TerminalTaskStatus.Complete, printFailed.Status);
            Assert.Equal(2, orders.Length);
            Assert.All(orders, order => Assert.Empty(order.PrintedItems));
        }
    }
}
