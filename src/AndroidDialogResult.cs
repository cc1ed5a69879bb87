/// <summary>
/// Dialog outcomes numbered 0 to 5; the first five match IOSDialogResult's values.
/// </summary>
public enum AndroidDialogResult
{
    YES,
    NO,
    RATED,
    REMIND,
    DECLINED,
    CLOSED,
}
