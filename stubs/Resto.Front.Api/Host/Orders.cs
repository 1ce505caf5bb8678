// Stand-in for the POS front (the host program), not rebuilt: orders as the plain in-memory host
// keeps them. Each order object is also the stub an edit session hands out for it; what the
// session records is applied to it on SubmitChanges. A saved order object is a snapshot: the host
// makes each later change on a copy, and the object read before it is outdated from then on.
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors.Stubs;

namespace Resto.Front.Api.Host;

public class Order : IOrder, INewOrderStub
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public int Number { get; set; }
    public IReadOnlyList<ITable> Tables { get; set; } = Array.Empty<ITable>();
    public IUser Waiter { get; set; }
    public IOrderType OrderType { get; set; }
    public string OriginName { get; set; }
    public string ExternalNumber { get; set; }
    public DateTime? PricingTime { get; set; }
    public int EstimatedGuestsCount { get; set; }
    public IPriceCategory PriceCategory { get; set; }
    public string TabName { get; set; }
    public bool HasIikoCardDiscounts { get; set; }
    public IClientStub Client { get; set; }
    public ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }
    public List<Guest> Guests { get; private set; } = new();
    public List<CookingItem> CookingItems { get; private set; } = new();
    public List<ComboEntry> Combos { get; private set; } = new();
    public List<PaymentItem> Payments { get; private set; } = new();
    public List<Donation> Donations { get; private set; } = new();
    public List<AppliedDiscount> Discounts { get; private set; } = new();
    public List<IDiscountCard> DiscountCards { get; private set; } = new();
    public List<CardLoyaltyDiscount> LoyaltyDiscounts { get; private set; } = new();
    public List<string> Coupons { get; set; } = new();
    public List<Guid> ManualConditions { get; set; } = new();
    public IDictionary<Guid, decimal> DynamicDiscounts { get; set; } = new Dictionary<Guid, decimal>();
    public Dictionary<string, ExternalDataItem> ExternalData { get; private set; } = new();
    public List<IOrderCookingItem> PrintedItems { get; private set; } = new();

    public IReadOnlyList<IOrderCookingItem> Items => CookingItems;

    /// <summary>A copy of the order with lists of its own; the entries in them are shared.</summary>
    internal Order Snapshot()
    {
        var copy = (Order)MemberwiseClone();
        copy.Guests = new List<Guest>(Guests);
        copy.CookingItems = new List<CookingItem>(CookingItems);
        copy.Combos = new List<ComboEntry>(Combos);
        copy.Payments = new List<PaymentItem>(Payments);
        copy.Donations = new List<Donation>(Donations);
        copy.Discounts = new List<AppliedDiscount>(Discounts);
        copy.DiscountCards = new List<IDiscountCard>(DiscountCards);
        copy.LoyaltyDiscounts = new List<CardLoyaltyDiscount>(LoyaltyDiscounts);
        copy.ExternalData = new Dictionary<string, ExternalDataItem>(ExternalData);
        copy.PrintedItems = new List<IOrderCookingItem>(PrintedItems);
        return copy;
    }

    /// <summary>Σ amount × price of the items, their components and modifiers, less flexible-sum discounts.</summary>
    public decimal ResultSum =>
        CookingItems.Sum(item => item.Sum) - Discounts.Where(discount => discount.Sum.HasValue).Sum(discount => discount.Sum.Value);
}

public sealed class DeliveryOrder : Order, IDeliveryOrder, INewDeliveryOrderStub
{
    public Guid DeliveryId { get; set; }
    public DateTime CreatedTime { get; set; }
    public string Phone { get; set; }
    public string PhoneExtension { get; set; }
    public AddressDto Address { get; set; }
    public DateTime? ExpectedDeliverTime { get; set; }
    public IUser Courier { get; set; }
    public IUser Operator { get; set; }
    public TimeSpan? Duration { get; set; }
    public string Comment { get; set; }
    public bool IsSelfService { get; set; }
    public bool AutoAdditionApplied { get; set; }
    public bool SplitBetweenPersons { get; set; }
    public double? Latitude { get; set; }
    public double? Longitude { get; set; }
    public string Zone { get; set; }
    public bool FixedRestrictions { get; set; }
    public IMarketingSource MarketingSource { get; set; }
    public DateTime? ConfirmTime { get; set; }
    public string ClientName { get; set; }
}

