using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Врач или гость, к которому прикреплён заказ доставки.
    /// </summary>
    [DataContract]
    public abstract class Customer
    {
    }
}
