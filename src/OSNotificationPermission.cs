/// <summary>
/// Names the three notification permission states, numbered from zero to two.
/// </summary>
public enum OSNotificationPermission
{
    NotDetermined = 0,
    Authorized = 1,
    Denied = 2
}
