/*
 * Declares the game's shared enums for battle, quests, items, tutorials, UI windows, story
 * checkpoints and event states. Many set explicit values, including gaps, -1 sentinels and powers
 * of two. Those values are what each enum converts to and from as an integer, so renumbering a
 * member changes which name an existing integer maps to.
 */
using System;

public enum AchievementMissionType {
    Leveling = 0,
}

/// <summary>
/// None is -1, so default(AreaType), which is 0, is Campungku, not None.
/// </summary>
public enum AreaType {
    None = -1,
    Campungku = 0,
    Reacta = 1,
    Subrosa = 2,
    Nefera = 3,
}

public enum AttributeType {
    Level = 0,
    MaxHp = 1,
    Hp = 2,
    Attack = 3,
    CritAttack = 4,
    Defense = 5,
    DamageRecived = 6,
    Accuracy = 7,
    Speed = 8,
    CritChances = 9,
    DodgeChances = 10,
    StatusFreeze = 11,
    StatusConfuse = 12,
    StatusBlind = 13,
    Experince = 14,
    GoldIncrease = 15,
    BondChance = 16,
    AllCure = 17,
    /// <summary>
    /// kLENGTH equals the number of members before it, 0 through 17. It stays correct only while it
    /// remains last and is renumbered whenever attributes are added.
    /// </summary>
    kLENGTH = 18,
}

public enum AttributeValueType {
    AmountValue = 0,
    PercentageValue = 1,
}

public enum BattleAction {
    BattleAction_Attack = 0,
    BattleAction_ComboAttack = 1,
    BattleAction_FakeAttack = 2,
    BattleAction_Guard = 3,
    BattleAction_Item = 4,
    BattleAction_Run = 5,
}

/// <summary>
/// These are bit flags that start at 2, and no member has 0 or 1, so an empty combination prints as
/// 0. PickQuest, DeliverQuest and TriggerEventState share names with DialogActionType but use
/// different bits: 32, 64 and 128 here versus 64, 128 and 256 there. Map between the two by name,
/// not by casting.
/// </summary>
[Flags]
public enum BattleActionType {
    TutorialImage = 2,
    Dialog = 4,
    BattleEnd_PlayerRun = 8,
    BattleEnd_EnemyRun = 16,
    PickQuest = 32,
    DeliverQuest = 64,
    TriggerEventState = 128,
}

public enum BattleEmotionType {
    None = 0,
    Scared = 1,
    Calm = 2,
    Agitated = 3,
    Aggresive = 4,
}

/// <summary>
/// Internal, so it can only be used within this assembly, unlike the public enums around it.
/// </summary>
internal enum BattlePhaseType {
    Phase_Wait = 0,
    Phase_Menu = 1,
    Phase_Select_Petticle = 2,
    Phase_Select_Enemy = 3,
}

public enum BattlePointerStatus {
    BattlePointerStatus_PetticleIsSelected = 0,
    BattlePointerStatus_PetticleActice = 1,
    BattlePointerStatus_PetticleDoAttack = 2,
    BattlePointerStatus_Enemy = 3,
    BattlePointerStatus_Empty = 4,
}

public enum BattleSkillLogType {
    BattleSkillLogType_LEFT = 0,
    BattleSkillLogType_RIGHT = 1,
}

public enum BattleTargetType {
    Self = 0,
    OneEnemy = 1,
    AllEnemy = 2,
}

/// <summary>
/// The four ups occupy 0 to 3 and the four downs 4 to 7 in the same stat order, so each down equals
/// its up plus 4. For example, ACC_UP is 0 and ACC_DOWN is 4.
/// </summary>
public enum CharacterStatus {
    CharacterStatus_ACC_UP = 0,
    CharacterStatus_DEF_UP = 1,
    CharacterStatus_DMG_UP = 2,
    CharacterStatus_SPD_UP = 3,
    CharacterStatus_ACC_DOWN = 4,
    CharacterStatus_DEF_DOWN = 5,
    CharacterStatus_DMG_DOWN = 6,
    CharacterStatus_SPD_DOWN = 7,
}

