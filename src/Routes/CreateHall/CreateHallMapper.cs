/*
 * Turns a hall-order payload into a CreateTableOrderRequest. Map rejects a null payload or order
 * and picks the order id and the service-print flag. It counts guests and passes the order's parts
 * through TransportOrderElementMapper. MapRegularCustomer builds the optional customer and
 * requires a phone from either the customer or the order.
 */
using System;
using System.Linq;
using Plugin.App.Models.Zalrevia.CreateDelivery;
using Plugin.App.Models.Zalrevia.CreateHall;
using Plugin.App.Models.Transport.CreateOrder;
using Plugin.App.Mappers;

namespace Plugin.App.Routes.CreateHall;

public sealed class CreateHallMapper
{
	public CreateTableOrderRequest Map(CreateHallPayload payload, Guid taskId)
	{
		if (payload == null)
			throw new ArgumentNullException(nameof(payload));

		var order = payload.Order ?? throw new ArgumentException("order is required.");

		// An empty order id falls back to the task id. For example, Guid.Empty with task id T
		// gives T, while a set id X keeps X.
		var mappedId = order.Id == Guid.Empty ? taskId : order.Id;
		// If no order settings are sent, service print is off.
		var servicePrint = payload.CreateOrderSettings?.ServicePrint ?? false;
		// The guest list count wins over GuestCount; e.g. three guests listed with GuestCount 5
		// give 3. With neither set the count is GuestCount's default, 0.
		var guestCount = order.Guests?.Count ?? order.GuestCount;

		return new CreateTableOrderRequest(
			mappedId,
			order.ExternalNumber,
			order.TableIds?.ToArray(),
			TransportOrderElementMapper.MapItems(order.Items),
			TransportOrderElementMapper.MapCombos(order.Combos),
			TransportOrderElementMapper.MapPayments(order.Payments),
			TransportOrderElementMapper.MapTips(order.Tips),
			order.SourceKey,
			TransportOrderElementMapper.MapDiscountsInfo(order.DiscountsInfo),
			TransportOrderElementMapper.MapIikoCard5Info(order.IikoCard5Info),
			order.IsTrustedPrices,
			order.OrderTypeId,
			MapRegularCustomer(order.Customer, order.Phone),
			order.Phone,
			TransportOrderElementMapper.MapChequeAdditionalInfo(order.ChequeAdditionalInfo),
			guestCount,
			order.TabName,
			servicePrint,
			order.HasIikoCardDiscounts,
			TransportOrderElementMapper.MapExternalData(order.ExternalData),
			order.PriceCategoryId);
	}

	/// <summary>
	/// Returns null when there is no customer, so a hall order needs no phone in that case.
	/// </summary>
	private static RegularCustomer? MapRegularCustomer(CustomerRequest? customer, string? orderPhone)
	{
		if (customer == null)
			return null;

		// The customer's own phone wins when it is not blank. For example, a customer phone of " "
		// with order phone P gives P, and if both are blank the call throws.
		var phone = !string.IsNullOrWhiteSpace(customer.Phone) ? customer.Phone : orderPhone;
		if (string.IsNullOrWhiteSpace(phone))
			throw new ArgumentException("phone is required when customer is set for hall order.");

		// The resolved phone is only checked here and is not passed in; the request carries
		// order.Phone through its own argument.
		return new RegularCustomer(
			customer.Id,
			customer.Name,
			customer.Surname,
			customer.Comment,
			customer.Email,
			customer.Birthdate,
			customer.ReceivesNotifications);
	}
}
