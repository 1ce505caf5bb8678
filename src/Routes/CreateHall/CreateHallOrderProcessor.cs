/*
 * Creates a hall order on the front from a transport table-order request and returns a success
 * response keyed by the request's external id. The steps run in a fixed order: duplicate check by
 * external id, validation, discount logging, conversion through OrderConverter, then building the
 * response. Because the duplicate check comes before validation, a repeated external id is
 * reported as a duplicate even when the request is also invalid.
 */
using System;
using Plugin.App.Converters;
using Plugin.App.Models.Zalrevia.CreateHall;
using Plugin.App.Models.Transport.CreateOrder;
using Plugin.App.Routes.CreateDelivery;
using Resto.Front.Api;
using Serilog;

namespace Plugin.App.Routes.CreateHall;

public sealed class CreateHallOrderProcessor
{
    private readonly ILogger _logger;
    
    private readonly OrderConverter _converter;
    private readonly OrderRequestValidator _validator;
    
    public CreateHallOrderProcessor(
        OrderConverter converter,
        OrderRequestValidator validator,
        ILogger logger)
    {
        _converter = converter;
        _validator = validator;
        _logger = logger;
    }

    public CreateHallResponse Process(CreateTableOrderRequest request)
    {
        if (request is null)
        {
            throw new ArgumentNullException(nameof(request));
        }

        var externalId = request.ExternalId;
        _logger.Information("Start converting hall order externalId={ExternalId}", externalId);

        // The lookup goes through the converter by the transport external id; any match stops
        // processing with an exception.
        var existing = _converter.TryGetOrderByTransportExternalId(externalId);
        if (existing is not null)
        {
            throw new InvalidOperationException($"Hall order already exists (external id): {externalId}");
        }

        _validator.Validate(request);

        // A null Discounts array inside DiscountsInfo is logged as a count of 0 instead of
        // failing.
        if (request.DiscountsInfo != null)
        {
            _logger.Information(
                "DiscountsInfo before CreateHallOrderProcessor: discounts count {Count}",
                request.DiscountsInfo.Discounts?.Length ?? 0);
        }

        var order = _converter.ConvertHallOrder(request);

        _logger.Information(
            "Hall order created. ExternalId={ExternalId}, PosId={OrderId}, Number={Number}, Sum={Sum:F2}",
            externalId,
            order.Id,
            order.Number,
            order.ResultSum);

        // The external id serves as both CorrelationId and Id, and PosId carries the id of the
        // order the converter created.
        return new CreateHallResponse
        {
            CorrelationId = externalId,
            OrderInfo = new HallOrderInfoResponse
            {
                Id = externalId,
                PosId = order.Id,
                ExternalNumber = request.ExternalNumber,
                CreationStatus = "Success",
                Number = order.Number,
                Sum = order.ResultSum
            }
        };
    }
}
