/// <summary>
/// Holds the game's achievement and leaderboard identifiers, plus the package name, as string
/// constants: 30 achievement IDs and 43 leaderboard IDs. Forty leaderboards carry a number from 1
/// to 40, each used once, and the name separates the number from the title with a double
/// underscore. The other three cover endless mountain, its hardcore variant, and level. Entries are
/// not sorted, so look one up by name, not by position. Because these are const, each value is
/// copied into the callers' compiled code, so changing a value means rebuilding every assembly that
/// reads it.
/// </summary>
public static class GPGSConstants
{
	//--------------------------------------
	//  CONST
	//--------------------------------------


	public const string achievement_cant_get_away_from_gary = "YOUR_ACHIEVEMENT_CANT_GET_AWAY_FROM_GARY_ID";
	/// <summary>
	/// The number in a leaderboard name is only part of its identifier. Nothing here maps a number
	/// to its constant, so code that wants one board must name that constant directly.
	/// </summary>
	public const string leaderboard_26__the_corkscrew = "YOUR_LEADERBOARD_26_THE_CORKSCREW_ID";
	public const string leaderboard_38__the_slalom_slope = "YOUR_LEADERBOARD_38_THE_SLALOM_SLOPE_ID";
	public const string leaderboard_14__ice_maiden = "YOUR_LEADERBOARD_14_ICE_MAIDEN_ID";
	public const string achievement_photo_finish = "YOUR_ACHIEVEMENT_PHOTO_FINISH_ID";
	public const string leaderboard_6__ohh_deer = "YOUR_LEADERBOARD_6_OHH_DEER_ID";
	/// <summary>
	/// This shares its title with leaderboard_36__doe but holds a different string, so use the
	/// achievement constant only where an achievement ID is expected.
	/// </summary>
	public const string achievement_doe = "YOUR_ACHIEVEMENT_DOE_ID";
	public const string leaderboard_32__tight_fit = "YOUR_LEADERBOARD_32_TIGHT_FIT_ID";
	public const string achievement_nothing_but_gold = "YOUR_ACHIEVEMENT_NOTHING_BUT_GOLD_ID";
	public const string leaderboard_28__the_squeeze = "YOUR_LEADERBOARD_28_THE_SQUEEZE_ID";
	public const string leaderboard_7__velocity = "YOUR_LEADERBOARD_7_VELOCITY_ID";
	public const string leaderboard_8__mind_the_trees = "YOUR_LEADERBOARD_8_MIND_THE_TREES_ID";
	/// <summary>
	/// This has a hardcore counterpart, achievement_almost_endless_hardcore, and the two are
	/// separate IDs.
	/// </summary>
	public const string achievement_almost_endless = "YOUR_ACHIEVEMENT_ALMOST_ENDLESS_ID";
	public const string achievement_half_way_to_the_top = "YOUR_ACHIEVEMENT_HALF_WAY_TO_THE_TOP_ID";
	public const string leaderboard_23__endurobear_20xx = "YOUR_LEADERBOARD_23_ENDUROBEAR_20XX_ID";
	public const string achievement_living_on_the_edge = "YOUR_ACHIEVEMENT_LIVING_ON_THE_EDGE_ID";
	public const string leaderboard_22__leap_of_faith = "YOUR_LEADERBOARD_22_LEAP_OF_FAITH_ID";
	public const string achievement_so_fast = "YOUR_ACHIEVEMENT_SO_FAST_ID";
	/// <summary>
	/// This pairs by title with leaderboard_4__off_the_edge, but one is an achievement ID and the
	/// other a leaderboard ID, so they are not interchangeable.
	/// </summary>
	public const string achievement_off_the_edge = "YOUR_ACHIEVEMENT_OFF_THE_EDGE_ID";
	public const string leaderboard_1__pocket_rocket = "YOUR_LEADERBOARD_1_POCKET_ROCKET_ID";
	public const string leaderboard_10__the_forest = "YOUR_LEADERBOARD_10_THE_FOREST_ID";
	/// <summary>
	/// This and leaderboard_endless_mountain are the only leaderboards without a number in their
	/// name.
	/// </summary>
	public const string leaderboard_endless_mountain__hardcore = "YOUR_LEADERBOARD_ENDLESS_MOUNTAIN_HARDCORE_ID";
	public const string leaderboard_17__perseverance = "YOUR_LEADERBOARD_17_PERSEVERANCE_ID";
	public const string achievement_yellow_skull = "YOUR_ACHIEVEMENT_YELLOW_SKULL_ID";
	public const string leaderboard_29__angular_madness = "YOUR_LEADERBOARD_29_ANGULAR_MADNESS_ID";
	public const string achievement_ashram_ahoy = "YOUR_ACHIEVEMENT_ASHRAM_AHOY_ID";
	/// <summary>
	/// This is a separate ID from achievement_challenge_mountain_unlocked, so reporting one leaves
	/// the other unchanged in this code.
	/// </summary>
	public const string achievement_challenge_mountain_complete = "YOUR_ACHIEVEMENT_CHALLENGE_MOUNTAIN_COMPLETE_ID";
	/// <summary>
	/// The 110 here belongs to the achievement's name; leaderboard_level has no number.
	/// </summary>
	public const string achievement_level_110 = "YOUR_ACHIEVEMENT_LEVEL_110_ID";
	public const string achievement_cross_country_skiing = "YOUR_ACHIEVEMENT_CROSS_COUNTRY_SKIING_ID";
	public const string leaderboard_level = "YOUR_LEADERBOARD_LEVEL_ID";
	public const string achievement_almost_endless_hardcore = "YOUR_ACHIEVEMENT_ALMOST_ENDLESS_HARDCORE_ID";
	public const string achievement_all_done = "YOUR_ACHIEVEMENT_ALL_DONE_ID";
	public const string leaderboard_20__sbend_speedway = "YOUR_LEADERBOARD_20_SBEND_SPEEDWAY_ID";
	public const string leaderboard_19__the_sum_of_all_deers = "YOUR_LEADERBOARD_19_THE_SUM_OF_ALL_DEERS_ID";
	/// <summary>
	/// This is the only entry that is neither an achievement nor a leaderboard ID.
	/// </summary>
	public const string package_name = "com.example.app";
	public const string leaderboard_37__times_up = "YOUR_LEADERBOARD_37_TIMES_UP_ID";
	public const string leaderboard_31__no_worries = "YOUR_LEADERBOARD_31_NO_WORRIES_ID";
	public const string leaderboard_21__do_sweat_the_technique = "YOUR_LEADERBOARD_21_DO_SWEAT_THE_TECHNIQUE_ID";
	public const string achievement_gold_time = "YOUR_ACHIEVEMENT_GOLD_TIME_ID";
	public const string leaderboard_13__paradise_lost = "YOUR_LEADERBOARD_13_PARADISE_LOST_ID";
	public const string achievement_hows_the_serenity = "YOUR_ACHIEVEMENT_HOWS_THE_SERENITY_ID";
	public const string leaderboard_endless_mountain = "YOUR_LEADERBOARD_ENDLESS_MOUNTAIN_ID";
	public const string leaderboard_40__the_cliffening = "YOUR_LEADERBOARD_40_THE_CLIFFENING_ID";
	public const string achievement_endless_mode_unlocked = "YOUR_ACHIEVEMENT_ENDLESS_MODE_UNLOCKED_ID";
	public const string achievement_really_really_fast = "YOUR_ACHIEVEMENT_REALLY_REALLY_FAST_ID";
	public const string leaderboard_4__off_the_edge = "YOUR_LEADERBOARD_4_OFF_THE_EDGE_ID";
	public const string leaderboard_34__cliffy_road = "YOUR_LEADERBOARD_34_CLIFFY_ROAD_ID";
	public const string achievement_you_are_ready = "YOUR_ACHIEVEMENT_YOU_ARE_READY_ID";
	public const string achievement_marathon_skiing = "YOUR_ACHIEVEMENT_MARATHON_SKIING_ID";
	public const string leaderboard_27__what_the_buck = "YOUR_LEADERBOARD_27_WHAT_THE_BUCK_ID";
	public const string leaderboard_24__the_diplomat = "YOUR_LEADERBOARD_24_THE_DIPLOMAT_ID";
	public const string achievement_step_aside_moses = "YOUR_ACHIEVEMENT_STEP_ASIDE_MOSES_ID";
	public const string leaderboard_15__lumberjack_wanted = "YOUR_LEADERBOARD_15_LUMBERJACK_WANTED_ID";
	public const string achievement_investigator_chuck = "YOUR_ACHIEVEMENT_INVESTIGATOR_CHUCK_ID";
	public const string leaderboard_33__dont_lose_height = "YOUR_LEADERBOARD_33_DONT_LOSE_HEIGHT_ID";
	public const string leaderboard_16__the_cliff = "YOUR_LEADERBOARD_16_THE_CLIFF_ID";
	/// <summary>
	/// Its title matches achievement_doe, yet its value differs, so pick the constant by the kind
	/// of call.
	/// </summary>
	public const string leaderboard_36__doe = "YOUR_LEADERBOARD_36_DOE_ID";
	public const string leaderboard_2__the_snake = "YOUR_LEADERBOARD_2_THE_SNAKE_ID";
	public const string leaderboard_5__hard_turns = "YOUR_LEADERBOARD_5_HARD_TURNS_ID";
	public const string leaderboard_9__air_time = "YOUR_LEADERBOARD_9_AIR_TIME_ID";
	public const string leaderboard_12__good_work_dylan = "YOUR_LEADERBOARD_12_GOOD_WORK_DYLAN_ID";
	public const string achievement_closure = "YOUR_ACHIEVEMENT_CLOSURE_ID";
	public const string leaderboard_3__danger_ice = "YOUR_LEADERBOARD_3_DANGER_ICE_ID";
	public const string achievement_explorer = "YOUR_ACHIEVEMENT_EXPLORER_ID";
	public const string achievement_double_cliff_jump = "YOUR_ACHIEVEMENT_DOUBLE_CLIFF_JUMP_ID";
	public const string achievement_apocalypse = "YOUR_ACHIEVEMENT_APOCALYPSE_ID";
	public const string achievement_challenge_mountain_unlocked = "YOUR_ACHIEVEMENT_CHALLENGE_MOUNTAIN_UNLOCKED_ID";
	public const string leaderboard_25__the_chute = "YOUR_LEADERBOARD_25_THE_CHUTE_ID";
	public const string leaderboard_39__slippery_slide = "YOUR_LEADERBOARD_39_SLIPPERY_SLIDE_ID";
	public const string leaderboard_35__wafer_thin = "YOUR_LEADERBOARD_35_WAFER_THIN_ID";
	public const string achievement_red_skull = "YOUR_ACHIEVEMENT_RED_SKULL_ID";
	public const string leaderboard_18__country_road = "YOUR_LEADERBOARD_18_COUNTRY_ROAD_ID";
	/// <summary>
	/// Board 30 has no title beyond "untitled", but it is still a distinct leaderboard ID.
	/// </summary>
	public const string leaderboard_30__untitled = "YOUR_LEADERBOARD_30_UNTITLED_ID";
	public const string leaderboard_11__deep_snow_dodger = "YOUR_LEADERBOARD_11_DEEP_SNOW_DODGER_ID";
}
