namespace SponsorPay
{
	/// <summary>
	/// Wrapper class for the native user representation of the SDK on unsupported platforms.
	/// </summary>
	public class UnsupportedPlatformSPUser : SPUser
	{
		/// <see cref="SPUser.NativePut">
		protected override void NativePut (string json)
		{
			// On unsupported platforms, every native call only prints a warning.
			SPUtils.printWarningMessage();
		}
		
		protected override void NativeReset ()
		{
			SPUtils.printWarningMessage();
		}
		

		/// <see cref="SPUser.GetJsonMessage">
		protected override string GetJsonMessage (string key)
		{
			SPUtils.printWarningMessage();
			// Returns a failure message that carries the requested key.
			return "{\"success\":false,\"error\":\"Unsupported platform\",\"key\":\"" + key + "\"}";
		}		
	}
}
