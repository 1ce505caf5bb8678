namespace Plugin;

/// <summary>
/// Константы.
/// </summary>
public static class Constants
{
    /// <summary>
    /// Ключ кэша для примера.
    /// </summary>
    public const string ExampleCacheKey = "example-cache-key";
}
