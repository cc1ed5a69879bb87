/// <summary>
/// Enums that replicates the behaviour that UIImagePNGRepresentation(UIImage) and  UIImageJPEGRepresentation(UIImage *image, 1.0) offer.
/// </summary>
public enum IOSGalleryLoadImageFormat {
	/// <summary>
	/// PNG is 0, so an unset format reads as PNG.
	/// </summary>
	PNG = 0,
	JPEG = 1
}
