/// <summary>
/// Four purchase outcomes, implicitly numbered 0 to 3 in the listed order.
/// </summary>
public enum InAppPurchaseState {Purchased , Failed , Deferred, Restored}
