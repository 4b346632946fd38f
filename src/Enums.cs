/*
 * Defines shared numeric constants and enumerations, gathered in one class with no instance state:
 * one compile-time constant, many mutable static int and float fields, and nested enum types. Half
 * of the enums (21 of 42) end with a count member whose value equals the number of members before
 * it, so that member can size an array or bound a loop over the enum. EonlineMessage is the only
 * enum whose numbering is derived from another member of the class: it starts one above
 * ID_USER_PACKET_ENUM. Nothing here runs logic beyond field initialisation.
 */
namespace Beat_Hazard_XNA
{
    /// <summary>
    /// Every member is const, static or a nested type, so callers refer to them as Enums.Name or
    /// Enums.EnumName.Member without creating an instance.
    /// </summary>
    public class Enums
    {
        /// <summary>
        /// This has to be const rather than static, because an enum member initializer needs a
        /// compile-time constant and EonlineMessage is built from this value. A static field could
        /// not seed that enum.
        /// </summary>
        public const int ID_USER_PACKET_ENUM = 133;

        /// <summary>
        /// The class has no instance fields, so an instance made with this constructor carries no
        /// state of its own.
        /// </summary>
        public Enums()
        {
        }

        /// <summary>
        /// Every field from here down is a public static non-readonly value, unlike
        /// ID_USER_PACKET_ENUM. Any assignment anywhere changes the value for every later reader.
        /// None of them can be used where C# needs a constant, such as switch case labels, enum
        /// initializers, attribute arguments or optional parameter defaults.
        /// </summary>
        public static int NumDemoTracks = 10;

        public static int MB_OK = 0;
        public static int MB_ICONERROR = 0;


        public static int FILE_ATTRIBUTE_NORMAL = 1;
        public static int FILE_ATTRIBUTE_DIRECTORY = 2;


        public static int BLEND_COLORMUL = 0;
        public static int BLEND_ALPHABLEND = 0;
        public static int BLEND_ALPHAADD = 1;
        public static int BLEND_NOZWRITE = 0;


        public static int HGE_FPS = 1;
        public static int HGEFPS_VSYNC = 1;
        public static int HGEFPS_UNLIMITED = 1;
        public static int HGE_WINDOWED = 1;


        public static int BLEND_DEFAULT = 1;

        /// <summary>
        /// These key and button fields are plain ints. Any comparison against one of them reads its
        /// value at that moment, so reassigning one changes every such comparison that follows.
        /// </summary>
        public static int HGEK_C = 9;
        public static int HGEK_D = 8;
        public static int HGEK_E = 7;
        public static int HGEK_F = 6;
        public static int HGEK_N = 1;
        public static int HGEK_S = 1;
        public static int HGEK_W = 1;
        public static int HGEK_Q = 1;
        public static int HGEK_V = 1;
        public static int HGEK_A = 1;
        public static int HGEK_X = 1;
        public static int HGEK_Y = 1;
        public static int HGEK_Z = 1;
        public static int HGEK_0 = 1;
        public static int HGEK_9 = 1;
        public static int HGEK_BACKSPACE = 1;
        public static int HGEK_PGUP = 1;
        public static int HGEK_PGDN = 2;
        public static int HGEK_HOME = 3;
        public static int HGEK_END = 4;
        public static int HGEK_LBUTTON = 1;

        public static int HGEK_SPACE = 1;
        public static int HGEK_UP = 1;
        public static int HGEK_DOWN = 1;
        public static int HGEK_LEFT = 1;
        public static int HGEK_RIGHT = 1;

        public static int HGEK_RBUTTON = 1;
        public static int HGEK_ENTER = 1;
        public static int HGEK_ESCAPE = 1;

        public static int HGEK_MBUTTON = 5;


        /// <summary>
        /// The three thresholds are in ascending order as written: 0.7f, then 0.75f, then 0.78f.
        /// The f suffix is required, because a bare 0.7 is a double and does not convert implicitly
        /// to float.
        /// </summary>
        public static float freqThreshold = 0.7f;
        public static float freqThresholdHigh = 0.75f;
        public static float freqThresholdHigh2 = 0.78f;

        /// <summary>
        /// An array created with one of these counts as its length keeps that length if the field
        /// is changed later. Changing a capacity after allocation only affects arrays created
        /// afterwards.
        /// </summary>
        public static int NumMissiles = 1000;
        public static int MaxShips = 300;
        public static int NumEffects = 800;
        public static int maxBg = 30;
        public static int maxStars = 70;
        public static int MaxElementsInst = 10;
        public static int numPatInst = 50;
        public static int numPickUps = 50;
        public static int MaxPowerups = 5;
        public static int MaxVolPickups = 5;
        public static int MaxPowPickups = 5;
        public static int MaxFilename = 255;
        public static int NumWaveTrack = 50;
        public static int MaxSpotEffects = 50;
        public static int MaxRank = 27;

