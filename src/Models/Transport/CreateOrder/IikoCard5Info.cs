using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Информация о скидках iikoCard5
    /// </summary>
    [DataContract]
    public sealed class IikoCard5Info
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="IikoCard5Info"/>.
        /// </summary>
        /// <param name="coupon">Купон.</param>
        /// <param name="applicableManualConditions">Применимые ручные акции.</param>
        /// <param name="dynamicDiscounts">Динамические скидки.</param>
        public IikoCard5Info(string coupon, Guid[] applicableManualConditions, IDictionary<Guid, decimal> dynamicDiscounts)
        {
            // Every part is optional. Because of EmitDefaultValue = false, a null dictionary is
            // left out of the serialized output instead of being written as null. Each key is a
            // position id, and each value is the discount given on it.
            Coupon = coupon;
            ApplicableManualConditions = applicableManualConditions;
            DynamicDiscounts = dynamicDiscounts;
        }

        /// <summary>
        /// Купон.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Coupon { get; }

        /// <summary>
        /// Применимые ручные акции.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Guid[] ApplicableManualConditions { get; }

        /// <summary>
        /// Динамические скидки.
        /// Ключ словаря - позиция, на которую предоставлена динамическая скидка.
        /// Значение - размер предоставленной скидки.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public IDictionary<Guid, decimal> DynamicDiscounts { get; }
    }
}
