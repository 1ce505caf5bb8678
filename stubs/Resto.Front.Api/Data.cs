// Stand-in for the POS front's plug-in API (Resto.Front.Api): the data types that the plug-in
// reads and the host hands back. Written from the plug-in's calls; only the members it uses.
using System;
using System.Collections.Generic;

namespace Resto.Front.Api.Attributes
{
    /// <summary>Licence module of a plug-in; the real host checks it before loading the plug-in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}

namespace Resto.Front.Api.UI
{
    /// <summary>The host's handle for showing views, handed to a plugins-menu button.</summary>
    public interface IViewManager
    {
    }
}

namespace Resto.Front.Api.Data.Screens
{
    public interface IScreen
    {
    }
}

namespace Resto.Front.Api.Data.Security
{
    public interface ICredentials
    {
    }

    public interface IUser
    {
    }
}

namespace Resto.Front.Api.Data.Assortment
{
    public interface IProduct
    {
    }

    public interface IProductGroup
    {
    }

    public interface IProductSize
    {
    }
}

namespace Resto.Front.Api.Data.Brd
{
    public interface IClient : Editors.Stubs.IClientStub
    {
    }

    public interface IStreet
    {
    }

    public interface IMarketingSource
    {
    }

    public sealed class PhoneDto
    {
        public string PhoneValue { get; set; }
        public bool IsMain { get; set; }
    }

    public sealed class EmailDto
    {
        public string EmailValue { get; set; }
        public bool IsMain { get; set; }
    }

    public sealed class AddressDto
    {
        public Guid StreetId { get; set; }
        public string House { get; set; }
        public string Building { get; set; }
        public string Flat { get; set; }
        public string Entrance { get; set; }
        public string Floor { get; set; }
        public string Doorphone { get; set; }
        public string Index { get; set; }
        public Guid? RegionId { get; set; }
        public string ExternalCartographyId { get; set; }
        public string AdditionalInfo { get; set; }
        public string Line1 { get; set; }
    }
}

namespace Resto.Front.Api.Data.Common
{
    public sealed class ExternalDataItem
    {
        public ExternalDataItem(string value, bool isPublic)
        {
            Value = value;
            IsPublic = isPublic;
        }

        public string Value { get; }
        public bool IsPublic { get; }
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public enum OrderServiceTypes
    {
        Common,
        DeliveryByCourier,
        DeliveryByClient
    }

    public interface IOrderType
    {
        OrderServiceTypes OrderServiceType { get; }
        bool IsDefaultForServiceType { get; }
    }

    public interface IPriceCategory
    {
    }
}

namespace Resto.Front.Api.Data.Organization.Sections
{
    public interface ITable
    {
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public interface IOrder : Editors.Stubs.IOrderStub
    {
        Guid Id { get; }
        int Number { get; }
        decimal ResultSum { get; }
        IReadOnlyList<IOrderCookingItem> Items { get; }
    }

    public interface IDeliveryOrder : IOrder
    {
        Guid DeliveryId { get; }
    }

    public interface IOrderCookingItem
    {
    }

    public enum OrderItemCourse
    {
        Default
    }

    /// <summary>Key of a combo's member: the combo group and its name, compared by value.</summary>
    public sealed class ComboGroupIdAndName : IEquatable<ComboGroupIdAndName>
    {
        public ComboGroupIdAndName(Guid groupId, string groupName)
        {
            GroupId = groupId;
            GroupName = groupName;
        }

        public Guid GroupId { get; }
        public string GroupName { get; }

        public bool Equals(ComboGroupIdAndName other) =>
            other != null && GroupId == other.GroupId && GroupName == other.GroupName;

        public override bool Equals(object obj) => Equals(obj as ComboGroupIdAndName);

        public override int GetHashCode() => GroupId.GetHashCode() ^ (GroupName?.GetHashCode() ?? 0);
    }

    public sealed class CardLoyaltyDiscount
    {
        public Guid MarketingCampaignId { get; set; }
        public string MarketingCampaignName { get; set; }
        public DiscountForOrderItem[] Discounts { get; set; }
    }

    public sealed class DiscountForOrderItem
    {
        public DiscountForOrderItem(Guid positionId, decimal sum, decimal amount)
        {
            PositionId = positionId;
            Sum = sum;
            Amount = amount;
        }

        public Guid PositionId { get; }
        public decimal Sum { get; }
        public decimal Amount { get; }
    }
}

namespace Resto.Front.Api.Data.Payments
{
    public interface IPaymentType
    {
        string Name { get; }
    }

    public interface IPaymentItem
    {
    }

    public interface IDiscountType
    {
        bool DiscountByFlexibleSum { get; }
        bool CanApplySelectively { get; }
    }

    public interface IDiscountCard
    {
        string CardNumber { get; }
    }

    public interface IDonationType
    {
        Guid Id { get; }
    }

    public interface IPaymentItemAdditionalData
    {
    }

    public sealed class CardPaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public CardPaymentItemAdditionalData(string cardNumber, string customData, string cardType)
        {
            CardNumber = cardNumber;
            CustomData = customData;
            CardType = cardType;
        }

        public string CardNumber { get; }
        public string CustomData { get; }
        public string CardType { get; }
    }

    public sealed class ExternalPaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public string CustomData { get; set; }
    }

    public sealed class ChequeAdditionalInfo
    {
        public ChequeAdditionalInfo(bool needReceipt, string phone, string email, string retailAddress, string settlementPlace, bool isInternetPayment)
        {
            NeedReceipt = needReceipt;
            Phone = phone;
            Email = email;
            RetailAddress = retailAddress;
            SettlementPlace = settlementPlace;
            IsInternetPayment = isInternetPayment;
        }

        public bool NeedReceipt { get; }
        public string Phone { get; }
        public string Email { get; }
        public string RetailAddress { get; }
        public string SettlementPlace { get; }
        public bool IsInternetPayment { get; }
    }
}
