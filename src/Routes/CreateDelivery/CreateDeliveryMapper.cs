/*
 * Builds the transport create-order request for a delivery from an incoming payload's order and
 * links it to the given task id, which becomes the delivery id. Scalar fields are copied as they
 * are, while nested collections and objects each go through a static helper on
 * TransportOrderElementMapper. A null payload or a missing order throws before anything is built.
 */
using System;
using Plugin.App.Mappers;
using Plugin.App.Models.Zalrevia.CreateDelivery;
using Plugin.App.Models.Transport.CreateOrder;

namespace Plugin.App.Routes.CreateDelivery;

public sealed class CreateDeliveryMapper
{
    /// <summary>
    /// The taskId argument, not any value inside the payload, becomes the request's deliveryId.
    /// </summary>
    public CreateOrderRequest Map(CreateDeliveryPayload payload, Guid taskId)
    {
        if (payload is null)
        {
            throw new ArgumentNullException(nameof(payload));
        }

        // A missing order throws ArgumentException rather than ArgumentNullException, so callers
        // can tell it apart from a null payload.
        var order = payload.Order ?? throw new ArgumentException("order is required.");

        return new CreateOrderRequest(
            id: order.Id ?? Guid.NewGuid(),
            externalNumber: order.ExternalNumber,
            deliveryId: taskId,
            completeBefore: order.CompleteBefore,
            items: TransportOrderElementMapper.MapItems(order.Items),
            combos: TransportOrderElementMapper.MapCombos(order.Combos),
            payments: TransportOrderElementMapper.MapPayments(order.Payments),
            tips: TransportOrderElementMapper.MapTips(order.Tips),
            phone: order.Phone,
            phoneExtension: order.PhoneExtension,
            orderTypeId: order.OrderTypeId,
            orderServiceType: TransportOrderElementMapper.MapOrderServiceType(order.OrderServiceType),
            deliveryPoint: TransportOrderElementMapper.MapDeliveryPoint(order.DeliveryPoint),
            comment: order.Comment,
            guests: TransportOrderElementMapper.MapGuests(order.Guests),
            sourceKey: order.SourceKey,
            marketingSourceId: order.MarketingSourceId,
            discountsInfo: TransportOrderElementMapper.MapDiscountsInfo(order.DiscountsInfo),
            customer: TransportOrderElementMapper.MapCustomer(order.Customer),
            iikoCard5Info: TransportOrderElementMapper.MapIikoCard5Info(order.IikoCard5Info),
            isTrustedPrices: order.IsTrustedPrices,
            chequeAdditionalInfo: TransportOrderElementMapper.MapChequeAdditionalInfo(order.ChequeAdditionalInfo),
            operatorId: order.OperatorId,
            confirmed: false,
            autoCreateStreet: false,
            hasIikoCardDiscounts: order.HasIikoCardDiscounts,
            externalData: TransportOrderElementMapper.MapExternalData(order.ExternalData),
            deliveryDuration: order.DeliveryDuration,
            deliveryZone: order.DeliveryZone,
            priceCategoryId: order.PriceCategoryId,
            autoConfirmation: order.AutoConfirmation);
    }
}