/// <summary>
/// Values group by prefix: CU_ entries sit in the 1000s, RA_ in the 2000s and SR_ in the 3000s.
/// Within RA_ and SR_, the hundreds digit follows the second name segment; for example, RA_Citadel_
/// entries run 2601 to 2605 and SR_District_ entries 3101 to 3102. The values are sparse, so walk
/// them with Enum.GetValues rather than by incrementing. none is 0, the default.
/// </summary>
public enum CheckPointListType {
    none = 0,
    CU_Forest_Opening = 1000,
    CU_Village_Tutorial = 1051,
    CU_Beach_ToReacta = 1100,
    CU_Beach_FromReacta = 1101,
    RA_Entrance_Arrived = 2000,
    RA_Entrance_ToNorthOrb = 2001,
    RA_Entrance_ToCitadel = 2002,
    RA_Entrance_ToGroundLevel = 2003,
    RA_NorthOrb_ToUniversity = 2101,
    RA_NorthOrb_ToEntrance = 2102,
    RA_NorthOrb_ToCitadel = 2103,
    RA_University_ToNorthOrb = 2201,
    RA_University_ToWestGlow = 2202,
    RA_WestGlow_ToUniversity = 2301,
    RA_WestGlow_ToCitadel = 2302,
    RA_WestGlow_ToOldMoon = 2303,
    RA_OldMoon_ToWestGlow = 2401,
    RA_OldMoon_ToSouthShine = 2402,
    RA_SouthShine_ToOldMoon = 2501,
    RA_SouthShine_ToCitadel = 2502,
    RA_Citadel_ToSouthShine = 2601,
    RA_Citadel_ToEntrance = 2602,
    RA_Citadel_ToWestGlow = 2603,
    RA_Citadel_ToNorthOrb = 2604,
    RA_Citadel_RoubWakesUp = 2605,
    RA_GroundLevel_ToEntrance = 2701,
    RA_GroundLevel_ToSLR = 2702,
    RA_GroundLevel_ToTunnel = 2703,
    RA_SLR_ToGroundLevel = 2801,
    RA_SLR_ToPettuaryTop = 2802,
    RA_SLR_ToWestGlow_OB = 2803,
    RA_PettuaryTop_ToSLR = 2901,
    SR_Tunnel_ToGroundLevel = 3001,
    SR_Tunnel_ToDistrict = 3002,
    SR_District_ToTunnel = 3101,
    SR_District_ToChambers = 3102,
    SR_Chambers_ToDistrict = 3201,
}

/// <summary>
/// Lists Accuracy, Defense, Damage and Speed at 0 to 3, the same order as the stats in
/// CharacterStatus.
/// </summary>
public enum CreatureAttributeType {
    Accuracy = 0,
    Defense = 1,
    Damage = 2,
    Speed = 3,
}

public enum DamageEffectivity {
    Normal = 0,
    VeryEffective = 1,
    NotEfffective = 2,
}

/// <summary>
/// Default is 0, the empty set, and every other member is a single bit from 2 upward. So Buy | Sell
/// is 6, and HasFlag(Buy) tests the 2 bit.
/// </summary>
[Flags]
public enum DialogActionType {
    Default = 0,
    Buy = 2,
    Sell = 4,
    MakePotion = 8,
    MakeApparatus = 16,
    BondPetticle = 32,
    PickQuest = 64,
    DeliverQuest = 128,
    TriggerEventState = 256,
    Portal = 512,
    TriggerStory = 1024,
    PickItem = 2048,
    PayMoney = 4096,
    FadeAndTriggerObjectEvent = 8192,
    TriggerObjectEvent = 16384,
}

public enum EmotionType {
    Normal = 0,
    Happy = 1,
    Shocked = 2,
    Sad = 3,
    Angry = 4,
    Flirty = 5,
    Worry = 6,
    Curious = 7,
    Resting = 8,
    Yawning = 9,
    Afraid = 10,
    Arrogant = 11,
    Mimicking = 12,
    Relief = 13,
    Pain = 14,
    Serious = 15,
    Sneaky = 16,
    Laugh = 17,
}

