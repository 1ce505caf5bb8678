using System;
using System.Runtime.Serialization;

namespace Plugin.App.Models.Transport.CreateOrder
{
    /// <summary>
    /// Внешние данные.
    /// </summary>
    [DataContract]
    public sealed class ExternalData
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ExternalData"/>.
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <param name="value">Значение.</param>
        /// <param name="isPublic">Доступен ли для чтения кассовому аппарату.
        /// Пока доступность для чтения у кассового аппарата не реализована. Всегда указывайте false.</param>
        public ExternalData(string key, string value, bool isPublic)
        {
            // Only the key must be non-null. The value may be null. Duplicate keys across an
            // order's array are not checked here.
            Key = key ?? throw new ArgumentNullException(nameof(key));
            Value = value;
            IsPublic = isPublic;
        }

        /// <summary>
        /// Ключ.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Key { get; }

        /// <summary>
        /// Значение.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Value { get; }

        /// <summary>
        /// Доступен ли для чтения кассовому аппарату.
        /// Пока доступность для чтения у кассового аппарата не реализована. Всегда указывайте false.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsPublic { get; }
    }
}
