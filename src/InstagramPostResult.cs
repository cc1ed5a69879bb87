/// <summary>
/// Explicit post codes: 0 means success, and 1 to 4 name other outcomes.
/// </summary>
public enum InstagramPostResult
{
    RESULT_OK = 0,
    NO_APPLICATION_INSTALLED = 1,
    USER_CANCELLED = 2,
    SYSTEM_VERSION_ERROR =  3,
    INTERNAL_EXCEPTION = 4,
}
