/// <summary>
/// iOS dialog outcomes numbered 0 to 4, plus picker modes numbered 1 to 4.
/// </summary>
public enum IOSDialogResult
{
    YES,
    NO,
    RATED,
    REMIND,
    DECLINED
}

public enum IOSDateTimePickerMode
{
    Time = 1,
    Date = 2,
    DateAndTime = 3,
    CountdownTimer = 4
}