        public static int MaxLeaderboardEntries = 200;
        public static int MaxFriends = 150;

        public static int MaxSnakeBosses = 10;
        public static int MaxSnakePositions = 500;
        public static int MaxSnakeSegments = 50;
        public static int MaxFlockBosses = 10;
        public static int MaxFlockArms = 10;
        public static int MaxFlockSegments = 20;

        /// <summary>
        /// The members are numbered implicitly from 0, so EAcType_perfectTrack is 0 and
        /// EAcType_Wave50BossRush is 41, which leaves EAcType_numTypes at 42. Inserting a member
        /// anywhere before the count shifts every later value up by one, and the count rises with
        /// it.
        /// </summary>
        public enum EAcType : int
        {
            EAcType_perfectTrack = 0,
            EAcType_dontFireForOneMin,
            EAcType_hundredMul,
            EAcType_killBosses,
            EAcType_fastBossKill,
            EAcType_killStreak,
            EAcType_dareDevil,
            EAcType_platinum,
            EAcType_firstTrackPassed,
            EAcType_25TracksCleared,
            EAcType_50TracksCleared,
            EAcType_100TracksCleared,
            EAcType_levelUp,
            EAcType_levelHalfWay,
            EAcType_levelElite,
            EAcType_oneHourOfPlay,
            EAcType_fiveHoursOfPlay,
            EAcType_tenHoursOfPlay,
            EAcType_scoreOneMillion,
            EAcType_scoreFiveMillion,
            EAcType_scoreTenMillion,
            EAcType_survival5Mins,
            EAcType_survival10Mins,
            EAcType_survival15Mins,
            EAcType_survival20Mins,
            EAcType_unlockAllPerks,
            EAcType_allUpgradesForAPerk,
            EAcType_maxOutAllPerks,
            EAcType_collect10000,
            EAcType_completeInsaneTrack,
            EAcType_completeSuicidalTrack,
            EAcType_1000KillsWithMissiles,
            EAcType_1000KillsWithUltraBeam,
            EAcType_1000Reflects,
            EAcType_Kill20WithUltraBeam,
            EAcType_Reflect30WithShield,
            EAcType_VisitMusiciansSite,
            EAcType_CompleteBuiltInTracks,
            EAcType_50Mines,
            EAcType_TugOfWar,
            EAcType_5BossesOnScreen,
            EAcType_Wave50BossRush,

            /// <summary>
            /// C# accepts the trailing comma after the last member, so a new member can be added
            /// just above this line without touching its neighbours.
            /// </summary>
            EAcType_numTypes,
        };

        /// <summary>
        /// The values are Kill 0, DisableWeapons 1, Bounce 2 and None 3. Because
        /// default(ECollisionEffect) is 0, an uninitialised field of this type reads as Kill, not
        /// None.
        /// </summary>
        public enum ECollisionEffect : int
        {
            ECollisionEffect_Kill = 0,
            ECollisionEffect_DisableWeapons,
            ECollisionEffect_Bounce,
            ECollisionEffect_None,
        };

        /// <summary>
        /// Left through Missiles take the values 0 through 8, which leaves EKBConfigStage_NumTypes
        /// at 9.
        /// </summary>
        public enum EKBConfigStage : int
        {
            EKBConfigStage_Left = 0,
            EKBConfigStage_Right,
            EKBConfigStage_Up,
            EKBConfigStage_Down,
            EKBConfigStage_Fire,
            EKBConfigStage_SuperBomb,
            EKBConfigStage_Shield,
            EKBConfigStage_UltraBeam,
            EKBConfigStage_Missiles,
            EKBConfigStage_NumTypes,
        };

        /// <summary>
        /// The explicit values 0, 1 and 2 match what implicit numbering would give. Writing them
        /// out pins them if the members are ever reordered.
        /// </summary>
        public enum ELeaderboardDataRequest : int
        {
            k_ELeaderboardDataRequestFriends = 0,
            k_ELeaderboardDataRequestGlobal = 1,
            k_ELeaderboardDataRequestGlobalAroundUser = 2,
        };

