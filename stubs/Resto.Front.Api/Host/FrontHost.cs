// Stand-in for the POS front (the host program), not rebuilt: a plain in-memory host that serves a
// catalogue, keeps the orders and clients that plug-ins create, raises screen changes and keeps
// the plugins-menu buttons. An order read from it is a snapshot: a change is refused on one that
// is outdated, and makes the one it was made on outdated. It checks no licence: the real host
// does that before loading a plug-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Screens;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Editors.Stubs;
using Resto.Front.Api.UI;

namespace Resto.Front.Api.Host;

public sealed class FrontHost : IOperationService, INotificationService
{
    private readonly Catalogue _catalogue;
    private readonly List<Order> _orders = new();
    private readonly List<PluginsMenuButton> _pluginsMenuButtons = new();
    private readonly Subject<IScreen> _screenChanged = new();

    public FrontHost(Catalogue catalogue)
    {
        _catalogue = catalogue ?? throw new ArgumentNullException(nameof(catalogue));
    }

    /// <summary>When false, printing fails as on a terminal whose printer is off.</summary>
    public bool PrinterAvailable { get; set; } = true;

    public IReadOnlyList<PluginsMenuButton> PluginsMenuButtons => _pluginsMenuButtons;

    public IReadOnlyList<Client> Clients => _catalogue.Clients;

    public IObservable<IScreen> ScreenChanged => _screenChanged;

    public void ChangeScreen(IScreen screen) => _screenChanged.OnNext(screen);

    /// <summary>Sets PluginContext to this host, as the host does before it creates a plug-in.</summary>
    public FrontHost Install()
    {
        PluginContext.Operations = this;
        PluginContext.Notifications = this;
        return this;
    }

    public ICredentials AuthenticateByPin(string pin) =>
        new Credentials(_catalogue.Users.FirstOrDefault(user => user.Pin == pin)
                        ?? throw new InvalidOperationException("No user has this pin."));

    public ICredentials GetDefaultCredentials() => new Credentials(null);

    public void ExecuteContinuousOperation(Action<IOperationService> operation) => operation(this);

    public IEditSession CreateEditSession() => new EditSession(this);

    /// <summary>
    /// Credentials are only checked for null in this stub, and no user rights are checked, while
    /// the real front checks the user's rights before it applies the changes.
    /// </summary>
    public ISubmittedEntities SubmitChanges(IEditSession editSession, ICredentials credentials)
    {
        if (credentials == null)
            throw new ArgumentNullException(nameof(credentials));

        var session = (EditSession)editSession;
        session.Apply();
        _catalogue.Clients.AddRange(session.NewClients);
        foreach (var order in session.NewOrders)
        {
            order.Number = _orders.Count + 1;
            _orders.Add(order);
        }

        return new SubmittedEntities(session);
    }

    public IDisposable AddButtonToPluginsMenu(string caption, Action<IViewManager> callback)
    {
        var button = new PluginsMenuButton(caption, callback);
        _pluginsMenuButtons.Add(button);
        return Disposable.Create(() => _pluginsMenuButtons.Remove(button));
    }

    /// <summary>
    /// Both flags are ignored in this stub, which returns every order it keeps, while the real
    /// front leaves deleted orders out unless includeDeleted is true.
    /// </summary>
    public IReadOnlyList<IOrder> GetOrders(bool includeDeleted, bool includeDetails) => _orders.ToArray();

    public IOrder GetOrderById(Guid id) =>
        _orders.FirstOrDefault(order => order.Id == id) ?? throw new InvalidOperationException($"Order not found: {id}");

    public IDeliveryOrder TryGetDeliveryOrderById(Guid id) => _orders.OfType<DeliveryOrder>().FirstOrDefault(order => order.Id == id);

    public string TryGetOrderExternalDataByKey(IOrder order, string key) =>
        Stored(order).ExternalData.TryGetValue(key, out var item) ? item.Value : null;

    public void ProcessPrepay(IOrder order, IPaymentItem paymentItem, ICredentials credentials)
    {
        var payment = (PaymentItem)paymentItem;
        if (!Current(order).Payments.Contains(payment))
            throw new InvalidOperationException("The payment is not on the order.");
        if (payment.IsPrepayProcessed)
            throw new InvalidOperationException("The prepayment is already processed.");
        Changed(order);
        payment.IsPrepayProcessed = true;
    }

    public void AddClientToOrder(IOrder order, IClient client, ICredentials credentials)
    {
        if (!_catalogue.Clients.Contains(client))
            throw new InvalidOperationException("Unknown client.");
        Changed(order).Client = client;
    }

    public void PrintOrderItems(IOrder order, IReadOnlyList<IOrderCookingItem> items, ICredentials credentials)
    {
        if (!PrinterAvailable)
            throw new InvalidOperationException("The printer is not available.");
        Changed(order).PrintedItems.AddRange(items);
    }

