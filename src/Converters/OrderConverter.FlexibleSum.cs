using System.Collections.Generic;
using System.Linq;
using Plugin.App.Models.Transport.CreateOrder;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Editors.Stubs;

namespace Plugin.App.Converters
{
    public sealed partial class OrderConverter
    {
        /// <summary>
        /// Adds one discount of the type for the total Sum of the group, then applies it to the
        /// selective positions the same way as a discount by inflexible sum.
        /// </summary>
        private static void AddRmsDiscountByFlexibleSum(
            IEditSession editSession,
            IOrderStub order,
            IDiscountType discountType,
            IEnumerable<RmsDiscount> discounts,
            StubContext context)
        {
            var groupDiscounts = discounts.ToArray();
            editSession.AddFlexibleSumDiscount(groupDiscounts.Sum(discount => discount.Sum), discountType, order);
            ApplySelectiveDiscount(editSession, order, discountType, groupDiscounts, context);
        }
    }
}