        /// <summary>
        /// Every value here is written out, including EMissleType_NumTypes = 8. Unlike the implicit
        /// counts elsewhere, this count does not move by itself when a member is added, and two
        /// members given the same number would silently share a value.
        /// </summary>
        public enum EMissleType : int
        {
            EMissleType_Laser = 0,
            EMissleType_Missile = 1,
            EMissleType_AIBlob = 2,
            EMissleType_Flare = 3,
            EMissleType_SuperBomb = 4,
            EMissleType_SuperBomb2 = 5,
            EMissleType_Beam = 6,
            EMissleType_LighteningTurretFire = 7,
            EMissleType_NumTypes = 8,
        };
        /// <summary>
        /// Wobble, In and Out are 0, 1 and 2, so EbgScaleType_NumTypes is 3.
        /// </summary>
        public enum EbgScaleType : int
        {
            EbgScaleType_Wobble = 0,
            EbgScaleType_In,
            EbgScaleType_Out,
            EbgScaleType_NumTypes,
        };

        /// <summary>
        /// There is no count member. The default value 0 is EbossMode_Entrance.
        /// </summary>
        public enum EbossMode : int
        {
            EbossMode_Entrance = 0,
            EbossMode_Waiting,
            EbossMode_Firing,
        };
        /// <summary>
        /// Values 0 through 10 use the same names and numbers as Ebuttons. For example, casting
        /// (int)Ebuttons.Ebuttons_X, which is 2, gives EbuttonSprite_X. Values 11 through 18 have
        /// no Ebuttons counterpart, and the count is 19.
        /// </summary>
        public enum EbuttonSprite : int
        {
            EbuttonSprite_A = 0,
            EbuttonSprite_B = 1,
            EbuttonSprite_X = 2,
            EbuttonSprite_Y = 3,
            EbuttonSprite_LStick = 4,
            EbuttonSprite_RStick = 5,
            EbuttonSprite_LTrigger = 6,
            EbuttonSprite_RTrigger = 7,
            EbuttonSprite_LBumper = 8,
            EbuttonSprite_RBumper = 9,
            EbuttonSprite_Dpad = 10,
            EbuttonSprite_Esc = 11,
            EbuttonSprite_Enter = 12,
            EbuttonSprite_V = 13,
            EbuttonSprite_N = 14,
            EbuttonSprite_H = 15,
            EbuttonSprite_BackSpace = 16,
            EbuttonSprite_LeftArrow = 17,
            EbuttonSprite_RightArrow = 18,
            EbuttonSprite_numButtons = 19,
        };

        /// <summary>
        /// Ebuttons_numButtons is 11, which equals the first 11 entries of EbuttonSprite. The
        /// values 11 through 18 of that enum lie past this count.
        /// </summary>
        public enum Ebuttons : int
        {
            Ebuttons_A = 0,
            Ebuttons_B = 1,
            Ebuttons_X = 2,
            Ebuttons_Y = 3,
            Ebuttons_LStick = 4,
            Ebuttons_RStick = 5,
            Ebuttons_LTrigger = 6,
            Ebuttons_RTrigger = 7,
            Ebuttons_LBumper = 8,
            Ebuttons_RBumper = 9,
            Ebuttons_Dpad = 10,
            Ebuttons_numButtons = 11,
        };
        /// <summary>
        /// The explicit values end at Rand2 = 6, so the implicitly numbered EcolourType_NumTypes
        /// becomes 7.
        /// </summary>
        public enum EcolourType : int
        {
            EcolourType_Tri = 0,
            EcolourType_CompSmall = 1,
            EcolourType_CompBig = 2,
            EcolourType_Arc = 3,
            EcolourType_Sat = 4,
            EcolourType_Rand1 = 5,
            EcolourType_Rand2 = 6,
            EcolourType_NumTypes,
        };

        /// <summary>
        /// The enum is backed by a byte, not an int. Easy through Suicidal are 0 through 4 and
        /// Edifficulty_NumTypes is 5, and each value occupies a single byte.
        /// </summary>
        public enum Edifficulty : byte
        {
            Edifficulty_Easy = 0,
            Edifficulty_Medium = 1,
            Edifficulty_Hard = 2,
            Edifficulty_Insane = 3,
            Edifficulty_Suicidal = 4,
            Edifficulty_NumTypes,
        };
        /// <summary>
        /// The count member is named Eeffect_NumTypes, without "Type". Its explicit 7 equals the
        /// seven members 0 through 6 above it.
        /// </summary>
        public enum EeffectType : int
        {
            EeffectType_ExploThrust = 0,
            EeffectType_DebrisThrust = 1,
            EeffectType_TurretPreFire = 2,
            EeffectType_Debris = 3,
            EeffectType_Flash = 4,
            EeffectType_Ring = 5,
            EeffectType_ReverseLine = 6,
            Eeffect_NumTypes = 7,
        };