    public IReadOnlyList<IDonationType> GetDonationTypesCompatibleWith(IOrder order)
    {
        var orderTypeId = (Stored(order).OrderType as OrderType)?.Id;
        return _catalogue.DonationTypes
            .Where(type => type.OrderTypeIds.Count == 0 || orderTypeId.HasValue && type.OrderTypeIds.Contains(orderTypeId.Value))
            .ToArray();
    }

    public void AddDonation(IOrder order, IDonationType donationType, IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessedExternally, decimal sum, ICredentials credentials, IUser cashier)
    {
        if (!GetDonationTypesCompatibleWith(order).Contains(donationType))
            throw new InvalidOperationException("The donation type does not suit the order.");
        Changed(order).Donations.Add(new Donation
        {
            DonationType = donationType,
            PaymentType = paymentType ?? throw new ArgumentNullException(nameof(paymentType)),
            AdditionalData = additionalData,
            IsProcessedExternally = isProcessedExternally,
            Sum = sum
        });
    }

    public IReadOnlyList<IOrderType> GetOrderTypes() => _catalogue.OrderTypes;
    public IOrderType TryGetOrderTypeById(Guid id) => Find(_catalogue.OrderTypes, id);
    public IProduct TryGetProductById(Guid id) => Find(_catalogue.Products, id);
    public IProductGroup TryGetProductGroupById(Guid id) => Find(_catalogue.ProductGroups, id);
    public IProductSize TryGetProductSizeById(Guid id) => Find(_catalogue.ProductSizes, id);
    public IPaymentType TryGetPaymentTypeById(Guid id) => Find(_catalogue.PaymentTypes, id);
    public IDiscountType TryGetDiscountTypeById(Guid id) => Find(_catalogue.DiscountTypes, id);
    public IReadOnlyList<IDiscountCard> GetDiscountCards() => _catalogue.DiscountCards;
    public IMarketingSource TryGetMarketingSourceById(Guid id) => Find(_catalogue.MarketingSources, id);
    public IPriceCategory TryGetPriceCategoryById(Guid id) => Find(_catalogue.PriceCategories, id);
    public IStreet TryGetStreetById(Guid id) => Find(_catalogue.Streets, id);
    public IClient TryGetClientById(Guid id) => Find(_catalogue.Clients, id);
    public IUser TryGetUserById(Guid id) => Find(_catalogue.Users, id);

    public ITable GetTableById(Guid id) => Find(_catalogue.Tables, id) ?? throw new InvalidOperationException($"Table not found: {id}");

    private static T Find<T>(IEnumerable<T> entries, Guid id) where T : CatalogueEntry => entries.FirstOrDefault(entry => entry.Id == id);

    /// <summary>The order as it is now, read through any snapshot of it.</summary>
    private Order Stored(IOrder order) =>
        _orders.FirstOrDefault(stored => stored.Id == order.Id) ?? throw new InvalidOperationException("The order is not on this terminal.");

    /// <summary>The order, when the given snapshot is its current one.</summary>
    private Order Current(IOrder order)
    {
        var stored = Stored(order);
        return stored == order ? stored : throw new InvalidOperationException($"The order is outdated: it was changed after it was read: {order.Id}");
    }

    /// <summary>Replaces the current order with a snapshot that a change is made on.</summary>
    internal Order Changed(IOrder order)
    {
        var snapshot = Current(order).Snapshot();
        _orders[_orders.IndexOf((Order)order)] = snapshot;
        return snapshot;
    }

    private sealed class SubmittedEntities : ISubmittedEntities
    {
        private readonly EditSession _session;

        public SubmittedEntities(EditSession session)
        {
            _session = session;
        }

        public IOrder Get(INewOrderStub stub) => Created(_session.NewOrders, stub);
        public IDeliveryOrder Get(INewDeliveryOrderStub stub) => (DeliveryOrder)Created(_session.NewOrders, stub);
        public IClient Get(INewClientStub stub) => Created(_session.NewClients, stub);
        public IPaymentItem Get(INewPaymentItemStub stub) => Created(_session.NewPayments, stub);

        private static T Created<T>(IEnumerable<T> created, object stub) where T : class =>
            created.FirstOrDefault(entity => entity == stub) ?? throw new InvalidOperationException("Not created by this submit.");
    }
}

/// <summary>A button that a plug-in added to the host's plugins menu.</summary>
public sealed class PluginsMenuButton
{
    public PluginsMenuButton(string caption, Action<IViewManager> callback)
    {
        Caption = caption;
        Callback = callback;
    }

    public string Caption { get; }
    public Action<IViewManager> Callback { get; }
}
