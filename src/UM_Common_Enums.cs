/// <summary>
/// like gms.common.ConnectionResult value
/// </summary>
public enum GP_GamesActivityResultCodes {
	/// <summary>
	/// Values -1, 0 and 1 match AdroidActivityResultCodes, and the game-specific codes start at
	/// 10001.
	/// </summary>
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1,
	RESULT_RECONNECT_REQUIRED = 10001,
	RESULT_SIGN_IN_FAILED = 10002,
	RESULT_LICENSE_FAILED = 10003,
	RESULT_APP_MISCONFIGURED = 10004,
	RESULT_LEFT_ROOM = 10005,
	RESULT_NETWORK_FAILURE = 10006,
	RESULT_SEND_REQUEST_FAILED = 10007,
	RESULT_INVALID_ROOM = 10008
}

/// <summary>
/// processes the result of the data load request for AppState
/// </summary>
public enum GP_AppStateStatusCodes {
	/// <summary>
	/// Codes are explicit and leave gaps: 8 to 13 are skipped, and write errors start at 2000.
	/// </summary>
	STATUS_OK = 0,
	STATUS_INTERNAL_ERROR = 1,
	STATUS_CLIENT_RECONNECT_REQUIRED = 2,
	STATUS_NETWORK_ERROR_STALE_DATA = 3,
	STATUS_NETWORK_ERROR_NO_DATA = 4,
	STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
	STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
	STATUS_DEVELOPER_ERROR = 7,
	STATUS_INTERRUPTED = 14,
	STATUS_TIMEOUT = 15,
	STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
	STATUS_WRITE_SIZE_EXCEEDED = 2001,
	STATUS_STATE_KEY_NOT_FOUND = 2002,
	STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
}

public enum GPGameRequestType {
	TYPE_GIFT = 1,
	/// <summary>
	/// TYPE_WISH takes the value after TYPE_GIFT, which is 2.
	/// </summary>
	TYPE_WISH
}