        /// <summary>
        /// The 51 members are numbered 0 through 50, from EgameMode_PressStart = 0 to
        /// EgameMode_Diagnostic = 50. There is no count member, and an uninitialised value reads as
        /// PressStart.
        /// </summary>
        public enum EgameMode : int
        {
            EgameMode_PressStart = 0,
            EgameMode_PressStart2,
            EgameMode_TwoPlayerMenu,
            EgameMode_MainMenu,
            EgameMode_SelectMusic,
            EgameMode_SelectMusicPC,
            EgameMode_SelectMediaSource,
            EgameMode_Loading,
            EgameMode_Playing,
            EgameMode_GameOver,
            EgameMode_GameOverSurvival,
            EgameMode_GameOverBossRush,
            EgameMode_Paused,
            EgameMode_Intro,
            EgameMode_Tutorial,
            EgameMode_Stats,
            EgameMode_Achievements,
            EgameMode_Error,
            EgameMode_Credits,
            EgameMode_Confirm,
            EgameMode_Exit,
            EgameMode_MivaVex,
            EgameMode_Rank,
            EgameMode_OptionsMenu,
            EgameMode_Options,
            EgameMode_OptionsRez,
            EgameMode_Difficulty,
            EgameMode_Intensity,
            EgameMode_Leaderboard,
            EgameMode_Lang,
            EgameMode_ESRB,
            EgameMode_JoystickConfig,
            EgameMode_KBConfig,
            EgameMode_LobbyStart,
            EgameMode_LobbyList,
            EgameMode_LobbyRoom,
            EgameMode_PerkUnlock,
            EgameMode_PerkShop,
            EgameMode_GameSettings,
            EgameMode_GameType,
            EgameMode_RankAdjust,
            EgameMode_Indexing,
            EgameMode_PS3SignIn,
            EgameMode_EnterString,
            EgameMode_Twitter,
            EgameMode_LastFM,
            EgameMode_ControlTutorial,
            EgameMode_AppStore,
            EgameMode_XboxTest,
            EgameMode_UnlockGoldShip,
            EgameMode_Diagnostic,
        };

        /// <summary>
        /// Lost 0, Completed 1 and Perfect 2. The default value is Lost.
        /// </summary>
        public enum EgameOverState : int
        {
            EgameOverState_Lost = 0,
            EgameOverState_Completed,
            EgameOverState_Perfect,
        };
        /// <summary>
        /// The four invader shapes are 0 through 3, so EinvaderType_numTypes is 4.
        /// </summary>
        public enum EinvaderType : int
        {
            EinvaderType_Line = 0,
            EinvaderType_Circle,
            EinvaderType_Chevron,
            EinvaderType_Twister,
            EinvaderType_numTypes,
        };

        /// <summary>
        /// PressButton is 0 and Missiles is 13, which makes EjConfigStage_NumTypes 14.
        /// </summary>
        public enum EjConfigStage : int
        {
            EjConfigStage_PressButton = 0,
            EjConfigStage_UpLeft,
            EjConfigStage_RightLeft,
            EjConfigStage_UpRight,
            EjConfigStage_RightRight,
            EjConfigStage_A,
            EjConfigStage_B,
            EjConfigStage_X,
            EjConfigStage_Y,
            EjConfigStage_Pause,
            EjConfigStage_SuperBomb,
            EjConfigStage_Shield,
            EjConfigStage_UltraBeam,
            EjConfigStage_Missiles,
            EjConfigStage_NumTypes,
        };
        /// <summary>
        /// English is 0 and therefore the default, followed by German 1, French 2, Spanish 3 and
        /// Italian 4. There is no count member.
        /// </summary>
        public enum Elanguage : int
        {
            ElanguageEnglish = 0,
            ElanguageGerman,
            ElanguageFrench,
            ElanguageSpanish,
            ElanguageItalian,
        };

        /// <summary>
        /// Start is 0 and therefore the default. Waiting is last at 8.
        /// </summary>
        public enum ElastFMState : int
        {
            ElastFMState_Start = 0,
            ElastFMState_AuthApp,
            ElastFMState_AuthAppEnd,
            ElastFMState_GetSession,
            ElastFMState_FinishedSetup,
            ElastFMState_Error,
            ElastFMState_Active,
            ElastFMState_Deactive,
            ElastFMState_Waiting,
        };

