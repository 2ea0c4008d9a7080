/// <summary>
/// Google Play status, result and state codes as C# enums, each member given an explicit integer.
/// The gaps in numbering, such as 8 to 13 here and the 2000 block for write errors, are left open,
/// so casting a received integer lands on the member with that exact value. An integer not listed
/// still casts without error but matches no named member.
/// </summary>
public enum GP_AppStateStatusCodes
{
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

public enum GP_GamesActivityResultCodes
{
	/// <summary>
	/// RESULT_OK is -1 and RESULT_CANCELED 0, the same values as Android's Activity result codes,
	/// with RESULT_FIRST_USER at 1.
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

public enum GP_InvitationType
{
	INVITATION_TYPE_REAL_TIME = 0,
	INVITATION_TYPE_TURN_BASED = 1
}

public enum GP_QuestSortOrder
{
	SORT_ORDER_RECENTLY_UPDATED_FIRST = 0,
	SORT_ORDER_ENDING_SOON_FIRST = 1
}

public enum GP_QuestState
{
	/// <summary>
	/// Quest states start at 1, so a default GP_QuestState value of 0 matches no named member.
	/// </summary>
	STATE_UPCOMING = 1,
	STATE_OPEN = 2,
	STATE_ACCEPTED = 3,
	STATE_COMPLETED = 4,
	STATE_EXPIRED = 5,
	STATE_FAILED = 6
}

public enum GP_RTM_MessageType
{
	Reliable = 0,
	Unreliable = 1
}

/// <summary>
/// Shares values 0 and 1 with GP_RTM_MessageType, so casting between the two keeps the reliability.
/// </summary>
public enum GP_RTM_PackageType
{
	RELIABLE = 0,
	UNRELIABLE = 1
}

public enum GP_RTM_ParticipantStatus
{
	STATUS_NOT_INVITED_YET = 0,
	STATUS_INVITED = 1,
	STATUS_JOINED = 2,
	STATUS_DECLINED = 3,
	STATUS_LEFT = 4,
	STATUS_FINISHED = 5,
	STATUS_UNRESPONSIVE = 6
}

public enum GP_RTM_RoomStatus
{
	/// <summary>
	/// ROOM_VARIANT_DEFAULT is -1, below every room status, so it never equals ROOM_STATUS_INVITING
	/// at 0.
	/// </summary>
	ROOM_VARIANT_DEFAULT = -1,
	ROOM_STATUS_INVITING = 0,
	ROOM_STATUS_AUTO_MATCHING = 1,
	ROOM_STATUS_CONNECTING = 2,
	ROOM_STATUS_ACTIVE = 3
}

public enum GP_TBM_MatchStatus
{
	MATCH_STATUS_AUTO_MATCHING = 0,
	MATCH_STATUS_ACTIVE = 1,
	MATCH_STATUS_COMPLETE = 2,
	MATCH_STATUS_EXPIRED = 3,
	MATCH_STATUS_CANCELED = 4
}

public enum GP_TBM_MatchTurnStatus
{
	MATCH_TURN_STATUS_INVITED = 0,
	MATCH_TURN_STATUS_MY_TURN = 1,
	MATCH_TURN_STATUS_THEIR_TURN = 2,
	MATCH_TURN_STATUS_COMPLETE = 3
}

public enum GP_TBM_MatchesSortOrder
{
	SORT_ORDER_MOST_RECENT_FIRST = 0,
	SORT_ORDER_SOCIAL_AGGREGATION = 1
}

public enum GoogleGender
{
	/// <summary>
	/// Unknown is 0, so a default GoogleGender value reads as Unknown.
	/// </summary>
	Unknown = 0,
	Male = 1,
	Female = 2
}

public enum GooglePurchaseState
{
	/// <summary>
	/// PURCHASED is 0, so a default GooglePurchaseState value reads as PURCHASED.
	/// </summary>
	PURCHASED = 0,
	CANCELED = 1,
	REFUNDED = 2
}
