/// <summary>
/// State of the purchase
/// </summary>
public enum GooglePurchaseState
{
    /// <summary>
    /// PURCHASED is 0, so an unset state reads as purchased.
    /// </summary>
    PURCHASED = 0,
    CANCELED = 1,
    REFUNDED = 2
}
