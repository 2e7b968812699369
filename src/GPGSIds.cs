/// <summary>
/// Holds Google Play Games Services identifiers as string constants: achievement ids, plus one
/// leaderboard id, each named after its entry. Because they are const, each value is copied into
/// the code that references it at compile time. A changed value therefore takes effect only where
/// that code is recompiled.
/// </summary>
public static class GPGSIds {
    public const string achievement_beyond_the_master = "<ACHIEVEMENT_ID_BEYOND_THE_MASTER>";
    public const string achievement_robust = "<ACHIEVEMENT_ID_ROBUST>";
    public const string achievement_you_need_help = "<ACHIEVEMENT_ID_YOU_NEED_HELP>";
    public const string achievement_buttery_sweet_talker = "<ACHIEVEMENT_ID_BUTTERY_SWEET_TALKER>";
    public const string achievement_brilliant_discovery = "<ACHIEVEMENT_ID_BRILLIANT_DISCOVERY>";
    public const string achievement_practice_makes_progress = "<ACHIEVEMENT_ID_PRACTICE_MAKES_PROGRESS>";
    public const string achievement_blessing = "<ACHIEVEMENT_ID_BLESSING>";
    public const string achievement_killing_spree = "<ACHIEVEMENT_ID_KILLING_SPREE>";
    public const string achievement_alexander_the_great = "<ACHIEVEMENT_ID_ALEXANDER_THE_GREAT>";
    public const string achievement_evil_forces_vanquished = "<ACHIEVEMENT_ID_EVIL_FORCES_VANQUISHED>";
    public const string achievement_impressive_findings = "<ACHIEVEMENT_ID_IMPRESSIVE_FINDINGS>";
    public const string achievement_now_is_level_6 = "<ACHIEVEMENT_ID_NOW_IS_LEVEL_6>";
    /// <summary>
    /// This id and achievement_a_good_offence_is_the_best_defense further down are separate
    /// achievements with mirrored names, so check which one a caller unlocks.
    /// </summary>
    public const string achievement_a_good_defence_is_the_best_offense = "<ACHIEVEMENT_ID_A_GOOD_DEFENCE_IS_THE_BEST_OFFENSE>";
    /// <summary>
    /// achievement_regular_tracer and achievement_consistent_tracer below are distinct ids.
    /// </summary>
    public const string achievement_regular_tracer = "<ACHIEVEMENT_ID_REGULAR_TRACER>";
    public const string achievement_ill_not_be_trifled_with = "<ACHIEVEMENT_ID_ILL_NOT_BE_TRIFLED_WITH>";
    public const string achievement_genghis_khan = "<ACHIEVEMENT_ID_GENGHIS_KHAN>";
    public const string achievement_long_live_apparatus = "<ACHIEVEMENT_ID_LONG_LIVE_APPARATUS>";
    public const string achievement_time_to_challenge_hostile = "<ACHIEVEMENT_ID_TIME_TO_CHALLENGE_HOSTILE>";
    /// <summary>
    /// Several level-themed ids exist, each with its own string: this one,
    /// achievement_now_is_level_6, achievement_level_up and achievement_level_another_up.
    /// </summary>
    public const string achievement_up_from_another_level = "<ACHIEVEMENT_ID_UP_FROM_ANOTHER_LEVEL>";
    /// <summary>
    /// Numbered names such as this one, achievement_two_is_better_than_one, achievement_four and
    /// achievement_five_for_fighting are separate constants and are not declared in numeric order.
    /// </summary>
    public const string achievement_three_times_a_charm = "<ACHIEVEMENT_ID_THREE_TIMES_A_CHARM>";
    /// <summary>
    /// This is the only leaderboard id here; every other constant starts with achievement_.
    /// </summary>
    public const string leaderboard_ace_leaderboard = "<LEADERBOARD_ID_ACE_LEADERBOARD>";
    public const string achievement_my_first_pett = "<ACHIEVEMENT_ID_MY_FIRST_PETT>";
    public const string achievement_getting_the_hang_of_this = "<ACHIEVEMENT_ID_GETTING_THE_HANG_OF_THIS>";
    public const string achievement_we_are_getting_somewhere = "<ACHIEVEMENT_ID_WE_ARE_GETTING_SOMEWHERE>";
    public const string achievement_fortify = "<ACHIEVEMENT_ID_FORTIFY>";
    public const string achievement_purity_of_mind = "<ACHIEVEMENT_ID_PURITY_OF_MIND>";
    public const string achievement_spartan = "<ACHIEVEMENT_ID_SPARTAN>";
    public const string achievement_on_a_roll = "<ACHIEVEMENT_ID_ON_A_ROLL>";
    public const string achievement_first_blood = "<ACHIEVEMENT_ID_FIRST_BLOOD>";
    public const string achievement_play_harder = "<ACHIEVEMENT_ID_PLAY_HARDER>";
    public const string achievement_level_up = "<ACHIEVEMENT_ID_LEVEL_UP>";
    public const string achievement_i_heart_metal = "<ACHIEVEMENT_ID_I_HEART_METAL>";
    public const string achievement_small_fry = "<ACHIEVEMENT_ID_SMALL_FRY>";
    public const string achievement_consistent_tracer = "<ACHIEVEMENT_ID_CONSISTENT_TRACER>";
    public const string achievement_stay_healthy = "<ACHIEVEMENT_ID_STAY_HEALTHY>";
    public const string achievement_target_is_locked = "<ACHIEVEMENT_ID_TARGET_IS_LOCKED>";
    public const string achievement_four = "<ACHIEVEMENT_ID_FOUR>";
    public const string achievement_a_good_offence_is_the_best_defense = "<ACHIEVEMENT_ID_A_GOOD_OFFENCE_IS_THE_BEST_DEFENSE>";
    public const string achievement_double_kill = "<ACHIEVEMENT_ID_DOUBLE_KILL>";
    public const string achievement_extraordinary_research = "<ACHIEVEMENT_ID_EXTRAORDINARY_RESEARCH>";
    public const string achievement_twothirds_more_to_go = "<ACHIEVEMENT_ID_TWOTHIRDS_MORE_TO_GO>";
    public const string achievement_piece_of_moon_bread = "<ACHIEVEMENT_ID_PIECE_OF_MOON_BREAD>";
    public const string achievement_the_road_goes_ever_on = "<ACHIEVEMENT_ID_THE_ROAD_GOES_EVER_ON>";
    public const string achievement_five_for_fighting = "<ACHIEVEMENT_ID_FIVE_FOR_FIGHTING>";
    public const string achievement_sharing_is_caring = "<ACHIEVEMENT_ID_SHARING_IS_CARING>";
    public const string achievement_patience_is_virtue = "<ACHIEVEMENT_ID_PATIENCE_IS_VIRTUE>";
    public const string achievement_two_is_better_than_one = "<ACHIEVEMENT_ID_TWO_IS_BETTER_THAN_ONE>";
    public const string achievement_first_tap = "<ACHIEVEMENT_ID_FIRST_TAP>";
    public const string achievement_master_pettaker = "<ACHIEVEMENT_ID_MASTER_PETTAKER>";
    public const string achievement_so_so_aim_higher = "<ACHIEVEMENT_ID_SO_SO_AIM_HIGHER>";
    public const string achievement_overachiever = "<ACHIEVEMENT_ID_OVERACHIEVER>";
    public const string achievement_level_another_up = "<ACHIEVEMENT_ID_LEVEL_ANOTHER_UP>";
    public const string achievement_aim_chun_chun = "<ACHIEVEMENT_ID_AIM_CHUN_CHUN>";
    public const string achievement_amazingly_charged = "<ACHIEVEMENT_ID_AMAZINGLY_CHARGED>";
    public const string achievement_incredible_victory = "<ACHIEVEMENT_ID_INCREDIBLE_VICTORY>";
}