        /// <summary>
        /// The 22 members run from 0 to 21, so Eleaderboard_Num is 22. The Ultra entries begin at
        /// Eleaderboard_UltraHighestTotalScore = 8, and Eleaderboard_OnlineNews is 21.
        /// </summary>
        public enum Eleaderboard : int
        {
            Eleaderboard_HighestTotalScore = 0,
            Eleaderboard_TracksUnder3,
            Eleaderboard_TracksUnder4,
            Eleaderboard_TracksUnder5,
            Eleaderboard_TracksOver5,
            Eleaderboard_SurvivalBestTime,
            Eleaderboard_SurvivalBestScore,
            Eleaderboard_News,
            Eleaderboard_UltraHighestTotalScore,
            Eleaderboard_UltraTracksUnder3,
            Eleaderboard_UltraTracksUnder4,
            Eleaderboard_UltraTracksUnder5,
            Eleaderboard_UltraTracksUnder6,
            Eleaderboard_UltraTracksUnder7,
            Eleaderboard_UltraTracksOver7,
            Eleaderboard_UltraSurvivalBestTime,
            Eleaderboard_UltraSurvivalBestScore,
            Eleaderboard_UltraBossRushScore,
            Eleaderboard_UltraRichList,
            Eleaderboard_UltraHead2HeadWins,
            Eleaderboard_UltraHighestCoopScore,
            Eleaderboard_OnlineNews,
            Eleaderboard_Num,
        };
        /// <summary>
        /// VeryLow through VeryHigh are 0 through 4, in ascending order, with no count member.
        /// </summary>
        public enum EmagnatudeType : int
        {
            EmagnatudeType_VeryLow = 0,
            EmagnatudeType_Low,
            EmagnatudeType_Medium,
            EmagnatudeType_High,
            EmagnatudeType_VeryHigh,
        };

        /// <summary>
        /// The enum is byte-backed and starts at ID_USER_PACKET_ENUM + 1 = 134. Its 51 members
        /// therefore run from ReadyForSync = 134 and ClientIsReadyForSync = 135 up to BossRushWave
        /// = 184. A byte holds at most 255, so only 71 more members fit before the compiler rejects
        /// the overflowing constant. Changing ID_USER_PACKET_ENUM shifts all 51 values at once.
        /// </summary>
        public enum EonlineMessage : byte
        {
            EonlineMessage_ReadyForSync = ID_USER_PACKET_ENUM + 1,
            EonlineMessage_ClientIsReadyForSync,
            EonlineMessage_StartGame,
            EonlineMessage_ICantPlayThisFile,
            EonlineMessage_ICanPlayThisFile,
            EonlineMessage_IntroSync,
            EonlineMessage_PlayerShipUpdate,
            EonlineMessage_CreateShip,
            EonlineMessage_SetShipVel,
            EonlineMessage_SetShipMag,
            EonlineMessage_SetShipAimPos,
            EonlineMessage_ShipDamage,
            EonlineMessage_ShipKill,
            EonlineMessage_ShipPosUpdate,
            EonlineMessage_ElementDamage,
            EonlineMessage_ElementDisconnect,
            EonlineMessage_AddPickup,
            EonlineMessage_GrabbedPickup,
            EonlineMessage_DoPowerup,
            EonlineMessage_NewScore,
            EonlineMessage_SuperBomb,
            EonlineMessage_DeathSuperBomb,
            EonlineMessage_CreateMissile,
            EonlineMessage_FireSnakeBoss,
            EonlineMessage_SnakeKillSegment,
            EonlineMessage_SnakeRot,
            EonlineMessage_SnakeAimAtPlayer,
            EonlineMessage_SnakeBossDead,
            EonlineMessage_FireFlockBoss,
            EonlineMessage_FlockBossDead,
            EonlineMessage_FirePulsars,
            EonlineMessage_RadioStation,
            EonlineMessage_RadioMatch,
            EonlineMessage_RoomSongInfo,
            EonlineMessage_RoomSongMatch,
            EonlineMessage_RoomStartGameWithThisSong,
            EonlineMessage_RoomMenuSelect,
            EonlineMessage_RoomPlayerDetails,
            EonlineMessage_GameOver,
            EonlineMessage_GameDetails,
            EonlineMessage_PerkDetails,
            EonlineMessage_MultiplierValue,
            EonlineMessage_DisabledWeapons,
            EonlineMessage_PlayerDeathTimer,
            EonlineMessage_BossWarning,
            EonlineMessage_Ping,
            EonlineMessage_BackInLobby,
            EonlineMessage_ChatMsg,
            EonlineMessage_Ping2,
            EonlineMessage_Ping3,
            EonlineMessage_BossRushWave,
        };

        /// <summary>
        /// None is 0, so it is the default; the other three modes follow as 1, 2 and 3.
        /// </summary>
        public enum EonlineMode : int
        {
            EonlineMode_None = 0,
            EonlineMode_ConnectedInRoom,
            EonlineMode_ReadyForSync,
            EonlineMode_PlayingGame,
        };

        /// <summary>
        /// The five patterns are 0 through 4, which makes EpatternType_numTypes 5.
        /// </summary>
        public enum EpatternType : int
        {
            EpatternType_sweepLeftToMiddile = 0,
            EpatternType_topDown,
            EpatternType_sideTopDown,
            EpatternType_crossOverBottomUp,
            EpatternType_bossPat,
            EpatternType_numTypes,
        };

