/// <summary>
/// pick your gender in the google plus.
/// </summary>
/// <remarks> if you select a gender, it will only be returned if
/// the user has a public G plus profile with a specified gender.</remarks>
public enum GoogleGender {
	/// <summary>
	/// Unknown is 0, so an unset gender reads as Unknown.
	/// </summary>
	Unknown = 0,
	Male = 1,
	Female = 2
}
