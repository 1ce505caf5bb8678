/*
 * Checks incoming delivery and table order requests and throws on the first rule broken:
 * ArgumentNullException for a null request, NotSupportedException for an unknown item type,
 * ArgumentException otherwise. Each public Validate overload checks its own request fields and
 * then runs the shared order checks on items, combos, position ids, discounts, payments and
 * external data. Position ids go into one set while items are walked, so they must be unique
 * across the whole order, and the collected ids are later used to make sure discounts point only
 * at positions that exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.App.Models.Transport.CreateOrder;
using Plugin.App.Models.Transport.Common;

namespace Plugin.App.Routes.CreateDelivery
{
    public sealed class OrderRequestValidator
    {
        /// <summary>
        /// Delivery fields are checked before the shared ones, so a missing id, deliveryId or phone
        /// is reported ahead of any item problem.
        /// </summary>
        public void Validate(CreateOrderRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            if (request.Id == Guid.Empty)
                throw new ArgumentException("id is required.");

            if (request.DeliveryId == Guid.Empty)
                throw new ArgumentException("deliveryId is required.");

            if (string.IsNullOrWhiteSpace(request.Phone))
                throw new ArgumentException("phone is required.");

            // Exactly one of the two must be given: the comparison is true when both are set or
            // both are absent, so an orderTypeId together with a service type throws, and so does
            // neither.
            if (request.OrderTypeId.HasValue == (request.OrderServiceType != null))
                throw new ArgumentException("Only one of orderTypeId or orderServiceType must be specified.");

            // A courier delivery needs at least one way to locate the point: address, coordinates
            // or an external cartography id. A null DeliveryPoint makes all three reads null
            // through ?. and so fails as well.
            if (request.OrderServiceType == OrderServiceType.DeliveryByCourier &&
                request.DeliveryPoint?.Address == null &&
                request.DeliveryPoint?.Coordinates == null &&
                request.DeliveryPoint?.ExternalCartographyId == null)
            {
                throw new ArgumentException("deliveryPoint is required for DeliveryByCourier.");
            }

            // The deadline is compared against the local clock at the moment of validation; no
            // deadline, or one still ahead, passes.
            if (request.CompleteBefore.HasValue && request.CompleteBefore.Value < DateTime.Now)
            {
                throw new ArgumentException($"The deadline to deliver the order ({request.CompleteBefore}) has already expired.");
            }

            ValidateOrderBase(request);
        }

        /// <summary>
        /// Table orders add only the externalId check before the shared rules.
        /// </summary>
        public void Validate(CreateTableOrderRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            if (request.ExternalId == Guid.Empty)
                throw new ArgumentException("externalId is required.");

            ValidateOrderBase(request);
        }

        /// <summary>
        /// Shared checks for delivery and table orders, and their order matters. Items must be
        /// non-empty before anything iterates them. ValidateItems must run before
        /// ValidatePositions, which reads compoundItem.PrimaryComponent without a null check and
        /// relies on ValidateComponent having rejected a null one.
        /// </summary>
        private void ValidateOrderBase(OrderBase request)
        {
            if (request.Items == null || request.Items.Length == 0)
                throw new ArgumentException("items must contain at least one item.");

            ValidateItems(request.Items);
            ValidateCombos(request);

            // The returned ids feed ValidateDiscounts, so positions must be gathered before
            // discounts are checked.
            var itemPositions = ValidatePositions(request);
            ValidateDiscounts(request, itemPositions);
            ValidatePayments(request.Payments);
            ValidateExternalData(request.ExternalData);
        }

        /// <summary>
        /// Gathers every position id in the order: product items and their modifiers, the common
        /// modifiers of compound items, the primary and optional secondary components, and their
        /// modifiers. Null ids are dropped, not rejected.
        /// </summary>
        private static Guid[] ValidatePositions(OrderBase request)
        {
            var positions = new List<Guid?>();

            foreach (var item in request.Items.OfType<ProductOrderItem>())
            {
                positions.Add(item.PositionId);
                positions.AddRange(item.Modifiers?.Select(modifier => modifier.PositionId) ?? Enumerable.Empty<Guid?>());
            }

            foreach (var compoundItem in request.Items.OfType<CompoundOrderItem>())
            {
                positions.AddRange(compoundItem.CommonModifiers?.Select(modifier => modifier.PositionId) ?? Enumerable.Empty<Guid?>());

                positions.Add(compoundItem.PrimaryComponent.PositionId);
                positions.AddRange(compoundItem.PrimaryComponent.Modifiers?.Select(modifier => modifier.PositionId) ?? Enumerable.Empty<Guid?>());

                if (compoundItem.SecondaryComponent != null)
                {
                    positions.Add(compoundItem.SecondaryComponent.PositionId);
                    positions.AddRange(compoundItem.SecondaryComponent.Modifiers?.Select(modifier => modifier.PositionId) ?? Enumerable.Empty<Guid?>());
                }
            }

            var itemPositions = positions
                .Where(position => position.HasValue)
                .Select(position => position.Value)
                .ToArray();

            // Example: ids [A, B, A] group into A with two entries and B with one, so the message
            // lists A once.
            var duplicates = itemPositions
                .GroupBy(position => position)
                .Where(group => group.Count() > 1)
                .Select(group => group.Key)
                .ToArray();

            if (duplicates.Length > 0)
                throw new ArgumentException($"Order items position ids [{string.Join(", ", duplicates)}] must be unique.");

            if (itemPositions.Any(position => position == Guid.Empty))
                throw new ArgumentException("Order items position ids cannot contain empty guid.");

            return itemPositions;
        }

        /// <summary>
        /// Only RmsDiscount entries are checked; other discount kinds pass untouched, as does a
        /// missing discounts list.
        /// </summary>
        private static void ValidateDiscounts(OrderBase request, Guid[] itemPositions)
        {
            if (request.DiscountsInfo?.Discounts == null) return;

            var discounts = request.DiscountsInfo.Discounts.OfType<RmsDiscount>().ToArray();

            // Each discount may name a position only once, so selective positions [P1, P1] throw
            // here.
            if (discounts.Any(discount => discount.SelectivePositions != null && discount.SelectivePositions.Length != discount.SelectivePositions.Distinct().Count()))
                throw new ArgumentException("Discounts contain duplicate position ids.");

            // Example: item positions {P1, P2} and a discount over [P1, P3] leave [P3], which is
            // reported as unknown. Discounts with no selective positions are skipped.
            var unknownPositions = discounts
                .Where(discount => discount.SelectivePositions != null)
                .SelectMany(discount => discount.SelectivePositions)
                .Distinct()
                .Except(itemPositions)
                .ToArray();

            if (unknownPositions.Length > 0)
                throw new ArgumentException($"Discounts contain unknown position ids [{string.Join(", ", unknownPositions)}].");
        }

        /// <summary>
        /// Items that point at a combo must match a combo declared on the order, and every such
        /// item must share that combo's amount.
        /// </summary>
        private static void ValidateCombos(OrderBase order)
        {
            var comboReferencedItems = order.Items.Where(item => item.ComboItemInformation != null).ToArray();

            // Without combos, the order is valid only if no item refers to one.
            if (order.Combos == null || order.Combos.Length == 0)
            {
                if (comboReferencedItems.Length > 0)
                    throw new ArgumentException("Order item has reference to combo while combo is not specified.");

                return;
            }

            // Duplicate combo ids are rejected first, which also keeps the SingleOrDefault below
            // from throwing InvalidOperationException on two matches.
            var duplicateCombos = order.Combos
                .GroupBy(combo => combo.Id)
                .Where(group => group.Count() > 1)
                .Select(group => group.First())
                .ToArray();

            if (duplicateCombos.Length > 0)
                throw new ArgumentException($"Combo is duplicated: {duplicateCombos[0].Id}.");

            // Items are grouped by the combo they reference. Example: a combo with amount 2 and
            // two items of amount 2 pass, but one of them at amount 1 throws.
            foreach (var group in comboReferencedItems.GroupBy(item => item.ComboItemInformation.ComboId))
            {
                var combo = order.Combos.SingleOrDefault(item => item.Id == group.Key) ??
                            throw new ArgumentException($"Order item has reference to combo while combo is not specified: {group.Key}.");

                if (group.Any(item => item.Amount != combo.Amount))
                    throw new ArgumentException($"Combo and its order items should have the same amount: {group.Key}.");
            }
        }

        /// <summary>
        /// One set is shared by every item, component and modifier, so a position id used anywhere
        /// in the order may appear only once.
        /// </summary>
        private static void ValidateItems(IEnumerable<OrderItem> items)
        {
            var positionIds = new HashSet<Guid>();

            foreach (var item in items)
            {
                switch (item)
                {
                    case ProductOrderItem productItem:
                        ValidateProductItem(productItem, positionIds);
                        break;

                    case CompoundOrderItem compoundItem:
                        ValidateCompoundItem(compoundItem, positionIds);
                        break;

                    default:
                        // Any OrderItem subtype other than product or compound is refused.
                        throw new NotSupportedException("Unsupported order item type: " + item.GetType().FullName);
                }
            }
        }

        /// <summary>
        /// Common modifiers share the position set with the components, so an id repeated between a
        /// component and a common modifier is rejected.
        /// </summary>
        private static void ValidateCompoundItem(CompoundOrderItem item, ISet<Guid> positionIds)
        {
            if (item.Amount <= 0m)
            {
                throw new ArgumentException("items[].amount must be positive.");
            }

            ValidateComponent(item.PrimaryComponent, positionIds, "items[].primaryComponent");

            if (item.SecondaryComponent != null)
            {
                ValidateComponent(item.SecondaryComponent, positionIds, "items[].secondaryComponent");
            }

            ValidateModifiers(item.CommonModifiers, positionIds);
        }

        /// <summary>
        /// This null check is what lets ValidatePositions read PrimaryComponent freely; a null
        /// price is allowed here, and so is zero.
        /// </summary>
        private static void ValidateComponent(CompoundOrderItemComponent component, ISet<Guid> positionIds, string fieldName)
        {
            if (component == null)
            {
                throw new ArgumentException($"{fieldName} is required.");
            }

            if (component.ProductId == Guid.Empty)
            {
                throw new ArgumentException($"{fieldName}.productId is required.");
            }

            if (component.Price.HasValue && component.Price.Value < 0m)
            {
                throw new ArgumentException($"{fieldName}.price cannot be negative.");
            }

            AddPositionId(positionIds, component.PositionId, $"{fieldName}.positionId");
            ValidateModifiers(component.Modifiers, positionIds);
        }


        /// <summary>
        /// Checks run as productId, amount, price, then positions and modifiers, so the first
        /// failing field decides the message.
        /// </summary>
        private static void ValidateProductItem(ProductOrderItem item, ISet<Guid> positionIds)
        {
            if (item.ProductId == Guid.Empty)
            {
                throw new ArgumentException("items[].productId is required.");
            }

            if (item.Amount <= 0m)
            {
                throw new ArgumentException("items[].amount must be positive.");
            }

            if (item.Price.HasValue && item.Price.Value < 0m)
            {
                throw new ArgumentException("items[].price cannot be negative.");
            }

            AddPositionId(positionIds, item.PositionId, "items[].positionId");
            ValidateModifiers(item.Modifiers, positionIds);
        }

        /// <summary>
        /// Duplicate detection is scoped to one modifier list, so the same modifier may appear on
        /// different items or in different components.
        /// </summary>
        private static void ValidateModifiers(IEnumerable<Modifier> modifiers, ISet<Guid> positionIds)
        {
            if (modifiers == null) return;

            var modifierIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var modifier in modifiers)
            {
                if (modifier.ProductId == Guid.Empty)
                {
                    throw new ArgumentException("items[].modifiers[].productId is required.");
                }

                if (modifier.Amount <= 0m)
                {
                    throw new ArgumentException("items[].modifiers[].amount must be positive.");
                }

                if (modifier.Price.HasValue && modifier.Price.Value < 0m)
                {
                    throw new ArgumentException("items[].modifiers[].price cannot be negative.");
                }

                // The key pairs group with product, so one product under two different groups is
                // allowed, while the same product in the same group twice throws.
                var modifierProductIdKey = $"{modifier.ProductGroupId}_{modifier.ProductId}";

                if (!modifierIds.Add(modifierProductIdKey))
                {
                    throw new ArgumentException($"Duplicated modifier {modifier.ProductId} in one order item.");
                }

                AddPositionId(positionIds, modifier.PositionId, "items[].modifiers[].positionId");
            }
        }

        /// <summary>
        /// A missing payments list is allowed, but each payment given needs a type and a sum above
        /// zero, so a sum of 0.00 throws.
        /// </summary>
        private static void ValidatePayments(IEnumerable<Payment> payments)
        {
            if (payments == null) return;

            foreach (var payment in payments)
            {
                if (payment.PaymentTypeId == Guid.Empty)
                {
                    throw new ArgumentException("payments[].paymentTypeId is required.");
                }

                if (payment.Sum <= 0m)
                {
                    throw new ArgumentException("payments[].sum must be positive.");
                }
            }
        }

        /// <summary>
        /// Only keys are checked; the values pass as given.
        /// </summary>
        private static void ValidateExternalData(IEnumerable<ExternalData> externalData)
        {
            if (externalData == null) return;

            foreach (var data in externalData)
            {
                if (string.IsNullOrWhiteSpace(data.Key))
                {
                    throw new ArgumentException("externalData[].key is required.");
                }
            }
        }

        /// <summary>
        /// Null ids are skipped and empty ones are rejected, and when HashSet.Add returns false the
        /// id has already appeared somewhere in the order.
        /// </summary>
        private static void AddPositionId(ISet<Guid> positionIds, Guid? positionId, string fieldName)
        {
            if (!positionId.HasValue) return;

            if (positionId.Value == Guid.Empty)
                throw new ArgumentException(fieldName + " cannot be empty guid.");

            if (!positionIds.Add(positionId.Value))
                throw new ArgumentException(fieldName + " must be unique within the order.");
        }
    }
}
