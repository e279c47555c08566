/// <summary>
/// Three meta key kinds, valued 0 to 2 in declared order.
/// </summary>
public enum MetaKeyType
{
    PublicEmail,
    PrivateEmail,
    EventStats
}
