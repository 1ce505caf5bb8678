/*
 * Turns transport create-order requests into saved front-office orders: delivery orders through
 * Convert and table orders through ConvertHallOrder. It also finds orders created earlier by their
 * transport id. Each conversion fills one edit session inside an operation with the customer,
 * items, combos, payments, discounts and loyalty data, then submits it in one call with the
 * injected credentials. Prepayments, client assignment and kitchen printing need saved entities,
 * so they run after that submit, and the order is read again after each of these steps. The
 * transport id is then written as order external data in its own session, and this is the data the
 * two lookup methods search; tips are added last as donations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.App.Extensions;
using Plugin.App.Models.Transport.Common;
using Plugin.App.Models.Transport.CreateOrder;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Editors.Stubs;
using Serilog;

namespace Plugin.App.Converters
{
    public sealed partial class OrderConverter
    {
        /// <summary>
        /// Key under which SetTransportExternalId stores the request's id.
        /// TryGetDeliveryOrderByDeliveryId and TryGetOrderByTransportExternalId search by this same
        /// key, so all three depend on this one value.
        /// </summary>
        private const string TransportExternalIdKey = "iikoTransport.ExternalId";

        /// <summary>
        /// Serves as the entry point for operations and for catalogue lookups (products, sizes,
        /// discount types, streets, payment types) while stubs are built.
        /// </summary>
        private readonly IOperationService _operationService;
        /// <summary>
        /// Used to submit the main edit session, prepayments, client assignment, printing and
        /// donations; SetTransportExternalId uses the service's default credentials instead.
        /// </summary>
        private readonly ICredentials _credentials;
        /// <summary>
        /// Only records printing failures, which are logged instead of rethrown.
        /// </summary>
        private readonly ILogger _logger;

        public OrderConverter(IOperationService operationService, ICredentials credentials, ILogger logger)
        {
            _operationService = operationService;
            _credentials = credentials;
            _logger = logger;
        }

        /// <summary>
        /// Builds and saves a delivery order of the given type. Returns the order as read again
        /// after prepayments, the external id write and tips. Throws if the operation ends without
        /// a saved order.
        /// </summary>
        public IDeliveryOrder Convert(
            CreateOrderRequest request,
            IOrderType orderType)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            if (orderType == null)
                throw new ArgumentNullException(nameof(orderType));

            // Assigned inside the operation callback and stays null until the submit there returns
            // an entity; the check after the operation turns a null into an exception.
            IDeliveryOrder savedOrder = null;
            _operationService.ExecuteContinuousOperationWithCorrectErrorHandling(operationService =>
            {
                // Collects payment stubs flagged IsPrepay by AddPaymentsToEditSession. They can
                // only be processed once the submit has turned them into saved payment items.
                var prepaymentStubs = new List<INewPaymentItemStub>();

                var editSession = operationService.CreateEditSession();

                // Resolved before CreateDeliveryOrder because the order is created with the client
                // stub; null for anonymous or absent customers.
                var customer = FindOrCreateCustomer(editSession, request.Customer, request.Phone);
                var deliveryAddress = ConvertAddress(request.DeliveryPoint);
                // Minutes from the request, for example 45 becomes a 45-minute TimeSpan; null when
                // the request has none.
                var deliveryDuration = request.DeliveryDuration.HasValue
                    ? TimeSpan.FromMinutes(request.DeliveryDuration.Value)
                    : (TimeSpan?)null;
                // The creation time is the local clock. The phone, address, CompleteBefore, order
                // type, client and operator are fixed here; the rest of the order is shaped by
                // AddOrderChanges on this same stub.
                var deliveryOrder = editSession.CreateDeliveryOrder(
                    request.Id,
                    request.DeliveryId,
                    null,
                    DateTime.Now,
                    request.Phone,
                    deliveryAddress,
                    request.CompleteBefore,
                    orderType,
                    customer,
                    ResolveOperator(request.OperatorId),
                    deliveryDuration,
                    null,
                    false,
                    request.HasIikoCardDiscounts,
                    request.PhoneExtension);

                AddOrderChanges(editSession, deliveryOrder, request, orderType, prepaymentStubs);

                // One submit saves the order together with its client, items, combos, payments,
                // discounts and external data. The returned entities map each stub to its saved
                // counterpart through Get.
                var submittedEntities = operationService.SubmitChanges(editSession, _credentials);
                savedOrder = submittedEntities.Get(deliveryOrder);

                // Processing prepayments changes the saved order, so it is read again by id
                // afterwards. The as-cast yields null if the order read back is not a delivery
                // order.
                if (prepaymentStubs.Count > 0)
                {
                    ProcessTransportPrepayments(operationService, prepaymentStubs, savedOrder, submittedEntities);
                    savedOrder = operationService.GetOrderById(savedOrder.Id) as IDeliveryOrder;
                }
            });

            if (savedOrder == null)
                throw new InvalidOperationException("Delivery order was not persisted.");

            // Runs after the main operation in a separate session and stores DeliveryId under
            // TransportExternalIdKey. Because of this, TryGetDeliveryOrderByDeliveryId can match
            // on external data as well as on the order's own DeliveryId.
            SetTransportExternalId(savedOrder, request.DeliveryId);
            // AddTipsDonations returns IOrder: the same instance when there are no tips, otherwise
            // a freshly read order, which is cast back to a delivery order.
            savedOrder = (IDeliveryOrder)AddTipsDonations(savedOrder, request.Tips);

            return savedOrder;
        }

        /// <summary>
        /// Returns the first non-deleted delivery order whose DeliveryId equals the id, or whose
        /// transport external data equals the id's text; returns null if none matches.
        /// Guid.ToString gives the 36-character hyphenated form, and the case-insensitive
        /// comparison still matches text stored in upper case. Every order is loaded with details
        /// and checked one by one.
        /// </summary>
        public IDeliveryOrder TryGetDeliveryOrderByDeliveryId(Guid deliveryId)
        {
            return _operationService
                .GetOrders(includeDeleted: false, includeDetails: true)
                .OfType<IDeliveryOrder>()
                .FirstOrDefault(order =>
                    order.DeliveryId == deliveryId ||
                    string.Equals(
                        _operationService.TryGetOrderExternalDataByKey(order, TransportExternalIdKey),
                        deliveryId.ToString(),
                        StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Applies the request's fields to the new delivery order stub. Items, combos and modifiers
        /// must be added before discounts, because ApplySelectiveDiscount finds its targets only
        /// among the stubs recorded in the StubContext while items are added.
        /// </summary>
        private void AddOrderChanges(
            IEditSession editSession,
            INewDeliveryOrderStub deliveryOrder,
            CreateOrderRequest order,
            IOrderType orderType,
            List<INewPaymentItemStub> prepaymentStubs)
        {
            editSession.SetOrderType(orderType, deliveryOrder);

            if (!string.IsNullOrWhiteSpace(order.SourceKey))
                editSession.ChangeOrderOriginName(order.SourceKey, deliveryOrder);

            editSession.ChangeOrderExternalNumber(order.ExternalNumber, deliveryOrder);
            editSession.ChangeOrderPricingTime(order.CompleteBefore, deliveryOrder);
            // The guest count falls back to 1 when the request has no Guests block.
            editSession.ChangeEstimatedOrderGuestsCount(order.Guests?.Count ?? 1, deliveryOrder);

            var regularCustomer = order.Customer as RegularCustomer;
            // A single guest holds every item. It carries the regular customer's name, or null for
            // an anonymous or absent customer.
            var guest = editSession.AddOrderGuest(regularCustomer?.Name, deliveryOrder);
            var context = new StubContext();

            // Items with combo information are set aside and added only through AddCombo, so an
            // item whose ComboId matches no entry in Combos is never added to the order.
            var comboItems = order.Items.Where(item => item.ComboItemInformation != null).ToList();
            foreach (var item in order.Items.Where(item => item.ComboItemInformation == null))
                AddOrderItem(editSession, deliveryOrder, guest, item, context);

            if (order.Combos != null)
            {
                foreach (var combo in order.Combos)
                    AddCombo(editSession, deliveryOrder, guest, combo, comboItems, context);
            }

            editSession.AddDeliveryAutoAddition(deliveryOrder);

            if (order.Payments != null)
                AddPaymentsToEditSession(editSession, deliveryOrder, order.Payments, prepaymentStubs);

            if (order.DiscountsInfo != null)
                AddOrderDiscounts(editSession, deliveryOrder, order.DiscountsInfo, context);

            if (order.IikoCard5Info != null)
                AddIikoCard5Info(editSession, deliveryOrder, order.IikoCard5Info);

            if (order.ExternalData != null)
            {
                foreach (var externalData in order.ExternalData)
                    editSession.AddOrderExternalData(
                        externalData.Key,
                        new ExternalDataItem(externalData.Value, externalData.IsPublic),
                        deliveryOrder);
            }

            // The split flag defaults to false when the request has no Guests block.
            editSession.ChangeDeliverySplitBetweenPersons(order.Guests?.IsSplitBetweenPersons ?? false, deliveryOrder);

            editSession.ChangeDeliveryComment(order.Comment, deliveryOrder);

            if (order.DeliveryPoint?.Coordinates != null)
            {
                editSession.ChangeDeliveryLocation(
                    order.DeliveryPoint.Coordinates.Latitude,
                    order.DeliveryPoint.Coordinates.Longitude,
                    deliveryOrder);
            }

            if (!string.IsNullOrWhiteSpace(order.DeliveryZone))
                editSession.ChangeDeliveryZone(order.DeliveryZone, deliveryOrder);

            // Fixed restrictions are turned on whenever a zone or a duration is given; for
            // example, a request with only DeliveryDuration = 30 still sets them.
            if (!string.IsNullOrWhiteSpace(order.DeliveryZone) || order.DeliveryDuration.HasValue)
                editSession.ChangeDeliveryFixedRestrictions(true, deliveryOrder);

            // Unlike the optional lookups in ConvertHallOrder, an unknown marketing source id
            // fails the whole conversion.
            if (order.MarketingSourceId.HasValue)
            {
                var marketingSource = _operationService.TryGetMarketingSourceById(order.MarketingSourceId.Value);
                if (marketingSource == null)
                    throw new InvalidOperationException($"Marketing source not found: {order.MarketingSourceId.Value}");

                editSession.ChangeDeliveryMarketingSource(deliveryOrder, marketingSource);
            }

            // Three cases: true confirms now, false sends a null confirm time, and an absent value
            // leaves the confirm time untouched.
            if (order.AutoConfirmation.HasValue)
            {
                editSession.ChangeDeliveryConfirmTime(
                    order.AutoConfirmation.Value ? DateTime.Now : (DateTime?)null,
                    deliveryOrder);
            }

            // Anonymous customers get no client record; their name is stored only as the
            // delivery's client name.
            if (order.Customer is AnonymousCustomer anonymousCustomer)
                editSession.ChangeDeliveryClientName(anonymousCustomer.Name, deliveryOrder);

            if (order.ChequeAdditionalInfo != null)
                SetChequeAdditionalInfo(editSession, deliveryOrder, order.ChequeAdditionalInfo);
        }

        /// <summary>
        /// A null id gives a null operator. An unknown id passes on whatever TryGetUserById
        /// returns, with no exception raised here.
        /// </summary>
        private IUser ResolveOperator(Guid? operatorId)
        {
            if (!operatorId.HasValue)
                return null;

            return _operationService.TryGetUserById(operatorId.Value);
        }

        /// <summary>
        /// Returns null when the customer is not a RegularCustomer (anonymous or null), and the
        /// existing client when its Id matches one. Otherwise it returns a new client stub in the
        /// edit session. A new client needs the order phone, which becomes its main phone, and a
        /// non-blank name. Its Id is the requested one or a fresh Guid, so a requested Id that
        /// matches no client creates a client with that Id.
        /// </summary>
        private IClientStub FindOrCreateCustomer(
            IEditSession editSession,
            Customer customer,
            string orderPhone)
        {
            if (!(customer is RegularCustomer regularCustomer))
                return null;

            IClient existingClient = null;
            if (regularCustomer.Id.HasValue)
                existingClient = _operationService.TryGetClientById(regularCustomer.Id.Value);

            if (existingClient != null)
                return existingClient;

            if (string.IsNullOrWhiteSpace(orderPhone))
                throw new ArgumentException("phone is required for new customer.");

            if (string.IsNullOrWhiteSpace(regularCustomer.Name))
                throw new ArgumentException("customer.name is required for new customer.");

            var newClient = editSession.CreateClient(
                regularCustomer.Id ?? Guid.NewGuid(),
                regularCustomer.Name,
                new List<PhoneDto> { new PhoneDto { PhoneValue = orderPhone, IsMain = true } },
                null,
                DateTime.Now);

            // Surname and comment are set even when null; email, birthdate and the notification
            // flag are set only when given.
            editSession.ChangeClientSurname(regularCustomer.Surname, newClient);
            editSession.ChangeClientComment(regularCustomer.Comment, newClient);

            if (!string.IsNullOrWhiteSpace(regularCustomer.Email))
            {
                editSession.ChangeClientEmails(
                    new List<EmailDto> { new EmailDto { EmailValue = regularCustomer.Email, IsMain = true } },
                    newClient);
            }

            if (regularCustomer.Birthdate.HasValue)
                editSession.ChangeClientBirthDate(regularCustomer.Birthdate, newClient);

            if (regularCustomer.ShouldReceiveOrderStatusNotifications.HasValue)
                editSession.ChangeClientReceivesOrderStatusNotifications(
                    regularCustomer.ShouldReceiveOrderStatusNotifications.Value,
                    newClient);

            return newClient;
        }

        /// <summary>
        /// Builds the order address from the delivery point. Returns null when there is no address
        /// or no street id, so the order is then created without an address. A street id that the
        /// service does not know throws instead.
        /// </summary>
        private AddressDto ConvertAddress(DeliveryPoint deliveryPoint)
        {
            var address = deliveryPoint?.Address;
            if (address == null)
                return null;

            // Traced: if Street is null, the null-conditional gives null and ?? true makes the
            // condition true; if Street has a null Id, !false is true. Both cases return null.
            if (!address.Street?.Id.HasValue ?? true)
                return null;

            if (_operationService.TryGetStreetById(address.Street.Id.Value) == null)
                throw new InvalidOperationException($"Street not found: {address.Street.Id}");

            var addressData = new AddressDto
            {
                StreetId = address.Street.Id.Value,
                House = address.House,
                Building = address.Building,
                Flat = address.Flat,
                Entrance = address.Entrance,
                Floor = address.Floor,
                Doorphone = address.Doorphone,
                Index = address.Index,
                ExternalCartographyId = deliveryPoint.ExternalCartographyId,
                AdditionalInfo = deliveryPoint.Comment,
                Line1 = address.Line1,
            };

            // RegionId keeps its default when the request has none.
            if (address.RegionId.HasValue)
                addressData.RegionId = address.RegionId.Value;

            return addressData;
        }

        /// <summary>
        /// Dispatches on the runtime item type; any other OrderItem subtype throws
        /// NotSupportedException. The returned cooking item stub lets AddCombo place the item into
        /// a combo group.
        /// </summary>
        private IOrderCookingItemStub AddOrderItem(
            IEditSession editSession,
            IOrderStub order,
            IOrderGuestItemStub guest,
            OrderItem item,
            StubContext context)
        {
            switch (item)
            {
                case ProductOrderItem productItem:
                    return AddProductItem(editSession, order, guest, productItem, context);
                case CompoundOrderItem compoundItem:
                    return AddCompoundItem(editSession, order, guest, compoundItem, context);
                default:
                    throw new NotSupportedException($"Unsupported order item type: {item.GetType().FullName}");
            }
        }

        private void AddCombo(
            IEditSession editSession,
            IOrderStub order,
            IOrderGuestItemStub guest,
            Combo combo,
            IReadOnlyCollection<OrderItem> comboItems,
            StubContext context)
        {
            // Takes the items whose ComboId equals this combo's id and adds each one while the
            // dictionary is built. Keys are the group id and name, with a null name becoming
            // empty. Two items with the same group id and name make ToDictionary throw
            // ArgumentException after the first one has already been added.
            var subOrders = comboItems
                .Where(item => item.ComboItemInformation.ComboId == combo.Id)
                .ToDictionary(
                    item => new ComboGroupIdAndName(
                        item.ComboItemInformation.ComboGroupId,
                        item.ComboItemInformation.ComboGroupName ?? string.Empty),
                    item => AddOrderItem(editSession, order, guest, item, context));

            // The size is resolved after the items are added; an unknown SizeId throws here.
            var size = GetProductSize(combo.SizeId);
            editSession.AddOrderCombo(
                combo.Id,
                combo.Name,
                combo.Amount,
                combo.Price,
                combo.SourceId,
                combo.ProgramId,
                subOrders,
                order,
                guest,
                size);
        }

        /// <summary>
        /// Adds a catalogue product line; an unknown product or size id throws. The line uses the
        /// client-supplied PositionId, or a fresh Guid when none is given. Only supplied ids are
        /// recorded in the context, so only those lines can be targeted by selective discounts.
        /// </summary>
        private INewOrderProductItemStub AddProductItem(
            IEditSession editSession,
            IOrderStub order,
            IOrderGuestItemStub guest,
            ProductOrderItem item,
            StubContext context)
        {
            var product = _operationService.TryGetProductById(item.ProductId);
            if (product == null)
                throw new InvalidOperationException($"Product not found: {item.ProductId}");

            var size = GetProductSize(item.ProductSizeId);
            var productStub = editSession.AddOrderProductItem(
                item.PositionId ?? Guid.NewGuid(),
                item.Amount,
                product,
                order,
                guest,
                size,
                OrderItemCourse.Default,
                item.Price);

            // Indexer assignment: a repeated PositionId replaces the earlier stub in the context.
            if (item.PositionId.HasValue)
                context.ProductStubs[item.PositionId.Value] = productStub;

            if (!string.IsNullOrWhiteSpace(item.Comment))
                editSession.ChangeOrderItemComment(item.Comment, order, productStub);

            if (item.Modifiers == null)
                return productStub;

            foreach (var modifier in item.Modifiers)
                AddProductModifier(editSession, order, productStub, modifier, context);

            return productStub;
        }

        /// <summary>
        /// Builds a compound item from a required primary component and an optional secondary one,
        /// each with its own position id, price and modifiers, plus modifiers common to the whole
        /// item. The item is created from the primary product. Its amount and comment are set only
        /// after all components and modifiers exist; an unknown product for either component
        /// throws.
        /// </summary>
        private INewOrderCompoundItemStub AddCompoundItem(
            IEditSession editSession,
            IOrderStub order,
            IOrderGuestItemStub guest,
            CompoundOrderItem item,
            StubContext context)
        {
            var primaryProduct = _operationService.TryGetProductById(item.PrimaryComponent.ProductId);
            if (primaryProduct == null)
                throw new InvalidOperationException($"Product not found: {item.PrimaryComponent.ProductId}");

            var size = GetProductSize(item.ProductSizeId);
            var orderItemStub = editSession.AddOrderCompoundItem(
                primaryProduct,
                order,
                guest,
                size,
                OrderItemCourse.Default);

            var primaryStub = editSession.AddPrimaryComponent(
                item.PrimaryComponent.PositionId ?? Guid.NewGuid(),
                primaryProduct,
                order,
                orderItemStub,
                item.PrimaryComponent.Price);

            // Component stubs go into CompoundComponentStubs so selective discounts can target
            // each component separately.
            if (item.PrimaryComponent.PositionId.HasValue)
                context.CompoundComponentStubs[item.PrimaryComponent.PositionId.Value] = primaryStub;

            // Common modifiers attach to the compound item itself; component modifiers attach to
            // one component stub.
            if (item.CommonModifiers != null)
            {
                foreach (var modifier in item.CommonModifiers)
                    AddCompoundModifier(editSession, order, orderItemStub, modifier, context);
            }

            if (item.PrimaryComponent.Modifiers != null)
            {
                foreach (var modifier in item.PrimaryComponent.Modifiers)
                    AddCompoundComponentModifier(editSession, order, primaryStub, modifier, context);
            }

            if (item.SecondaryComponent != null)
            {
                var secondaryProduct = _operationService.TryGetProductById(item.SecondaryComponent.ProductId);
                if (secondaryProduct == null)
                    throw new InvalidOperationException($"Product not found: {item.SecondaryComponent.ProductId}");

                var secondaryStub = editSession.AddSecondaryComponent(
                    item.SecondaryComponent.PositionId ?? Guid.NewGuid(),
                    secondaryProduct,
                    order,
                    orderItemStub,
                    item.SecondaryComponent.Price);

                if (item.SecondaryComponent.PositionId.HasValue)
                    context.CompoundComponentStubs[item.SecondaryComponent.PositionId.Value] = secondaryStub;

                if (item.SecondaryComponent.Modifiers != null)
                {
                    foreach (var modifier in item.SecondaryComponent.Modifiers)
                        AddCompoundComponentModifier(editSession, order, secondaryStub, modifier, context);
                }
            }

            editSession.ChangeOrderCookingItemAmount(item.Amount, orderItemStub, order);

            if (!string.IsNullOrWhiteSpace(item.Comment))
                editSession.ChangeOrderItemComment(item.Comment, order, orderItemStub);

            return orderItemStub;
        }

        /// <summary>
        /// Adds a modifier to a product line. The modifier product must exist, and a given group id
        /// must resolve, or the method throws; with no group id the group is null.
        /// </summary>
        private void AddProductModifier(
            IEditSession editSession,
            IOrderStub order,
            IOrderProductItemStub item,
            Modifier modifier,
            StubContext context)
        {
            var product = _operationService.TryGetProductById(modifier.ProductId);
            if (product == null)
                throw new InvalidOperationException($"Modifier product not found: {modifier.ProductId}");

            IProductGroup group = null;
            if (modifier.ProductGroupId.HasValue)
            {
                group = _operationService.TryGetProductGroupById(modifier.ProductGroupId.Value);
                if (group == null)
                    throw new InvalidOperationException($"Modifier product group not found: {modifier.ProductGroupId.Value}");
            }

            var modifierStub = editSession.AddOrderModifierItem(
                modifier.PositionId ?? Guid.NewGuid(),
                (int)modifier.Amount,
                product,
                group,
                order,
                item,
                null,
                modifier.Price);

            // Recorded in ModifierStubs so selective discounts can target this modifier by its
            // position id.
            if (modifier.PositionId.HasValue)
                context.ModifierStubs[modifier.PositionId.Value] = modifierStub;
        }

        /// <summary>
        /// Works like AddProductModifier but attaches the modifier to a whole compound item. The
        /// group is whatever TryGetProductGroupById returns for a given id, or null when no id is
        /// given.
        /// </summary>
        private void AddCompoundModifier(
            IEditSession editSession,
            IOrderStub order,
            IOrderCompoundItemStub item,
            Modifier modifier,
            StubContext context)
        {
            var product = _operationService.TryGetProductById(modifier.ProductId);
            if (product == null)
                throw new InvalidOperationException($"Modifier product not found: {modifier.ProductId}");

            var productGroup = modifier.ProductGroupId.HasValue
                ? _operationService.TryGetProductGroupById(modifier.ProductGroupId.Value)
                : null;

            var modifierStub = editSession.AddOrderModifierItem(
                modifier.PositionId ?? Guid.NewGuid(),
                (int)modifier.Amount,
                product,
                productGroup,
                order,
                item,
                null,
                modifier.Price);

            if (modifier.PositionId.HasValue)
                context.ModifierStubs[modifier.PositionId.Value] = modifierStub;
        }

        /// <summary>
        /// Attaches a modifier to one component of a compound item, resolving product and group the
        /// same way AddCompoundModifier does.
        /// </summary>
        private void AddCompoundComponentModifier(
            IEditSession editSession,
            IOrderStub order,
            IOrderCompoundItemComponentStub item,
            Modifier modifier,
            StubContext context)
        {
            var product = _operationService.TryGetProductById(modifier.ProductId);
            if (product == null)
                throw new InvalidOperationException($"Modifier product not found: {modifier.ProductId}");

            var productGroup = modifier.ProductGroupId.HasValue
                ? _operationService.TryGetProductGroupById(modifier.ProductGroupId.Value)
                : null;

            var modifierStub = editSession.AddOrderModifierItem(
                modifier.PositionId ?? Guid.NewGuid(),
                (int)modifier.Amount,
                product,
                productGroup,
                order,
                item,
                null,
                modifier.Price);

            if (modifier.PositionId.HasValue)
                context.ModifierStubs[modifier.PositionId.Value] = modifierStub;
        }

        /// <summary>
        /// A null id means no size; a given id must exist, or the conversion throws.
        /// </summary>
        private IProductSize GetProductSize(Guid? productSizeId)
        {
            if (!productSizeId.HasValue)
                return null;

            var productSize = _operationService.TryGetProductSizeById(productSizeId.Value);
            if (productSize == null)
                throw new InvalidOperationException($"Product size not found: {productSizeId.Value}");

            return productSize;
        }

        /// <summary>
        /// Requires at least one discount or a non-blank card track. For example, Discounts = []
        /// with Card = null throws ArgumentException, while Discounts = [] with a track adds only
        /// the card discount. Discounts are split by runtime type into RmsDiscount and
        /// IikoCardDiscount; entries of any other subtype are filtered out by OfType.
        /// </summary>
        private void AddOrderDiscounts(
            IEditSession editSession,
            IOrderStub order,
            DiscountsInfo discountsInfo,
            StubContext context)
        {
            if (discountsInfo.Discounts == null || discountsInfo.Discounts.Length == 0)
            {
                var hasOnlyCard = !string.IsNullOrWhiteSpace(discountsInfo.Card?.Track);
                if (!hasOnlyCard)
                    throw new ArgumentException("DiscountsInfo should have discounts or card specified.");
            }

            if (discountsInfo.Discounts != null)
            {
                AddRmsDiscounts(
                    editSession,
                    order,
                    discountsInfo.Discounts.OfType<RmsDiscount>().ToArray(),
                    context);
                AddIikoCardDiscounts(
                    editSession,
                    order,
                    discountsInfo.Discounts.OfType<IikoCardDiscount>().ToArray());
            }

            // The card discount is added whenever a track is given, after any listed discounts.
            if (!string.IsNullOrWhiteSpace(discountsInfo.Card?.Track))
                AddDiscountByCard(editSession, order, discountsInfo.Card);
        }

        /// <summary>
        /// Scans all discount cards for a CardNumber exactly equal to the track; if none matches,
        /// it throws.
        /// </summary>
        private void AddDiscountByCard(
            IEditSession editSession,
            IOrderStub order,
            DiscountCard discountCard)
        {
            var discountByCard = _operationService.GetDiscountCards()
                .FirstOrDefault(item => item.CardNumber == discountCard.Track);

            if (discountByCard == null)
                throw new InvalidOperationException($"Discount card not found by track: {discountCard.Track}");

            editSession.AddDiscountByCardNumber(discountCard.Track, order, discountByCard);
        }

        /// <summary>
        /// Groups discounts by DiscountTypeId so each type is added once, even when several entries
        /// name it; an unknown type throws. Flexible-sum types go to AddRmsDiscountByFlexibleSum,
        /// all others to the inflexible path.
        /// </summary>
        private void AddRmsDiscounts(
            IEditSession editSession,
            IOrderStub order,
            IReadOnlyCollection<RmsDiscount> discounts,
            StubContext context)
        {
            foreach (var discountGroup in discounts.GroupBy(discount => discount.DiscountTypeId))
            {
                var discountType = _operationService.TryGetDiscountTypeById(discountGroup.Key);
                if (discountType == null)
                    throw new InvalidOperationException($"Discount type not found: {discountGroup.Key}");

                if (discountType.DiscountByFlexibleSum)
                    AddRmsDiscountByFlexibleSum(editSession, order, discountType, discountGroup, context);
                else
                    AddRmsDiscountByInflexibleSum(editSession, order, discountType, discountGroup, context);
            }
        }

        /// <summary>
        /// Adds the discount type to the whole order, then narrows it to the selected positions if
        /// the type allows that.
        /// </summary>
        private static void AddRmsDiscountByInflexibleSum(
            IEditSession editSession,
            IOrderStub order,
            IDiscountType discountType,
            IEnumerable<RmsDiscount> discounts,
            StubContext context)
        {
            editSession.AddDiscount(discountType, order);
            ApplySelectiveDiscount(editSession, order, discountType, discounts, context);
        }

        /// <summary>
        /// Gathers product, modifier and compound component stubs whose recorded position ids
        /// appear in the SelectivePositions of any discount in the group. Does nothing for types
        /// that cannot apply selectively. When no id matches, ChangeSelectiveDiscount is not called
        /// and the discount stays as AddDiscount left it. Ids with no recorded stub, such as lines
        /// added without a PositionId, find nothing.
        /// </summary>
        private static void ApplySelectiveDiscount(
            IEditSession editSession,
            IOrderStub order,
            IDiscountType discountType,
            IEnumerable<RmsDiscount> discounts,
            StubContext context)
        {
            if (!discountType.CanApplySelectively)
                return;

            var productStubs = new List<IOrderProductItemStub>();
            var modifierStubs = new List<IOrderModifierItemStub>();
            var compoundComponentStubs = new List<IOrderCompoundItemComponentStub>();

            foreach (var discount in discounts.Where(discount => discount.SelectivePositions != null))
            {
                productStubs.AddRange(context.ProductStubs
                    .Where(item => discount.SelectivePositions.Contains(item.Key))
                    .Select(item => item.Value));

                modifierStubs.AddRange(context.ModifierStubs
                    .Where(item => discount.SelectivePositions.Contains(item.Key))
                    .Select(item => item.Value));

                compoundComponentStubs.AddRange(context.CompoundComponentStubs
                    .Where(item => discount.SelectivePositions.Contains(item.Key))
                    .Select(item => item.Value));
            }

            if (productStubs.Count > 0 || modifierStubs.Count > 0 || compoundComponentStubs.Count > 0)
                editSession.ChangeSelectiveDiscount(order, discountType, productStubs, modifierStubs, compoundComponentStubs);
        }

        /// <summary>
        /// Each program entry becomes one CardLoyaltyDiscount carrying per-position sum and amount,
        /// and all of them go to the order in one call. An empty collection returns before that
        /// call.
        /// </summary>
        private static void AddIikoCardDiscounts(
            IEditSession editSession,
            IOrderStub order,
            IReadOnlyCollection<IikoCardDiscount> discounts)
        {
            if (discounts.Count == 0)
                return;

            var loyaltyDiscounts = discounts.Select(discount => new CardLoyaltyDiscount
            {
                MarketingCampaignId = discount.ProgramId,
                MarketingCampaignName = discount.ProgramName,
                Discounts = discount.DiscountItems
                    .Select(item => new DiscountForOrderItem(item.PositionId, item.Sum, item.Amount))
                    .ToArray(),
            }).ToArray();

            editSession.AddCardLoyaltyDiscounts(loyaltyDiscounts, order);
        }

        /// <summary>
        /// Each part is optional: a non-blank coupon is sent as a one-element list, and manual
        /// conditions and dynamic discounts are sent only when present.
        /// </summary>
        private static void AddIikoCard5Info(
            IEditSession editSession,
            IOrderStub order,
            IikoCard5Info iikoCard5Info)
        {
            if (!string.IsNullOrWhiteSpace(iikoCard5Info.Coupon))
                editSession.ChangeOrderIikoCard5Coupons(new List<string> { iikoCard5Info.Coupon }, order);

            if (iikoCard5Info.ApplicableManualConditions != null)
                editSession.ChangeOrderAppliedIikoCard5ManualConditions(iikoCard5Info.ApplicableManualConditions.ToList(), order);

            if (iikoCard5Info.DynamicDiscounts != null)
                editSession.ChangeOrderLoyaltyDynamicDiscounts(iikoCard5Info.DynamicDiscounts, order);
        }

        /// <summary>
        /// Maps the transport model to the API type of the same name. Both are written fully
        /// qualified because both namespaces are imported.
        /// </summary>
        private static void SetChequeAdditionalInfo(
            IEditSession editSession,
            IOrderStub order,
            Models.Transport.Common.ChequeAdditionalInfo chequeAdditionalInfo)
        {
            editSession.SetChequeAdditionalInfo(
                new Resto.Front.Api.Data.Payments.ChequeAdditionalInfo(
                    chequeAdditionalInfo.NeedReceipt,
                    chequeAdditionalInfo.Phone,
                    chequeAdditionalInfo.Email,
                    chequeAdditionalInfo.RetailAddress,
                    chequeAdditionalInfo.SettlementPlace,
                    chequeAdditionalInfo.IsInternetPayment),
                order);
        }

        /// <summary>
        /// Adds each payment as an external payment item. Externally fiscalized payments go through
        /// AddExternalFiscalizedPaymentItem; the others go through AddExternalPaymentItem with
        /// their IsProcessedExternally flag. An unknown payment type throws. Stubs marked IsPrepay
        /// are also added to prepaymentStubs, to be processed by ProcessTransportPrepayments after
        /// the submit.
        /// </summary>
        private void AddPaymentsToEditSession(
            IEditSession editSession,
            IOrderStub order,
            Payment[] payments,
            List<INewPaymentItemStub> prepaymentStubs)
        {
            foreach (var payment in payments)
            {
                var paymentType = _operationService.TryGetPaymentTypeById(payment.PaymentTypeId);
                if (paymentType == null)
                    throw new InvalidOperationException($"Payment type not found: {payment.PaymentTypeId}");

                // Resolved before the branch, so an unsupported payment model throws before any
                // item is added for that payment.
                var paymentAdditionalData = RetrievePaymentAdditionalData(payment, paymentType);

                INewPaymentItemStub paymentItemStub;
                if (payment.IsFiscalizedExternally)
                {
                    paymentItemStub = editSession.AddExternalFiscalizedPaymentItem(
                        payment.Sum,
                        paymentAdditionalData,
                        paymentType,
                        order,
                        null,
                        null);
                }
                else
                {
                    paymentItemStub = editSession.AddExternalPaymentItem(
                        payment.Sum,
                        payment.IsProcessedExternally,
                        paymentAdditionalData,
                        null,
                        paymentType,
                        order,
                        null,
                        null);
                }

                if (payment.IsPrepay)
                    prepaymentStubs.Add(paymentItemStub);
            }
        }

        /// <summary>
        /// Adds each tip as a donation on the saved order, in its own operation run after the order
        /// and its external id are saved. Donation types compatible with the order are read once
        /// before the loop. Each tip's type must be among them and its payment type must exist, or
        /// the method throws. With null or no tips the input order is returned unchanged; otherwise
        /// the order is read again after the last donation.
        /// </summary>
        private IOrder AddTipsDonations(IOrder savedOrder, TipsPayment[] tips)
        {
            if (tips == null || tips.Length == 0)
                return savedOrder;

            IOrder result = savedOrder;
            _operationService.ExecuteContinuousOperationWithCorrectErrorHandling(operationService =>
            {
                var possibleTipsTypes = operationService.GetDonationTypesCompatibleWith(savedOrder);

                foreach (var tip in tips)
                {
                    var tipsType = possibleTipsTypes.FirstOrDefault(type => type.Id == tip.TipsTypeId);
                    if (tipsType == null)
                        throw new InvalidOperationException($"Tips type is not applicable to the current order: {tip.TipsTypeId}");

                    var paymentType = operationService.TryGetPaymentTypeById(tip.PaymentTypeId);
                    if (paymentType == null)
                        throw new InvalidOperationException($"Payment type not found: {tip.PaymentTypeId}");

                    // Each donation changes the order, so it is made on the order as it is now.
                    operationService.AddDonation(
                        operationService.GetOrderById(savedOrder.Id),
                        tipsType,
                        paymentType,
                        RetrievePaymentAdditionalData(tip, paymentType),
                        tip.IsProcessedExternally,
                        tip.Sum,
                        _credentials,
                        null);
                }

                result = operationService.GetOrderById(savedOrder.Id);
            });

            return result;
        }

        /// <summary>
        /// Builds payment-specific data for a payment or a tip. Cash gives null. Card payments and
        /// card tips give card data built from number, custom data and card type. External payments
        /// give custom data only when their additional data is ExternalPaymentAdditionalData,
        /// otherwise null. Any other model throws, and the message names the payment type.
        /// </summary>
        private static IPaymentItemAdditionalData RetrievePaymentAdditionalData(
            Payment payment,
            IPaymentType paymentType)
        {
            switch (payment)
            {
                case CashPayment _:
                case CashTipsPayment _:
                    return null;
                case CardPayment cardPayment:
                    return new CardPaymentItemAdditionalData(
                        cardPayment.Number,
                        cardPayment.CustomData,
                        cardPayment.CardType);
                case CardTipsPayment cardTipsPayment:
                    return new CardPaymentItemAdditionalData(
                        cardTipsPayment.Number,
                        cardTipsPayment.CustomData,
                        cardTipsPayment.CardType);
                case ExternalPayment externalPayment:
                    if (externalPayment.PaymentAdditionalData is ExternalPaymentAdditionalData externalData)
                    {
                        return new ExternalPaymentItemAdditionalData
                        {
                            CustomData = externalData.CustomData,
                        };
                    }

                    return null;
                default:
                    throw new ArgumentException(
                        $"Unsupported payment model for payment type {paymentType.Name}: {payment.GetType().Name}");
            }
        }

        /// <summary>
        /// Counterpart of TryGetDeliveryOrderByDeliveryId for non-delivery orders. It matches only
        /// on the transport external data, compares with the id's text case-insensitively, and
        /// skips delivery orders even when their key matches.
        /// </summary>
        public IOrder TryGetOrderByTransportExternalId(Guid externalId)
        {
            var externalIdText = externalId.ToString();
            return _operationService
                .GetOrders(includeDeleted: false, includeDetails: true)
                .FirstOrDefault(order =>
                    !(order is IDeliveryOrder) &&
                    string.Equals(
                        _operationService.TryGetOrderExternalDataByKey(order, TransportExternalIdKey),
                        externalIdText,
                        StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Builds and saves a table order, following the same submit-then-follow-up shape as
        /// Convert. Unlike Convert, the customer is attached after the submit through
        /// AddClientToOrder, and cooking items can be sent to print.
        /// </summary>
        public IOrder ConvertHallOrder(CreateTableOrderRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            IOrder savedOrder = null;
            _operationService.ExecuteContinuousOperationWithCorrectErrorHandling(operationService =>
            {
                var prepaymentStubs = new List<INewPaymentItemStub>();

                var editSession = operationService.CreateEditSession();

                var customer = FindOrCreateCustomer(editSession, request.Customer, request.Phone);

                // A null or empty TableIds array creates the order without tables; otherwise each
                // id is resolved with GetTableById.
                var tables = request.TableIds == null || request.TableIds.Length == 0
                    ? null
                    : request.TableIds.Select(operationService.GetTableById).ToArray();

                var order = editSession.CreateOrder(
                    tables,
                    createOrderWithAutoService: null,
                    hasIikoCardDiscounts: request.HasIikoCardDiscounts,
                    user: null);

                // Order type and price category are optional here: an unknown id leaves them unset
                // without an error.
                var orderType = request.OrderTypeId != null
                    ? _operationService.TryGetOrderTypeById(request.OrderTypeId.Value)
                    : null;
                if (orderType != null)
                    editSession.SetOrderType(orderType, order);

                if (!string.IsNullOrWhiteSpace(request.SourceKey))
                    editSession.ChangeOrderOriginName(request.SourceKey, order);

                editSession.ChangeOrderExternalNumber(request.ExternalNumber, order);
                // The pricing time is the moment of conversion.
                editSession.ChangeOrderPricingTime(DateTime.Now, order);
                // The guest count defaults to 1.
                editSession.ChangeEstimatedOrderGuestsCount(request.GuestCount ?? 1, order);

                if (request.PriceCategoryId.HasValue)
                {
                    var priceCategory = _operationService.TryGetPriceCategoryById(request.PriceCategoryId.Value);
                    if (priceCategory != null)
                        editSession.ChangePriceCategory(priceCategory, order);
                }

                // A single unnamed guest holds all items.
                var guest = editSession.AddOrderGuest(null, order);
                var context = new StubContext();
                var comboItems = request.Items.Where(item => item.ComboItemInformation != null).ToList();

                foreach (var item in request.Items.Where(item => item.ComboItemInformation == null))
                    AddOrderItem(editSession, order, guest, item, context);

                if (request.Combos != null)
                {
                    foreach (var combo in request.Combos)
                        AddCombo(editSession, order, guest, combo, comboItems, context);
                }

                if (request.Payments != null)
                    AddPaymentsToEditSession(editSession, order, request.Payments, prepaymentStubs);

                if (request.DiscountsInfo != null)
                    AddOrderDiscounts(editSession, order, request.DiscountsInfo, context);

                if (request.IikoCard5Info != null)
                    AddIikoCard5Info(editSession, order, request.IikoCard5Info);

                if (!string.IsNullOrWhiteSpace(request.TabName))
                    editSession.MarkOrderAsTab(request.TabName, order);

                if (request.ExternalData != null)
                {
                    foreach (var externalData in request.ExternalData)
                        editSession.AddOrderExternalData(
                            externalData.Key,
                            new ExternalDataItem(externalData.Value, externalData.IsPublic),
                            order);
                }

                if (request.ChequeAdditionalInfo != null)
                    SetChequeAdditionalInfo(editSession, order, request.ChequeAdditionalInfo);

                var submittedEntities = operationService.SubmitChanges(editSession, _credentials);
                savedOrder = submittedEntities.Get(order);

                if (prepaymentStubs.Count > 0)
                {
                    ProcessTransportPrepayments(operationService, prepaymentStubs, savedOrder, submittedEntities);
                    savedOrder = operationService.GetOrderById(savedOrder.Id);
                }

                // customer is non-null only for a RegularCustomer. A new client stub must be
                // resolved to its saved client through submittedEntities before it can be
                // assigned; an existing client is used directly.
                if (request.Customer != null && customer != null)
                {
                    var clientToAssign = customer is INewClientStub newClientStub
                        ? submittedEntities.Get(newClientStub)
                        : (IClient)customer;
                    operationService.AddClientToOrder(savedOrder, clientToAssign, _credentials);
                    savedOrder = operationService.GetOrderById(savedOrder.Id);
                }

                // Only cooking items are printed, and only when AutoServicePrint is set and there
                // is at least one. The order is read again afterwards even if printing failed.
                var itemsForCooking = savedOrder.Items.OfType<IOrderCookingItem>().ToArray();
                if (request.AutoServicePrint && itemsForCooking.Length > 0)
                {
                    TryPrintOrderCookingItems(operationService, savedOrder, itemsForCooking);
                    savedOrder = operationService.GetOrderById(savedOrder.Id);
                }
            });

            if (savedOrder == null)
                throw new InvalidOperationException("Hall order was not persisted.");

            // ExternalId plays the role here that DeliveryId plays in Convert, so
            // TryGetOrderByTransportExternalId can find the order.
            SetTransportExternalId(savedOrder, request.ExternalId);
            savedOrder = AddTipsDonations(savedOrder, request.Tips);

            return savedOrder;
        }

        /// <summary>
        /// Each prepay stub is resolved to its saved payment item from the submit result. The order
        /// is read again before each ProcessPrepay call, because each call changes the order.
        /// </summary>
        private void ProcessTransportPrepayments(
            IOperationService operationService,
            IList<INewPaymentItemStub> prepaymentStubs,
            IOrder order,
            ISubmittedEntities submittedEntities)
        {
            foreach (var prepaymentStub in prepaymentStubs)
            {
                var paymentItem = submittedEntities.Get(prepaymentStub);
                operationService.ProcessPrepay(operationService.GetOrderById(order.Id), paymentItem, _credentials);
            }
        }

        /// <summary>
        /// Print failures are logged with the order id and swallowed, so a printer error does not
        /// fail the order creation.
        /// </summary>
        private void TryPrintOrderCookingItems(
            IOperationService operationService,
            IOrder order,
            IOrderCookingItem[] items)
        {
            try
            {
                operationService.PrintOrderItems(order, items, _credentials);
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Printing order items failed [orderId: {OrderId}]", order.Id);
            }
        }

        /// <summary>
        /// Writes the id as non-public external data under TransportExternalIdKey in a fresh edit
        /// session. It submits with the service's default credentials, not the injected ones.
        /// </summary>
        private void SetTransportExternalId(IOrder order, Guid externalId)
        {
            _operationService.ExecuteContinuousOperationWithCorrectErrorHandling(operationService =>
            {
                var credentials = operationService.GetDefaultCredentials();
                var editSession = operationService.CreateEditSession();
                editSession.AddOrderExternalData(
                    TransportExternalIdKey,
                    new ExternalDataItem(externalId.ToString(), false),
                    order);
                operationService.SubmitChanges(editSession, credentials);
            });
        }

        /// <summary>
        /// Per-order map from client-supplied position ids to the stubs created for them. It is
        /// filled while items are added and read when selective discounts are applied. Each
        /// conversion creates its own instance, so ids from one request never reach another.
        /// </summary>
        private sealed class StubContext
        {
            public Dictionary<Guid, IOrderProductItemStub> ProductStubs { get; } = new Dictionary<Guid, IOrderProductItemStub>();

            public Dictionary<Guid, IOrderModifierItemStub> ModifierStubs { get; } = new Dictionary<Guid, IOrderModifierItemStub>();

            public Dictionary<Guid, IOrderCompoundItemComponentStub> CompoundComponentStubs { get; } = new Dictionary<Guid, IOrderCompoundItemComponentStub>();
        }
    }
}
