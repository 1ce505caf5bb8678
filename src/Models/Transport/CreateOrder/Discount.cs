using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Скидка.
    /// </summary>
    [DataContract]
    public abstract class Discount
    {
    }
}
