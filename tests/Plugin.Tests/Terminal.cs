/*
 * Starts the plug-in against an in-process host and terminal server for tests. A Terminal copies
 * the sample catalogue, lets the test change it, and installs it into a FrontHost. It then makes a
 * fresh TerminalServer the current one and only then creates EntryPoint, so the plug-in starts
 * with both already in place. Tests send tasks through Send as JSON and get back a TaskCompletion.
 * Because the host context and the current server are shared by the whole process, tests run one
 * at a time. Sample holds the fixed ids of the catalogue's entities so payloads and assertions can
 * refer to them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Plugin;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Host;
using TerminalService.Sdk;
using Xunit;

// The host's PluginContext and the terminal server are process-wide, as on a real terminal.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    /// <summary>A terminal with the plug-in started the way the host starts it.</summary>
    internal sealed class Terminal : IDisposable
    {
        /// <summary>
        /// The change must run before Install, so the host is built from the altered catalogue.
        /// </summary>
        public Terminal(Action<Catalogue> change = null)
        {
            Catalogue = Sample.Catalogue();
            change?.Invoke(Catalogue);
            Host = new FrontHost(Catalogue).Install();
            // This sets the shared current server and keeps the same instance for Send; each new
            // Terminal replaces the previous current server.
            Server = TerminalServer.Current = new TerminalServer();
            Plugin = new EntryPoint();
        }

        public Catalogue Catalogue { get; }
        public FrontHost Host { get; }
        public TerminalServer Server { get; }
        public EntryPoint Plugin { get; }

        /// <summary>
        /// The payload is serialized with Newtonsoft.Json defaults, and the task id is handed to
        /// the server as given, null included.
        /// </summary>
        public TaskCompletion Send(string method, object payload, Guid? taskId = null) =>
            Server.SendTask(method, JsonConvert.SerializeObject(payload), taskId);

        /// <summary>
        /// Only the plug-in is disposed; the current server stays in place until the next Terminal
        /// replaces it.
        /// </summary>
        public void Dispose() => Plugin.Dispose();
    }

    /// <summary>The sample terminal's catalogue.</summary>
    internal static class Sample
    {
        /// <summary>
        /// The ids are fixed so tests can name the same entities the catalogue holds; Pizza is the
        /// item in every default payload.
        /// </summary>
        public static readonly Guid Pizza = new("10000000-0000-0000-0000-000000000001");
        public static readonly Guid HalfA = new("10000000-0000-0000-0000-000000000002");
        public static readonly Guid HalfB = new("10000000-0000-0000-0000-000000000003");
        public static readonly Guid Cola = new("10000000-0000-0000-0000-000000000004");
        public static readonly Guid Cheese = new("10000000-0000-0000-0000-000000000005");
        public static readonly Guid Toppings = new("11000000-0000-0000-0000-000000000001");
        public static readonly Guid Large = new("12000000-0000-0000-0000-000000000001");
        public static readonly Guid Courier = new("20000000-0000-0000-0000-000000000001");
        /// <summary>
        /// This is the one courier order type marked as the default for its service type, next to
        /// the unmarked Courier.
        /// </summary>
        public static readonly Guid CourierDefault = new("20000000-0000-0000-0000-000000000002");
        public static readonly Guid Pickup = new("20000000-0000-0000-0000-000000000003");
        public static readonly Guid Hall = new("20000000-0000-0000-0000-000000000004");
        public static readonly Guid Cash = new("30000000-0000-0000-0000-000000000001");
        public static readonly Guid Card = new("30000000-0000-0000-0000-000000000002");
        /// <summary>
        /// Flexible takes a flexible sum and can be applied selectively, Percent is selective only,
        /// and WholeOrder is neither.
        /// </summary>
        public static readonly Guid Flexible = new("40000000-0000-0000-0000-000000000001");
        public static readonly Guid Percent = new("40000000-0000-0000-0000-000000000002");
        public static readonly Guid WholeOrder = new("40000000-0000-0000-0000-000000000003");
        /// <summary>
        /// This is the number of the catalogue's only discount card.
        /// </summary>
        public const string CardNumber = "CARD-1";
        public static readonly Guid Tips = new("50000000-0000-0000-0000-000000000001");
        /// <summary>
        /// HallTips is limited to the Hall order type, while Tips has no order type restriction.
        /// </summary>
        public static readonly Guid HallTips = new("50000000-0000-0000-0000-000000000002");
        public static readonly Guid Table = new("60000000-0000-0000-0000-000000000001");
        public static readonly Guid Street = new("70000000-0000-0000-0000-000000000001");
        public static readonly Guid Advert = new("80000000-0000-0000-0000-000000000001");
        public static readonly Guid Evening = new("81000000-0000-0000-0000-000000000001");
        public static readonly Guid RegularClient = new("90000000-0000-0000-0000-000000000001");

        /// <summary>
        /// Each call builds a new catalogue, so one Terminal's change does not reach another test.
        /// The two halves cost 300 and 200, adding up to the pizza's 500. The plug-in user gets a
        /// new random id every time.
        /// </summary>
        public static Catalogue Catalogue() => new()
        {
            Products =
            {
                new Product { Id = Pizza, Name = "Pizza", Price = 500 },
                new Product { Id = HalfA, Name = "Half A", Price = 300 },
                new Product { Id = HalfB, Name = "Half B", Price = 200 },
                new Product { Id = Cola, Name = "Cola", Price = 100 },
                new Product { Id = Cheese, Name = "Cheese", Price = 40 }
            },
            ProductGroups = { new ProductGroup { Id = Toppings, Name = "Toppings" } },
            ProductSizes = { new ProductSize { Id = Large, Name = "Large" } },
            OrderTypes =
            {
                new OrderType { Id = Courier, Name = "Courier", OrderServiceType = OrderServiceTypes.DeliveryByCourier },
                new OrderType { Id = CourierDefault, Name = "Courier (default)", OrderServiceType = OrderServiceTypes.DeliveryByCourier, IsDefaultForServiceType = true },
                new OrderType { Id = Pickup, Name = "Pickup", OrderServiceType = OrderServiceTypes.DeliveryByClient },
                new OrderType { Id = Hall, Name = "Hall", OrderServiceType = OrderServiceTypes.Common }
            },
            PaymentTypes = { new PaymentType { Id = Cash, Name = "Cash" }, new PaymentType { Id = Card, Name = "Card" } },
            DiscountTypes =
            {
                new DiscountType { Id = Flexible, Name = "Flexible", DiscountByFlexibleSum = true, CanApplySelectively = true },
                new DiscountType { Id = Percent, Name = "10 %", CanApplySelectively = true },
                new DiscountType { Id = WholeOrder, Name = "Whole order" }
            },
            DiscountCards = { new DiscountCard { CardNumber = CardNumber } },
            DonationTypes =
            {
                new DonationType { Id = Tips, Name = "Tips" },
                new DonationType { Id = HallTips, Name = "Hall tips", OrderTypeIds = new List<Guid> { Hall } }
            },
            Tables = { new Table { Id = Table, Name = "1" } },
            Streets = { new Street { Id = Street, Name = "Main street" } },
            Users = { new User { Id = Guid.NewGuid(), Name = "Plug-in user", Pin = "<iiko-user-pin>" } },
            MarketingSources = { new MarketingSource { Id = Advert, Name = "Advert" } },
            PriceCategories = { new PriceCategory { Id = Evening, Name = "Evening" } },
            Clients = { new Client { Id = RegularClient, Name = "Regular" } }
        };
    }
}
