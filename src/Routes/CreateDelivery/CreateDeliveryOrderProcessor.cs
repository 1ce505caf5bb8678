/*
 * Creates a delivery order on the front from a transport create-order request. It rejects
 * duplicates, resolves exactly one order type from either an explicit id or a service type, and
 * passes the request and that type to OrderConverter. It returns a response that echoes the
 * delivery id, the front order id, the number and the sum. Every failure is raised as an
 * exception, so a returned response always carries CreationStatus "Success".
 */
using System;
using System.Linq;
using Plugin.App.Converters;
using Plugin.App.Models.Zalrevia.CreateDelivery;
using Plugin.App.Models.Transport.Common;
using Plugin.App.Models.Transport.CreateOrder;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;
using Serilog;

namespace Plugin.App.Routes.CreateDelivery;

public sealed class CreateDeliveryOrderProcessor
{
    private readonly IOperationService _operationService;
    private readonly OrderConverter _converter;
    private readonly ILogger _logger;

    public CreateDeliveryOrderProcessor(
        IOperationService operationService,
        OrderConverter converter,
        ILogger logger)
    {
        _operationService = operationService;
        _converter = converter;
        _logger = logger;
    }

    public CreateDeliveryResponse Process(CreateOrderRequest request)
    {
        if (request is null)
        {
            throw new ArgumentNullException(nameof(request));
        }

        var orderId = request.Id;
        var deliveryId = request.DeliveryId;

        _logger.Information(
            "Start converting delivery order {OrderId} / {DeliveryId}",
            orderId,
            deliveryId);

        // The duplicate check looks up the delivery id through the converter first and falls back
        // to a front lookup by order id; a match on either throws.
        var existing = _converter.TryGetDeliveryOrderByDeliveryId(deliveryId)
                       ?? _operationService.TryGetDeliveryOrderById(orderId);
        if (existing is not null)
        {
            throw new InvalidOperationException($"Delivery order already exists: {deliveryId}");
        }

        // The order type is resolved before Convert, so a missing or ambiguous type is reported
        // before the converter is called.
        var orderType = ResolveOrderType(request.OrderTypeId, request.OrderServiceType);
        var order = _converter.Convert(request, orderType);

        _logger.Information(
            "Delivery order {OrderId} created. DeliveryId: {DeliveryId}, Number: {Number}, Sum: {Sum:F2}",
            order.Id,
            order.DeliveryId,
            order.Number,
            order.ResultSum);

        // CorrelationId and Id both carry the delivery id, while PosId carries the id of the order
        // the converter returned.
        return new CreateDeliveryResponse
        {
            CorrelationId = deliveryId,
            OrderInfo = new DeliveryOrderInfoResponse
            {
                Id = deliveryId,
                PosId = order.Id,
                ExternalNumber = request.ExternalNumber,
                CreationStatus = "Success",
                Number = order.Number,
                Sum = order.ResultSum
            }
        };
    }

    /// <summary>
    /// Exactly one argument must have a value: if both are null, or both are set, the HasValue
    /// values are equal and the method throws.
    /// </summary>
    private IOrderType ResolveOrderType(Guid? orderTypeId, OrderServiceType? serviceType)
    {
        if (orderTypeId.HasValue == serviceType.HasValue)
        {
            throw new ArgumentException(
                "Only one of orderTypeId or orderServiceType must be specified.");
        }

        if (orderTypeId is { } id)
        {
            return _operationService.TryGetOrderTypeById(id)
                   ?? throw new InvalidOperationException($"Order type not found: {id}");
        }

        // Translates the transport enum into the front's OrderServiceTypes; any value outside the
        // three listed cases throws NotSupportedException.
        var frontServiceType = serviceType!.Value switch
        {
            OrderServiceType.Common => OrderServiceTypes.Common,
            OrderServiceType.DeliveryByCourier => OrderServiceTypes.DeliveryByCourier,
            OrderServiceType.DeliveryByClient => OrderServiceTypes.DeliveryByClient,
            _ => throw new NotSupportedException($"Unsupported service type: {serviceType}")
        };

        // Matching types flagged IsDefaultForServiceType sort first, because true orders above
        // false in a descending sort, so the default type wins. Without a default, the first match
        // in GetOrderTypes order is taken; if nothing matches, the method throws.
        return _operationService.GetOrderTypes()
                   .Where(x => x.OrderServiceType == frontServiceType)
                   .OrderByDescending(x => x.IsDefaultForServiceType)
                   .FirstOrDefault()
               ?? throw new InvalidOperationException(
                   $"Order type not found for service type: {serviceType.Value}");
    }
}
