/// <summary>
/// G Connection state.
/// </summary>
public enum GPConnectionState {
	/// <summary>
	/// Values rise with connection progress, from 0 unconfigured to 3 connected.
	/// </summary>
	STATE_UNCONFIGURED = 0,
	STATE_DISCONNECTED = 1,
	STATE_CONNECTING = 2,
	STATE_CONNECTED = 3
}

/// <summary>
/// Multiplayer invitation type.
/// </summary>
public enum GP_InvitationType {
	INVITATION_TYPE_REAL_TIME = 0,
	INVITATION_TYPE_TURN_BASED = 1
}

/// <summary>
///  Represents the final status of a room for each individual participant.
/// </summary>
public enum GP_RTM_ParticipantStatus {
	STATUS_NOT_INVITED_YET = 0,
	STATUS_INVITED = 1,
	STATUS_JOINED = 2,
	STATUS_DECLINED = 3,
	STATUS_LEFT = 4,
	STATUS_FINISHED = 5,
	STATUS_UNRESPONSIVE = 6
}

//--------------------------------------
// 	LOG LEVELS
//--------------------------------------

/// <summary>
/// G log level.
/// </summary>
public enum GPLogLevel {
	/// <summary>
	/// Declared from least to most severe (0 to 3), so comparing values orders them by severity.
	/// </summary>
	VERBOSE,
	INFO,
	WARNING,
	ERROR
}

// LEADERBOARDS
/// <summary>
/// User colection type.
/// </summary>
public enum GPCollectionType {
	/// <summary>
	/// GLOBAL is 0 here but 1 in GCCollectionType. Convert between them by name, never by casting
	/// the number.
	/// </summary>
	GLOBAL = 0,
	FRIENDS = 1
}

//---------------------------------------
//QUESTS SPACE
//---------------------------------------

public enum GP_QuestSortOrder {
	SORT_ORDER_RECENTLY_UPDATED_FIRST = 0,
	SORT_ORDER_ENDING_SOON_FIRST = 1
}

/// <summary>
/// Starts at 1, so a zero or default value names no quest state.
/// </summary>
public enum GP_QuestState {
	STATE_UPCOMING = 1,
	STATE_OPEN = 2,
	STATE_ACCEPTED = 3,
	STATE_COMPLETED = 4,
	STATE_EXPIRED = 5,
	STATE_FAILED = 6
}

/// <summary>
/// G Achievement type.
/// </summary>
public enum GPAchievementType {
	/// <summary>
	/// TYPE_STANDARD is 0, so an unset type reads as standard.
	/// </summary>
	TYPE_STANDARD,
	TYPE_INCREMENTAL
}

/// <summary>
/// G Achievement state.
/// </summary>
public enum GPAchievementState {
	/// <summary>
	/// STATE_UNLOCKED is 0, so a zero or default value reads as unlocked.
	/// </summary>
	STATE_UNLOCKED,
	STATE_REVEALED,
	STATE_HIDDEN
}

/// <summary>
/// G Leaderboard timespan.
/// </summary>
public enum GPBoardTimeSpan {
	/// <summary>
	/// Listed in descending order but numbered TODAY 0 to ALL_TIME 2, the same numbers as
	/// GCBoardTimeSpan.
	/// </summary>
	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0
}

//---------------------------------------
//Real Time Multiplayer
//---------------------------------------

public enum GP_RTM_RoomStatus {
	/// <summary>
	/// ROOM_VARIANT_DEFAULT is -1, outside the 0-3 range of real room states.
	/// </summary>
	ROOM_VARIANT_DEFAULT = -1,
	ROOM_STATUS_INVITING = 0,
	ROOM_STATUS_AUTO_MATCHING = 1,
	ROOM_STATUS_CONNECTING = 2,
	ROOM_STATUS_ACTIVE = 3
}

// Turn based multiplayer

public enum GP_TBM_MatchStatus {
	MATCH_STATUS_AUTO_MATCHING = 0,
	MATCH_STATUS_ACTIVE = 1,
	MATCH_STATUS_COMPLETE = 2,
	MATCH_STATUS_EXPIRED = 3,
	MATCH_STATUS_CANCELED = 4
}

public enum GP_TBM_MatchTurnStatus {
	MATCH_TURN_STATUS_INVITED = 0,
	MATCH_TURN_STATUS_MY_TURN = 1,
	MATCH_TURN_STATUS_THEIR_TURN = 2,
	MATCH_TURN_STATUS_COMPLETE = 3
}

public enum GP_TBM_MatchesSortOrder {
	SORT_ORDER_MOST_RECENT_FIRST = 0,
	SORT_ORDER_SOCIAL_AGGREGATION = 1
}

/// <summary>
///  used when broadcasting a real time multiplayer package
/// </summary>
public enum GP_RTM_PackageType {
	/// <summary>
	/// GP_RTM_MessageType below expresses the same choice; both give reliable the value 0.
	/// </summary>
	RELIABLE = 0,
	UNRELIABLE = 1
}
public enum GP_RTM_MessageType {
	Reliable,
	Unreliable
}
