/*
 * Defines the immutable order model that travels in the create-order call, as data contract types
 * whose values are fixed once through constructors and exposed only through getters. An OrderBase
 * holds the order lines plus optional combos, payments, tips, discount data and extra key/value
 * data. Each line is an OrderItem, either a single ProductOrderItem or a CompoundOrderItem built
 * from a required primary CompoundOrderItemComponent and an optional secondary one. Modifier
 * instances hang off products, components or a compound item as a whole, and a line can point into
 * a Combo through ComboItemInformation. Only a few constructor arguments are checked for null;
 * everything else is stored as given.
 */
using System;
using System.Runtime.Serialization;
using Plugin.App.Models.Transport.Common;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Root of the order payload; once constructed nothing can be changed, so a different order
    /// means building a new instance.
    /// </summary>
    [DataContract]
    public class OrderBase
    {
        public OrderBase(
            OrderItem[] items,
            Combo[] combos,
            Payment[] payments,
            TipsPayment[] tips,
            string sourceKey,
            DiscountsInfo discountsInfo,
            IikoCard5Info iikoCard5Info,
            bool isTrustedPrices,
            Guid? orderTypeId,
            ChequeAdditionalInfo chequeAdditionalInfo,
            bool hasIikoCardDiscounts,
            ExternalData[] externalData)
        {
            // Items is the only argument here rejected on null; an empty array is accepted, and
            // every other array or object may be left null.
            this.Items = items ?? throw new ArgumentNullException(nameof(items));
            this.Combos = combos;
            this.Payments = payments;
            this.Tips = tips;
            this.SourceKey = sourceKey;
            this.DiscountsInfo = discountsInfo;
            this.IikoCard5Info = iikoCard5Info;
            // A plain bool, so the value is always present even though the caller may not have set
            // it on purpose.
            this.IsTrustedPrices = isTrustedPrices;
            this.OrderTypeId = orderTypeId;
            this.ChequeAdditionalInfo = chequeAdditionalInfo;
            this.HasIikoCardDiscounts = hasIikoCardDiscounts;
            this.ExternalData = externalData;
        }

        /// <summary>
        /// IsRequired marks Items and IsTrustedPrices as the two mandatory members of this
        /// contract; all others are optional.
        /// </summary>
        [DataMember(IsRequired = true)]
        public OrderItem[] Items { get; }

        [DataMember(IsRequired = false)]
        public Combo[] Combos { get; }

        [DataMember(IsRequired = false)]
        public Payment[] Payments { get; }

        [DataMember(IsRequired = false)]
        public TipsPayment[] Tips { get; }

        [DataMember(IsRequired = false)]
        public string SourceKey { get; }

        [DataMember(IsRequired = false)]
        public DiscountsInfo DiscountsInfo { get; }

        [DataMember(IsRequired = false)]
        public IikoCard5Info IikoCard5Info { get; }

        [DataMember(IsRequired = true)]
        public bool IsTrustedPrices { get; }

        [DataMember(IsRequired = false)]
        public Guid? OrderTypeId { get; }

        [DataMember(IsRequired = false)]
        public ChequeAdditionalInfo ChequeAdditionalInfo { get; }

        /// <summary>
        /// Optional in the contract, yet as a non-nullable bool it always carries true or false.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool HasIikoCardDiscounts { get; }

        [DataMember(IsRequired = false)]
        public ExternalData[] ExternalData { get; }
    }

    /// <summary>
    /// Shared part of every order line: quantity, size, combo link and comment; a concrete line is
    /// a ProductOrderItem or a CompoundOrderItem.
    /// </summary>
    [DataContract]
    public abstract class OrderItem
    {
        protected OrderItem(
            decimal amount,
            ComboItemInformation comboItemInformation,
            Guid? productSizeId,
            string comment)
        {
            // Amount is stored unchecked, so zero, negative or fractional quantities pass straight
            // through.
            this.Amount = amount;
            this.ComboItemInformation = comboItemInformation;
            this.ProductSizeId = productSizeId;
            this.Comment = comment;
        }

        [DataMember(IsRequired = true)]
        public decimal Amount { get; }

        [DataMember(IsRequired = false)]
        public Guid? ProductSizeId { get; }

        [DataMember(IsRequired = false)]
        public ComboItemInformation ComboItemInformation { get; }

        [DataMember(IsRequired = false)]
        public string Comment { get; }
    }

    /// <summary>
    /// A line for one product, with its own optional modifiers, price and position id.
    /// </summary>
    [DataContract]
    public sealed class ProductOrderItem : OrderItem
    {
        public ProductOrderItem(
            decimal amount,
            ComboItemInformation comboItemInformation,
            Guid productId,
            Modifier[] modifiers,
            decimal? price,
            Guid? productSizeId,
            string comment,
            Guid? positionId)
            : base(amount, comboItemInformation, productSizeId, comment)
        {
            this.ProductId = productId;
            // Price is nullable, so a null value means no price was supplied on this line rather
            // than a price of zero.
            this.Price = price;
            this.Modifiers = modifiers;
            this.PositionId = positionId;
        }

        [DataMember(IsRequired = true)]
        public Guid ProductId { get; }

        [DataMember(IsRequired = false)]
        public decimal? Price { get; }

        [DataMember(IsRequired = false)]
        public Modifier[] Modifiers { get; }

        [DataMember(IsRequired = false)]
        public Guid? PositionId { get; }
    }

    /// <summary>
    /// A line made of two products; PrimaryComponent must exist, SecondaryComponent may be absent,
    /// and CommonModifiers apply to the line as a whole rather than to one component.
    /// </summary>
    [DataContract]
    public sealed class CompoundOrderItem : OrderItem
    {
        public CompoundOrderItem(
            decimal amount,
            ComboItemInformation comboItemInformation,
            CompoundOrderItemComponent primaryComponent,
            CompoundOrderItemComponent secondaryComponent,
            Modifier[] commonModifiers,
            Guid? productSizeId,
            string comment) : base(amount, comboItemInformation, productSizeId, comment)
        {
            // Only the primary component throws on null; passing null for the secondary yields a
            // compound line with a single component.
            this.PrimaryComponent = primaryComponent ?? throw new ArgumentNullException(nameof(primaryComponent));
            this.SecondaryComponent = secondaryComponent;
            this.CommonModifiers = commonModifiers;
        }

        [DataMember(IsRequired = true)]
        public CompoundOrderItemComponent PrimaryComponent { get; }

        [DataMember(IsRequired = false)]
        public CompoundOrderItemComponent SecondaryComponent { get; }

        [DataMember(IsRequired = false)]
        public Modifier[] CommonModifiers { get; }
    }

    /// <summary>
    /// One half of a compound line; it has no amount of its own, so its quantity comes from the
    /// Amount of the enclosing CompoundOrderItem.
    /// </summary>
    [DataContract]
    public sealed class CompoundOrderItemComponent
    {
        public CompoundOrderItemComponent(Guid productId, Modifier[] modifiers, decimal? price, Guid? positionId)
        {
            this.ProductId = productId;
            this.Modifiers = modifiers;
            this.Price = price;
            this.PositionId = positionId;
        }

        [DataMember(IsRequired = true)]
        public Guid ProductId { get; }

        [DataMember(IsRequired = false)]
        public Modifier[] Modifiers { get; }

        [DataMember(IsRequired = false)]
        public decimal? Price { get; }

        [DataMember(IsRequired = false)]
        public Guid? PositionId { get; }
    }

    /// <summary>
    /// An add-on to a product or component, carrying its own required amount and optional group,
    /// price and position.
    /// </summary>
    [DataContract]
    public sealed class Modifier
    {
        public Modifier(Guid productId, decimal amount, Guid? productGroupId, decimal? price, Guid? positionId)
        {
            this.ProductId = productId;
            this.Amount = amount;
            this.ProductGroupId = productGroupId;
            this.Price = price;
            this.PositionId = positionId;
        }

        [DataMember(IsRequired = true)]
        public Guid ProductId { get; }

        [DataMember(IsRequired = true)]
        public decimal Amount { get; }

        [DataMember(IsRequired = false)]
        public Guid? ProductGroupId { get; }

        [DataMember(IsRequired = false)]
        public decimal? Price { get; }

        [DataMember(IsRequired = false)]
        public Guid? PositionId { get; }
    }

    /// <summary>
    /// A combo attached to the order; Name is checked for null here, and Amount is an int, unlike
    /// the decimal quantities of order lines.
    /// </summary>
    [DataContract]
    public sealed class Combo
    {
        public Combo(Guid id, string name, int amount, decimal price, Guid sourceId, Guid programId, Guid? sizeId)
        {
            this.Id = id;
            this.Name = name ?? throw new ArgumentNullException(nameof(name));
            this.Amount = amount;
            this.Price = price;
            this.SourceId = sourceId;
            this.ProgramId = programId;
            this.SizeId = sizeId;
        }

        [DataMember(IsRequired = true)]
        public Guid Id { get; }

        [DataMember(IsRequired = true)]
        public string Name { get; }

        [DataMember(IsRequired = true)]
        public int Amount { get; }

        [DataMember(IsRequired = true)]
        public decimal Price { get; }

        [DataMember(IsRequired = true)]
        public Guid SourceId { get; }

        /// <summary>
        /// Optional in the contract, but as a non-nullable Guid a value is always present.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Guid ProgramId { get; }

        [DataMember(IsRequired = false)]
        public Guid? SizeId { get; }
    }

    /// <summary>
    /// Links an order line to a combo by combo id, source and group; only the group name is
    /// optional.
    /// </summary>
    [DataContract]
    public sealed class ComboItemInformation
    {
        public ComboItemInformation(Guid comboId, Guid comboSourceId, Guid comboGroupId, string comboGroupName)
        {
            this.ComboId = comboId;
            this.ComboSourceId = comboSourceId;
            this.ComboGroupId = comboGroupId;
            this.ComboGroupName = comboGroupName;
        }

        [DataMember(IsRequired = true)]
        public Guid ComboId { get; }

        [DataMember(IsRequired = true)]
        public Guid ComboSourceId { get; }

        [DataMember(IsRequired = true)]
        public Guid ComboGroupId { get; }

        [DataMember(IsRequired = false)]
        public string ComboGroupName { get; }
    }

}