        /// <summary>
        /// Blank lines do not affect numbering: PerkSlot is 0, ExtraLife 1, InsaneMode 21 and
        /// SuicidalMode 22, which leaves Eperk_NumTypes at 23. Inserting a perk in any group shifts
        /// every perk after it.
        /// </summary>
        public enum Eperk : int
        {
            Eperk_PerkSlot = 0,

            Eperk_ExtraLife,
            Eperk_ExtraSuperBomb,
            Eperk_ExtraMultiplier,
            Eperk_ExtraDareDevil,
            Eperk_ExtraSurvivor,
            Eperk_MultiplierRain,
            Eperk_MoreScore,
            Eperk_MoreMultipliers,
            Eperk_GoodieBag,

            Eperk_StartWithNumVol,
            Eperk_StartWithNumPow,

            Eperk_MicroMissiles_Enable,
            Eperk_ExtraMicroMissile,
            Eperk_IncreaseMicroMissilePower,

            Eperk_ReflectShield_Enable,
            Eperk_ExtraReflectShield,
            Eperk_IncreaseReflectShieldPower,

            Eperk_UltraBeam_Enable,
            Eperk_ExtraUltraBeam,
            Eperk_IncreaseUltraBeamPower,

            Eperk_InsaneMode,
            Eperk_SuicidalMode,

            Eperk_NumTypes,
        };
        /// <summary>
        /// The enum is byte-backed, with Off = 0 as the default, then On 1 and Preset 2.
        /// </summary>
        public enum EperkMode : byte
        {
            EperkMode_Off = 0,
            EperkMode_On,
            EperkMode_Preset,
        };
        /// <summary>
        /// reflectFire is 0 and timePickup is 13, so EpickupType_numTypes is 14.
        /// </summary>
        public enum EpickupType : int
        {
            EpickupType_reflectFire = 0,
            EpickupType_missileWingman,
            EpickupType_ultraBeam,
            EpickupType_multiplier,
            EpickupType_multiplier5,
            EpickupType_multiplier10,
            EpickupType_score10k,
            EpickupType_score50k,
            EpickupType_score100k,
            EpickupType_superBomb,
            EpickupType_powPickup,
            EpickupType_volPickup,
            EpickupType_cashPickup,
            EpickupType_timePickup,
            EpickupType_numTypes,
        };

        /// <summary>
        /// The four play types are 0 through 3, so EplayType_NumTypes is 4.
        /// </summary>
        public enum EplayType : int
        {
            EplayType_ChooseTrack = 0,
            EplayType_RandomTrack,
            EplayType_NowPlayingTrack,
            EplayType_NotPlayedYet,
            EplayType_NumTypes,
        };
        /// <summary>
        /// The 51 elements run from Body = 0 to GoldBody = 50, so EshipElement_NumTypes is 51.
        /// </summary>
        public enum EshipElement : int
        {
            EshipElement_Body = 0,
            EshipElement_RightWing,
            EshipElement_LeftWing,
            EshipElement_BossBody,
            EshipElement_BossWingRight,
            EshipElement_BossWingLeft,
            EshipElement_FighterBody,
            EshipElement_FighterWingRight,
            EshipElement_FighterWingLeft,
            EshipElement_BomberWingRight,
            EshipElement_BomberWingLeft,
            EshipElement_ScoutWingRight,
            EshipElement_ScoutWingLeft,
            EshipElement_LaserTurret,
            EshipElement_MissileTurret,
            EshipElement_LighteningTurret,
            EshipElement_RadialMissleTurret,
            EshipElement_LaunchTurret,
            EshipElement_Rock1,
            EshipElement_Rock1b,
            EshipElement_Rock2,
            EshipElement_Rock3,
            EshipElement_Missile,
            EshipElement_WingmanMissile,
            EshipElement_Disc,
            EshipElement_SuperBossBody,
            EshipElement_SuperBossWingRight,
            EshipElement_SuperBossWingLeft,
            EshipElement_BullDogBody,
            EshipElement_Mine,
            EshipElement_MineShip,
            EshipElement_Reaper,
            EshipElement_Pulsar,
            EshipElement_Stalker,
            EshipElement_Repulser,
            EshipElement_SnakeHead,
            EshipElement_SnakeBody,
            EshipElement_SnakeBodyDead,
            EshipElement_SnakeTail,
            EshipElement_FlockBossMiddle,
            EshipElement_FlockBossArmSegment,
            EshipElement_FlockBlob,
            EshipElement_MagAsteroidB,
            EshipElement_MagAsteroidM,
            EshipElement_MagAsteroidS,
            EshipElement_InvaderLine,
            EshipElement_InvaderCircle,
            EshipElement_InvaderChevron,
            EshipElement_InvaderTwister,
            EshipElement_InvaderDead,
            EshipElement_GoldBody,
            EshipElement_NumTypes,
        };