public sealed class Guest : IOrderGuestItemStub
{
    public string Name { get; set; }
}

/// <summary>A priced line: a product item, a compound item's component or a modifier.</summary>
public abstract class PricedLine
{
    public Guid PositionId { get; set; }
    public Product Product { get; set; }
    public decimal? Price { get; set; }
    public List<ModifierItem> Modifiers { get; } = new();

    /// <summary>The price the request gave, else the product's.</summary>
    public decimal UnitPrice => Price ?? Product.Price;

    internal decimal ModifiersSum => Modifiers.Sum(modifier => modifier.Amount * modifier.UnitPrice);
}

public abstract class CookingItem : PricedLine, IOrderCookingItem, IOrderCookingItemStub
{
    public decimal Amount { get; set; }
    public Guest Guest { get; set; }
    public ProductSize Size { get; set; }
    public OrderItemCourse Course { get; set; }
    public string Comment { get; set; }

    public abstract decimal Sum { get; }
}

public sealed class ProductItem : CookingItem, INewOrderProductItemStub
{
    public override decimal Sum => Amount * UnitPrice + ModifiersSum;
}

/// <summary>A compound item; its own modifiers are the common ones, its price comes from its components.</summary>
public sealed class CompoundItem : CookingItem, INewOrderCompoundItemStub
{
    public CompoundComponent Primary { get; set; }
    public CompoundComponent Secondary { get; set; }

    public override decimal Sum =>
        new[] { Primary, Secondary }.Where(component => component != null)
            .Sum(component => Amount * component.UnitPrice + component.ModifiersSum)
        + ModifiersSum;
}

public sealed class CompoundComponent : PricedLine, IOrderCompoundItemComponentStub
{
}

public sealed class ModifierItem : PricedLine, IOrderModifierItemStub
{
    public int Amount { get; set; }
    public ProductGroup Group { get; set; }
}

public sealed class ComboEntry
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public int Amount { get; set; }
    public decimal Price { get; set; }
    public Guid SourceId { get; set; }
    public Guid ProgramId { get; set; }
    public IReadOnlyDictionary<ComboGroupIdAndName, IOrderCookingItemStub> Items { get; set; }
    public ProductSize Size { get; set; }
}

public sealed class PaymentItem : IPaymentItem, INewPaymentItemStub
{
    public decimal Sum { get; set; }
    public IPaymentType PaymentType { get; set; }
    public IPaymentItemAdditionalData AdditionalData { get; set; }
    public bool IsProcessedExternally { get; set; }
    public bool IsFiscalizedExternally { get; set; }

    /// <summary>Set when the host processes the payment as a prepayment.</summary>
    public bool IsPrepayProcessed { get; set; }
}

public sealed class Donation
{
    public IDonationType DonationType { get; set; }
    public IPaymentType PaymentType { get; set; }
    public IPaymentItemAdditionalData AdditionalData { get; set; }
    public bool IsProcessedExternally { get; set; }
    public decimal Sum { get; set; }
}

/// <summary>A discount on the order; Sum is set for a flexible-sum one, the lists for a selective one.</summary>
public sealed class AppliedDiscount
{
    public IDiscountType DiscountType { get; set; }
    public decimal? Sum { get; set; }
    public List<IOrderProductItemStub> SelectiveProducts { get; } = new();
    public List<IOrderModifierItemStub> SelectiveModifiers { get; } = new();
    public List<IOrderCompoundItemComponentStub> SelectiveComponents { get; } = new();
}
