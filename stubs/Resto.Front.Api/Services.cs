// Stand-in for the POS front's plug-in API (Resto.Front.Api): the services the host hands a
// plug-in through PluginContext. The in-memory host under Host/ implements them.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Screens;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>The services of the host that loaded the plug-in; set by the host before it creates the plug-in.</summary>
    public static class PluginContext
    {
        public static IOperationService Operations { get; set; }
        public static INotificationService Notifications { get; set; }
    }

    public interface INotificationService
    {
        IObservable<IScreen> ScreenChanged { get; }
    }

    public interface IOperationService
    {
        ICredentials AuthenticateByPin(string pin);
        ICredentials GetDefaultCredentials();
        void ExecuteContinuousOperation(Action<IOperationService> operation);
        IEditSession CreateEditSession();
        ISubmittedEntities SubmitChanges(IEditSession editSession, ICredentials credentials);

        /// <summary>Adds a button to the plugins menu; disposing the result removes it.</summary>
        IDisposable AddButtonToPluginsMenu(string caption, Action<IViewManager> callback);

        IReadOnlyList<IOrder> GetOrders(bool includeDeleted, bool includeDetails);
        IOrder GetOrderById(Guid id);
        IDeliveryOrder TryGetDeliveryOrderById(Guid id);
        string TryGetOrderExternalDataByKey(IOrder order, string key);
        void ProcessPrepay(IOrder order, IPaymentItem paymentItem, ICredentials credentials);
        void AddClientToOrder(IOrder order, IClient client, ICredentials credentials);
        void PrintOrderItems(IOrder order, IReadOnlyList<IOrderCookingItem> items, ICredentials credentials);
        IReadOnlyList<IDonationType> GetDonationTypesCompatibleWith(IOrder order);
        void AddDonation(IOrder order, IDonationType donationType, IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessedExternally, decimal sum, ICredentials credentials, IUser cashier);

        IReadOnlyList<IOrderType> GetOrderTypes();
        IOrderType TryGetOrderTypeById(Guid id);
        IProduct TryGetProductById(Guid id);
        IProductGroup TryGetProductGroupById(Guid id);
        IProductSize TryGetProductSizeById(Guid id);
        IPaymentType TryGetPaymentTypeById(Guid id);
        IDiscountType TryGetDiscountTypeById(Guid id);
        IReadOnlyList<IDiscountCard> GetDiscountCards();
        IMarketingSource TryGetMarketingSourceById(Guid id);
        IPriceCategory TryGetPriceCategoryById(Guid id);
        IStreet TryGetStreetById(Guid id);
        IClient TryGetClientById(Guid id);
        IUser TryGetUserById(Guid id);
        ITable GetTableById(Guid id);
    }
}