        /// <summary>
        /// The 34 ship types run from 0 to 33, so EshipType_NumTypes is 34. The order differs from
        /// EshipElement, so the two enums are not interchangeable by number: EshipType_MagAsteroidB
        /// is 3, while EshipElement_MagAsteroidB is 42.
        /// </summary>
        public enum EshipType : int
        {
            EshipType_AsteroidB = 0,
            EshipType_AsteroidM,
            EshipType_AsteroidS,
            EshipType_MagAsteroidB,
            EshipType_MagAsteroidM,
            EshipType_MagAsteroidS,
            EshipType_FlockBlob,
            EshipType_Scout,
            EshipType_ArmedScout,
            EshipType_Fighter,
            EshipType_BullDog,
            EshipType_MineShip,
            EshipType_Reaper,
            EshipType_Pulsar,
            EshipType_Stalker,
            EshipType_Repulser,
            EshipType_MiniSnake,
            EshipType_MiniBoss,
            EshipType_SuperBoss,
            EshipType_SnakeHead,
            EshipType_FlockBossMiddle,
            EshipType_InvaderLine,
            EshipType_InvaderCircle,
            EshipType_InvaderChevron,
            EshipType_InvaderTwister,
            EshipType_InvaderDead,
            EshipType_SnakeBody,
            EshipType_SnakeBodyDead,
            EshipType_SnakeTail,
            EshipType_FlockBossArmSegment,
            EshipType_Mine,
            EshipType_Missile,
            EshipType_Disc,
            EshipType_WingmanMissile,
            EshipType_NumTypes,
        };
        /// <summary>
        /// Song is 0 and the default, and Radio is last at 10. There is no count member.
        /// </summary>
        public enum EsongType : int
        {
            EsongType_Song = 0,
            EsongType_HTTP,
            EsongType_Folder,
            EsongType_Drive,
            EsongType_ShowFolders,
            EsongType_HideFolders,
            EsongType_MyComputer,
            EsongType_MyMusic,
            EsongType_BeatHazardAlbum,
            EsongType_Up,
            EsongType_Radio,
        };

        /// <summary>
        /// The six sort keys are 0 through 5, so EsortType_NumTypes is 6.
        /// </summary>
        public enum EsortType : int
        {
            EsortType_Title = 0,
            EsortType_Album,
            EsortType_Artist,
            EsortType_Score,
            EsortType_Complete,
            EsortType_BHAlbum,
            EsortType_NumTypes,
        };
        /// <summary>
        /// stampIn is 0 and the default, and news is 5. There is no count member.
        /// </summary>
        public enum EspotEffect : int
        {
            EspotEffect_stampIn = 0,
            EspotEffect_stampOut,
            EspotEffect_achievement,
            EspotEffect_error,
            EspotEffect_tip,
            EspotEffect_news,
        };
        
        /// <summary>
        /// The 76 sprites run from flare = 0 to GoldBody = 75, so Esprite_NumTypes is 76. The order
        /// differs from both EshipElement and EshipType, so a value of one cannot be cast to
        /// another by number.
        /// </summary>
        public enum Esprite : int
        {
            Esprite_flare = 0,
            Esprite_glow,
            Esprite_preFire,
            Esprite_beam,
            Esprite_photon2,
            Esprite_photon3,
            Esprite_whitePixel,
            Esprite_whitePixelFull,
            Esprite_ElementBody,
            Esprite_ElementLaserTurret,
            Esprite_ElementMissileTurret,
            Esprite_ElementLighteningTurret,
            Esprite_ElementRadialTurret,
            Esprite_ElementLaunchTurret,
            Esprite_ElementWing,
            Esprite_ElementWingLeft,
            Esprite_BossBody,
            Esprite_BossWingRight,
            Esprite_BossWingLeft,
            Esprite_FighterBody,
            Esprite_FighterWingRight,
            Esprite_FighterWingLeft,
            Esprite_BomberWingRight,
            Esprite_BomberWingLeft,
            Esprite_ScoutWingRight,
            Esprite_ScoutWingLeft,
            Esprite_Rock1,
            Esprite_Rock1b,
            Esprite_Rock2,
            Esprite_Rock3,
            Esprite_Missile,
            Esprite_Disc,
            Esprite_WingmanMissile,
            Esprite_Debris,
            Esprite_Debris1,
            Esprite_Debris2,
            Esprite_Debris3,
            Esprite_Debris4,
            Esprite_Debris5,
            Esprite_Debris6,
            Esprite_Debris7,
            Esprite_Line,
            Esprite_Multiplier,
            Esprite_Multiplier5,
            Esprite_Multiplier10,
            Esprite_BombPickup,
            Esprite_PowPickup,
            Esprite_VolPickup,
            Esprite_CashPickup,
            Esprite_PowerupReflectFire,
            Esprite_PowerupReflectFireBW,
            Esprite_PowerupMissileWingman,
            Esprite_PowerupMissileWingmanBW,
            Esprite_PowerupUltraBeam,
            Esprite_PowerupUltraBeamBW,
            Esprite_LogoSmall,
            Esprite_ring,
            Esprite_Sight,
            Esprite_SuperBossBody,
            Esprite_SuperBossWingRight,
            Esprite_SuperBossWingLeft,
            Esprite_BullDogShip,
            Esprite_Mine,
            Esprite_MineShip,
            Esprite_Reaper,
            Esprite_Pulsar,
            Esprite_Stalker,
            Esprite_Repulser,
            Esprite_SnakeHead,
            Esprite_SnakeBody,
            Esprite_SnakeBodyDead,
            Esprite_SnakeTail,
            Esprite_FlockBossMiddle,
            Esprite_FlockBossArmSegment,
            Esprite_FlockBlob,
            Esprite_GoldBody,
            Esprite_NumTypes,

        };