/// <summary>
/// No member is 0, so default(EventStateType) has no name. The three Cinematic states sit at 1 to
/// 3, other CU_ states at 100 to 156 with a gap after 119, RA_ at 200 to 250, and SR_ at 600 to 608
/// and 801 to 808. Because of the gaps, iterate with Enum.GetValues rather than a counting loop.
/// </summary>
public enum EventStateType {
    CU_Cinematic1 = 1,
    RA_ET_Cinematic2 = 2,
    RA_CS_Cinematic3 = 3,
    CU_Wake_Up = 100,
    CU_Spot_Engine_01 = 101,
    CU_HOstile_Save_Roub = 102,
    CU_Talk_With_HOstile_Outside_Hut = 103,
    CU_Done_Bonding_Tutorial = 104,
    CU_Unlock_2_Slots = 105,
    CU_Got_Hizo_Ingredients = 106,
    CU_Roub_Pay_HOstile_01 = 107,
    CU_Done_Battle_Tutorial = 108,
    CU_Roub_Pay_HOstile_02 = 109,
    CU_Found_Note = 110,
    CU_Got_3_Engine = 111,
    CU_Got_1_Engine = 112,
    CU_Allow_Go_To_Forest = 113,
    CU_Kill_Sea_Beast_Bob = 114,
    CU_Done_HostileBattleTutorial = 115,
    CU_Got_Oxyto_Ingredients = 116,
    CU_Got_Ptassyum_Ingredients = 117,
    CU_Talk_To_HAndle = 118,
    CU_Done_Arena = 119,
    CU_HAt_Give_Planks = 150,
    CU_HAlt_Hide_01 = 151,
    CU_HAlt_Hide_02 = 152,
    CU_HAlt_Hide_03 = 153,
    CU_HAlt_Give_Diamond = 154,
    CU_HEmlock_Fades = 155,
    CU_Got_Hat = 156,
    RA_ET_Arrived = 200,
    RA_ET_MetStroba = 201,
    RA_NO_SavePetticle_1 = 202,
    RA_NO_SavePetticle_2 = 203,
    RA_NO_SavePetticle_3 = 204,
    RA_NO_GotPapaSpeller = 205,
    RA_WG_GotPapaCloak = 206,
    RA_XHOT_GotMamaNecklace = 207,
    RA_WG_GotHalfTornNote = 208,
    RA_NO_GotTepoMecha_1 = 209,
    RA_NO_GotTepoMecha_2 = 210,
    RA_NO_GotTepoMecha_3 = 211,
    RA_NO_GotTepoMecha_4 = 212,
    RA_XHOT_MechaFixed = 213,
    RA_XHOT_TeboTepoGoAway = 214,
    RA_CS_RoubWakesUp = 215,
    RA_CS_TalkedToMoonGuard = 216,
    RA_CS_TalkedToLithAfterQ11 = 217,
    RA_CS_TalkedToBeryBeforeQ11 = 218,
    RA_CS_TalkedToCastrBeforeQ11 = 219,
    RA_CS_TalkedToBafrBeforeQ11 = 220,
    RA_WG_SaveSurvivor1 = 221,
    RA_WG_SaveSurvivor2 = 222,
    RA_WG_SaveSurvivor3 = 223,
    RA_WG_SaveSurvivor4 = 224,
    RA_CS_RoubMonologue = 225,
    RA_ET_MetStroba2 = 226,
    RA_GL_RoubMonologue = 227,
    RA_OMY_WinEvilMetha = 228,
    RA_OMY_ClosePortal = 229,
    RA_OMY_FollowCabe = 230,
    RA_OMY_ReachWaterworks = 231,
    RA_OMY_CabeDisappears = 232,
    RA_SLR_RoubMonologue = 233,
    RA_SLR_RoubMonologue2 = 234,
    RA_SLR_EvilEthaAttacks = 235,
    RA_SLR_EvilEthaAttacksAftermath = 236,
    RA_PET_RoubTalkWithFMCalba = 237,
    RA_PET_GlintBorn = 238,
    RA_SLR_GotAmulet = 239,
    RA_SLR_GotAmuletAfterSecondBattle = 240,
    RA_SLR_TalkedToOldBeingWinAfterMath = 241,
    RA_SLR_GotoWGToBuildShrine = 242,
    RA_WG_ShrineBuilt = 243,
    RA_WG_TomeStolen = 244,
    RA_WG_GlintMissing = 245,
    RA_PET_GlintBorn_WalkOut = 246,
    RA_GL_RoubMonologueToPettuary1 = 247,
    RA_GL_RoubMonologueToPettuary2 = 248,
    RA_SLR_RoubMonologueToPettuary1 = 249,
    RA_SLR_RoubMonologueToPettuary2 = 250,
    SR_Arrived = 600,
    SR_TalkedToFio_Cordial = 601,
    SR_TalkedToFio_RosaCream = 602,
    SR_TalkedToBo_RosaSlime = 603,
    SR_GotDrogenLoot = 604,
    SR_FoundStatue = 605,
    SR_FindTheArtefact = 606,
    SR_TalkedToThium = 607,
    SR_GlintGrowled_Q4_1Complete = 608,
    SR_Kill_Copasul_ArgaboKilled = 801,
    SR_Kill_Zinnit_HyzulKilled = 802,
    SR_Kill_EvilEthaKilled = 803,
    SR_ThiumAfterCopasulKilled = 804,
    SR_ThiumAtWallPaint = 805,
    SR_TimoStrike = 806,
    SR_TimoStrikeAfterMath = 807,
    SR_CinematicEnd = 808,
}

