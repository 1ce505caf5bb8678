namespace Plugin.App.Models.Transport.Common;

/// <summary>
/// Тип сервиса заказа.
/// </summary>
public enum OrderServiceType
{
    /// <summary>
    /// Обычный
    /// </summary>
    Common = 0,

    /// <summary>
    /// Доставка
    /// </summary>
    DeliveryByCourier = 1,

    /// <summary>
    /// Самовывоз
    /// </summary>
    DeliveryByClient = 2
}