        /// <summary>
        /// The five buttons are 0 through 4, so EtapButton_NumButtons is 5.
        /// </summary>
        public enum EtapButton : int
        {
            EtapButton_WingmanMissile = 0,
            EtapButton_UltraBeam,
            EtapButton_SuperBomb,
            EtapButton_Shield,
            EtapButton_Pause,
            EtapButton_NumButtons,
        };
        
        /// <summary>
        /// Fixed is 0 and the default, followed by TrackPlayer 1, Spin 2 and Occilate 3.
        /// </summary>
        public enum EturretAimType : int
        {
            EturretAimType_Fixed = 0,
            EturretAimType_TrackPlayer,
            EturretAimType_Spin,
            EturretAimType_Occilate,
        };

        /// <summary>
        /// AiBlob is 0 and the default, and Ship is 7. There is no count member.
        /// </summary>
        public enum EturretProjectileType : int
        {
            EturretProjectileType_AiBlob = 0,
            EturretProjectileType_Missile,
            EturretProjectileType_Disc,
            EturretProjectileType_Beam,
            EturretProjectileType_LighteningPush,
            EturretProjectileType_LighteningPull,
            EturretProjectileType_BeamSplit,
            EturretProjectileType_Ship,
        };

        /// <summary>
        /// 1Shot is 0 and the default, and Constant is 5.
        /// </summary>
        public enum EturretSalvoType : int
        {
            EturretSalvoType_1Shot = 0,
            EturretSalvoType_Sweep,
            EturretSalvoType_Radial,
            EturretSalvoType_Beam,
            EturretSalvoType_Salvo,
            EturretSalvoType_Constant,
        };

        /// <summary>
        /// Start is 0 and the default, and Deactive is 7.
        /// </summary>
        public enum EtwitterState : int
        {
            EtwitterState_Start = 0,
            EtwitterState_Username,
            EtwitterState_Password,
            EtwitterState_AuthCode,
            EtwitterState_Error,
            EtwitterState_Active,
            EtwitterState_ActiveLastTweet,
            EtwitterState_Deactive,
        };
        /// <summary>
        /// Asteroid 0, Basic 1, Attack 2 and Boss 3, in ascending order.
        /// </summary>
        public enum EwaveRank : int
        {
            EwaveRank_Asteroid = 0,
            EwaveRank_Basic,
            EwaveRank_Attack,
            EwaveRank_Boss,
        };
        /// <summary>
        /// This is the only enum whose members carry no E-style prefix. BuiltIn is 0 and the
        /// default, Xbox is 1 and PC is 2.
        /// </summary>
        public enum SongSource: int
        {
            BuiltIn = 0,
            Xbox,
            PC
        };
        /// <summary>
        /// Indexes 0..2 of Game1.usedPowerUp; the save format depends on these values.
        /// </summary>
        public enum ESlowMo : int
        {
            ESlowMo_SlowMo = 0,
            ESlowMo_Shield = 1,
            ESlowMo_Squat = 2,
        };
        /// <summary>
        /// Index 0 of Game1.goldShip and shipDrift, the only game type the save stores.
        /// </summary>
        public enum EgameType : int
        {
            /// <summary>
            /// With a single member, any nonzero int still casts to EgameType without error but
            /// matches no named member, so Enum.IsDefined returns false for it.
            /// </summary>
            EgameType_Classic = 0,
        };
    }
}