public enum GameStateTriggerType {
    EventState = 0,
    QuestState = 1,
}

public enum HUDType {
    HUD_Quest = 0,
    HUD_Profile = 1,
    HUD_Minimap = 2,
    HUD_Inventory = 3,
    HUD_Petticle = 4,
}

public enum InventoryItemType {
    Book = 0,
    Item = 1,
    KeyItem = 2,
    Apparatus = 3,
    Ingredient = 4,
}

public enum ItemButtonType {
    None = 0,
    Use = 1,
    Equip = 2,
    Unequip = 3,
    Confirm = 4,
    Get = 5,
    Buy = 6,
    Sell = 7,
    Upgrade = 8,
}

public enum ItemStatusType {
    None = 0,
    Equipped_Weapon = 1,
    Equipped_Active1 = 2,
    Equipped_Active2 = 3,
    Equipped_Active3 = 4,
    Equipped_Passive1 = 5,
    Equipped_Passive2 = 6,
}

/// <summary>
/// None is -1, so the default 0 is HPPotion.
/// </summary>
public enum MiniGameType {
    None = -1,
    HPPotion = 0,
    DamagePotion = 1,
    SpeedPotion = 2,
    DefensePotion = 3,
    AccuracyPotion = 4,
}

/// <summary>
/// Values step by tens per group: 0 and 1, 10 and 11, 20 and 21, 30 and 31, then 40 and 50. None is
/// -1, so an unset field reads as Obtain.
/// </summary>
public enum MissionType {
    None = -1,
    Obtain = 0,
    Deliver = 1,
    Buy = 10,
    Sell = 11,
    Kill = 20,
    Win = 21,
    Talk = 30,
    Save = 31,
    Bonding = 40,
    CreatePotion = 50,
}

public enum MonsterType {
    RegularMonster = 0,
    MiniBoss = 1,
    Boss = 2,
    FinalBoss = 3,
}

public enum MouseStateType {
    Mouse_Point = 0,
    Mouse_Free = 1,
    Mouse_Grab = 2,
}

public enum OrbShape {
    Closed = 0,
    Triangle = 1,
    Oval = 2,
}

public enum PaymentCurrencyType {
    Buckyball = 0,
    Graphite = 1,
    Diamond = 2,
    PetticlePoint = 3,
    XPPoint = 4,
}

/// <summary>
/// InitPhase is -1, so the default 0 is CardPhase.
/// </summary>
public enum PetcubatorPhaseType {
    InitPhase = -1,
    CardPhase = 0,
    OrbPhase = 1,
}

public enum PetticleBondingType {
    Iobon = 0,
    Covabon = 1,
    Metabon = 2,
}

public enum PetticleSelectPhase {
    None = 0,
    Slot = 1,
    Petticle = 2,
}

public enum PetticleSkillType {
    Active = 0,
    Passive = 1,
}

