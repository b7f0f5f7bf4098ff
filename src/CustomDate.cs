namespace Sellerix.Common;

/// <summary>
/// Time stamps as stored on the models: whole seconds since the Unix epoch, UTC.
/// </summary>
public static class CustomDate
{
    public static int Now => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
}
