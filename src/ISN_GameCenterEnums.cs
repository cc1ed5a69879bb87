/// <summary>
/// Defines the constants for the time span of the leaderboard. Right now, the games center defines today, week and all time as possible time spans.
/// </summary>
public enum GCBoardTimeSpan {
	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0
}

/// <summary>
/// Defines the constants for the collection type of the leaderboard.
/// </summary>
public enum GCCollectionType {
	/// <summary>
	/// FRIENDS is 0 and GLOBAL is 1, the reverse of GPCollectionType, so map by name.
	/// </summary>
	GLOBAL = 1,
	FRIENDS = 0
}

public enum GameCenterDataSendType {
	RELIABLE,
	UNRELIABLE
}
