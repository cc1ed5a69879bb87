/// <summary>
/// Failure codes returned by StoreKit payments.
/// </summary>
public enum IOSTransactionErrorCode {
	/// <summary>
	/// Numbers mirror StoreKit SKError codes, so don't renumber or reorder these members.
	/// </summary>
	SKErrorUnknown = 0,
	SKErrorClientInvalid = 1,
	SKErrorPaymentCancelled = 2,
	SKErrorPaymentInvalid = 3,
	SKErrorPaymentNotAllowed = 4,
	SKErrorStoreProductNotAvailable = 5
}
