/*
 * Values are implicit, so DeliveryByCourier is 0 and DeliveryByClient is 1; in OrderServiceType
 * the same names are 1 and 2, so a numeric cast between the two enums does not match them.
 */
namespace Plugin.App.Models.Zalrevia.CreateDelivery;

public enum DeliveryOrderServiceType
{
    DeliveryByCourier,
    DeliveryByClient
}