/// <summary>
/// Numbering starts at 1, so 0, the default, has no name.
/// </summary>
public enum PlatformType {
    Android = 1,
    iOS = 2,
    PC = 3,
    Steam = 4,
    TeacherGaming = 5,
    FilamentGames = 6,
    Trial = 7,
    School = 8,
}

public enum PopUpType {
    Buy = 0,
    Sell = 1,
    Upgrade = 2,
}

public enum QuestCategoryType {
    MainQuest = 0,
    SideQuest = 1,
}

/// <summary>
/// The default 0 is Taken, while NotTaken is 1.
/// </summary>
public enum QuestStateType {
    Taken = 0,
    NotTaken = 1,
    InProgress = 2,
    Completed = 3,
    Finished = 4,
    NotFinished = 5,
}

public enum ShopType {
    Buy = 0,
    Sell = 1,
}

public enum SkillTargetType {
    One = 0,
    All = 1,
    Self = 2,
    Allies = 3,
    PetticlesOne = 4,
    PetticlesAll = 5,
}

public enum SkillTriggerType {
    Percentage = 0,
    Occurences = 1,
}

public enum SkillType {
    Instant = 0,
    Overtime = 1,
    Blessing = 2,
    Curse = 3,
    StatusChange = 4,
    TimeBomb = 5,
    DoubleEgde = 6,
    LifeDrain = 7,
    SelfDestruct = 8,
    UnSummon = 9,
    Stun = 10,
    CriticalAttack = 11,
}

/// <summary>
/// Each _N equals 2 to the power N; for example, _3 is 8, and bit 1 is unused. _1 | _2 is 6, and
/// _15 at 32768 is the highest.
/// </summary>
[Flags]
public enum TabGrouping {
    _1 = 2,
    _2 = 4,
    _3 = 8,
    _4 = 16,
    _5 = 32,
    _6 = 64,
    _7 = 128,
    _8 = 256,
    _9 = 512,
    _10 = 1024,
    _11 = 2048,
    _12 = 4096,
    _13 = 8192,
    _14 = 16384,
    _15 = 32768,
}

/// <summary>
/// Tutorial_None is -1, so the default 0 is Tutorial_Move. Values don't follow declaration order:
/// Tutorial_ApparatusTracing3 is 33 while Tutorial_PotionCrafting after it is 32, so sorting by
/// value puts PotionCrafting between Tracing2 and Tracing3.
/// </summary>
public enum TutorialType {
    Tutorial_None = -1,
    Tutorial_Move = 0,
    Tutorial_Quest_Button = 1,
    Tutorial_Petcubator_1 = 10,
    Tutorial_Petcubator_2 = 11,
    Tutorial_Petcubator_3 = 12,
    Tutorial_PetticleFormation = 21,
    Tutorial_ApparatusTracing1 = 30,
    Tutorial_ApparatusTracing2 = 31,
    Tutorial_ApparatusTracing3 = 33,
    Tutorial_PotionCrafting = 32,
    Tutorial_Inventory_Button = 40,
    Tutorial_PotionEquipping = 41,
    Tutorial_Profile_Button = 50,
    Tutorial_Minimap_Button = 51,
    Tutorial_Battle_PartI = 100,
    Tutorial_Battle_PartII = 101,
    Tutorial_Battle_PartIII = 102,
    Tutorial_ToolTip_Inventory = 200,
    Tutorial_ToolTip_Quest = 201,
    Tutorial_ToolTip_Profile = 202,
}

/// <summary>
/// None is 0, so an unset field means no window.
/// </summary>
public enum UIMenuWindowType {
    None = 0,
    PetticleSelection = 1,
    Petcubator = 2,
    Inventory = 3,
    Shop = 4,
    ApparatusTracing = 5,
    PotionMaking = 6,
    Quest = 7,
    AchievementProfile = 8,
    Chempendium = 9,
    Minimap = 10,
    MinigameResult = 11,
}

public enum cheatListType {
    area = 0,
    item = 1,
    quest = 2,
    gamestate = 3,
    achievement = 4,
    analytics = 5,
    warp = 6,
}

public enum showInfoType {
    party = 0,
    inventory = 1,
    petticle = 2,
    state = 3,
    currency = 4,
    quest = 5,
    achievement = 6,
    location = 7,
}
