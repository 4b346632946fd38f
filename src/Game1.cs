/*
 * Central game object. It owns every manager and screen object, sets them up, and runs the
 * per-frame update and draw loop, all driven by one game-mode value. The constructor builds all
 * objects and sets default flags. Initialize creates the sprite batch and calls init, which hands
 * this instance to each object's init and starts a transition to the MivaVex screen. Update and
 * Draw each switch on gameMode to process or draw the active screen; setGameMode sends mode
 * changes through transitionUI, except the error mode, which midTransitionSetGameMode applies at
 * once. The drawing helpers map a fixed logical screen onto the real back buffer using the scale
 * factors that setWideScreen computes, and they share the shake, glow and blur state with Update
 * and Draw.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Beat_Hazard_XNA
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// One drift flag per player slot. The constructor sets only slot 0 to true; slot 1 keeps
        /// the default false.
        /// </summary>
        public bool[] shipDrift = new bool[2];
        /// <summary>
        /// Per-instance colour copies that screens can read. colGreen and colTitle copy the static
        /// Color_Green and Color_Title. Static fields are initialised before any instance exists,
        /// so these copies always get the static values and never the default black.
        /// </summary>
        public Color colWhite = Color.White;
        public Color colBlack = Color.Black;
        public Color colRed = Color.Salmon;
        public Color colGreen = Color_Green;
        public Color colYellow = Color.Yellow;
        public Color colTitle = Color_Title;
        public Color colBody = Color.White;

        /// <summary>
        /// Shared constant of 100. Draw uses it as a ping colour threshold and as the alpha of the
        /// debug text, and drawWaiting uses it as the left offset of the progress bars.
        /// </summary>
        public const int wrapBoarder = 100;
        /// <summary>
        /// Static palette built from float components in the 0 to 1 range. Every colour is fully
        /// opaque.
        /// </summary>
        public static Color Color_White = new Color(1f, 1f, 1f, 1f);
        public static Color Color_Black = new Color(0f, 0f, 0f, 1f);
        public static Color Color_Grey = new Color(0.3f, 0.3f, 0.3f, 1f);
        public static Color Color_Red = new Color(1f, 0.5f, 0.5f, 1f);
        public static Color Color_DeepRed = new Color(1f, 0f, 0f, 1f);
        public static Color Color_Blue = new Color(0.5f, 0.5f, 1f, 1f);
        public static Color Color_Green = new Color(0.5f, 1f, 0.5f, 1f);
        /// <summary>
        /// The green component 0.7647059 is 195 on the 0 to 255 scale, so this is the same colour
        /// as Color_Title below.
        /// </summary>
        public static Color Color_Yellow = new Color(1f, 0.7647059f, 0, 1f);
        public static Color Color_Orange = new Color(0.9607843f, 0.50980395f, 0.16078432f, 1f);
        /// <summary>
        /// Built from byte components (0 to 255), unlike the float-based colours above.
        /// </summary>
        public static Color Color_Title = new Color(255, 195, 0, 255);
        public static Color Color_Body = new Color(255, 255, 255, 255);

        public int numQuads;

        /// <summary>
        /// Next stage number that stageLoadContent runs on an incremental call. A first load sets
        /// it to 5, and each later call advances it by one.
        /// </summary>
        int loadStage;
        /// <summary>
        /// Only slot 0 is assigned (PlayerIndex.One). The sign-out handler, isSignedIntoLive,
        /// canPlayOnline and getGamertag all match gamers against that slot.
        /// </summary>
        public PlayerIndex[] playerIndex = new PlayerIndex[2];
        /// <summary>
        /// Two fixed 50-entry scrolling logs filled by debugMsg and debugPacket. The newest entry
        /// is in slot 49, and Draw shows slots 10 to 49 when both debug flags are set.
        /// </summary>
        public string[] debugMsgList = new string[50];
        public string[] debugPacketList = new string[50];

        /// <summary>
        /// Logical screen sizes in game units, set in the constructor: 1024x768 for 4:3 and
        /// 1280x720 for the 16:9 layouts. set4by3, set16by9 and the other set methods divide the
        /// real back-buffer size by these to get the scale factors.
        /// </summary>
        public float SCREEN_WIDTH_4x3, SCREEN_HEIGHT_4x3,
         SCREEN_WIDTH_16x9, SCREEN_HEIGHT_16x9,
         SCREEN_WIDTH_AIRPLAY_16x9, SCREEN_HEIGHT_AIRPLAY_16x9;

        public bool isiPad;

        public bool fixedSticks,
        twinStick;

        public int stickFixedPosX,
        stickFixedPosY,
        stickSize,
        stickButtonOnBottom;
        public bool stickSwapLR;

        public bool showSingleControlTutorial,
        showTwinControlTutorial,
        quickPlay;


        public bool showRateMe,
        hasRatedGame,
        sendEmail,
        supportEmail;

        public bool adFree,
        iAdActive,
        canMakePurchase,
        makePurchase,
        makingPurchase;
        public string productIdentifier;

        public bool hackCheckSumOk1;
        public int exeSum;
        public bool itsMe;
        public bool demoVersion,
        ultraDemoVersion;
        public string commandLineStr;

        public bool gameInit;

        public Enums.EgameMode gameMode;
        public Enums.EplayType playType;

        public bool survivalMode,
        chillMode,
        invadersMode,
        bossRush,
        online,
        coop,
        head2head;
        public Enums.EperkMode onlinePerkMode;
        public bool lostFocus;

        public bool drawDebug,
        writeDebug,
        vanilla,
        ultra,
        savesDisabled,
        voipActive,
        PS3checkSignIn,
        greenBlobs, hasM4ADLC;
        public Enums.Elanguage language;
        public bool hasConfiguredJoystick,
        hasUnblockedFirewall;
        /// <summary>
        /// Three counters that all start at 3, with matching show flags that start true. The
        /// constructor allocates both arrays again with the same values.
        /// </summary>
        public int[] usedPowerUp = new int[3] { 3, 3, 3 };
        public bool[] showUsedPowerUp = new bool[3] { true, true, true };
        /// <summary>
        /// Chosen in each Draw: gameIntensity while playing, in game settings or in the intro, and
        /// menuIntensity on every other screen. Draw uses it to pick the glow tier, and
        /// doScreenShake uses it to lengthen shakes.
        /// </summary>
        public float currIntensity;
        public float gameIntensity,
        menuIntensity;

        public bool hackCheckSumOk2;
        public Color blobCol;
        public bool goldShipUnlocked,
        goldShipFirstUnlock;
        public bool[] goldShip = new bool[2] { false, false };
        public bool newSaveGame;
        public bool firstTimeRun,
        thanksButNoThanks,
        resetMyRank,
        resetMySongSaves,
        altMouseAim;
        public float altMouseAimSensitivity;
        public float maxAreaVar;

        public int hacktracksCleared;
        public double hacktimePlayed;
        public double hacktotalPointsScored;
        public double hacksurvivalHighScore,
        hackBossRushHighScore;
        public int hackCurrScore;
        public int hackCurrMultiplier;
        public int hackCurrNumLives;
        public int hackCurrNumSuperBombs;
        public int hackCurrCash;
        public int hackHead2HeadWins;
        public bool hackCheckSumOk3,
        playerSignedIn,
        constVolume;
        public bool newsFeed,
        onlineNewsFeed,
        oldMouseMode;
        public bool noRumble,
        noWarningSound;
        public bool shipFireSFX;

        /// <summary>
        /// Four sprites loaded together in load stage 6.
        /// </summary>
        public hgeSprite[] bye = new hgeSprite[4];
        public hgeSprite buttonBG;
        public hgeSprite logo;
        public hgeSprite logoTitle;
        public hgeSprite ultraLogo;
        public hgeSprite boxArt;
        public hgeSprite beatHazard;
        public hgeSprite gamePlayPowered;
        public hgeSprite controller,
        PCTutorial,
        PCTutorial2,
        glass;
        public hgeSprite mivaVex;
        public hgeSprite glow;
        public hgeSprite glowSmall;
        public hgeSprite line;
        public hgeSprite menuArrows,
        newsIcon,
        twitterIcon,
        ESRB;
        public hgeSprite tutShips1,
        tutShips2,
        stars;

        public hgeSprite iconFolder,
        iconMyComputer;
        public hgeSprite[] iconFile = new hgeSprite[6];
        public hgeSprite iconYes,
        iconDrive,
        iconBeatHazard,
        iconShortcut,
        iconUp,
        iconPadlock,
        iconBox,
        iconBoxTick;
        public hgeSprite iconBG,
        inAppGoldShip,
        inApp5000Cash,
        inApp15000Cash,
        inApp65000Cash;

        public hgeSprite hgeLogo,
        un4seenLogo,
        rakNetLogo,
        ultraAdvert,
        SOLRARIXLogo,
        beatHazardAdvert,
        beatHazardAdvertSmall,
        liteLogo,
        buyFullSplash;

        /// <summary>
        /// Blend state that spriteBatch was last begun with. Draw sets it to additive when it opens
        /// the batch, and checkBlendMode compares against it so the batch is restarted only when
        /// the state actually changes.
        /// </summary>
        public BlendState currentBlendState;

        /// <summary>
        /// Thirteen cover slots, filled by load stages 35 to 46. Stage 46 fills the last two slots.
        /// </summary>
        public hgeSprite[] albumCovers = new hgeSprite[13];


        /// <summary>
        /// widescreen is written by the set4by3, set16by9, setSimulated16by9 and setAirPlay16by9
        /// methods. init reads it to pick the initial logical size.
        /// </summary>
        public bool widescreen,
        simulateWideScreen;

        /// <summary>
        /// When drawDark is set, Draw lays a half-transparent black rectangle over the whole
        /// logical screen near the end of the frame.
        /// </summary>
        public bool windowed,
        drawDark;
        /// <summary>
        /// Logical screen size in game units; width2 and height2 hold the halves. Every draw helper
        /// takes positions in these units and scales them to real pixels.
        /// </summary>
        public int width,
        height;
        public float width2,
        height2;
        /// <summary>
        /// Back-buffer size in real pixels. The constructor sets both to -1, so they must hold the
        /// real size before setWideScreen runs, because every scale factor and the aspect ratio are
        /// derived from them.
        /// </summary>
        public int realWidth,
        realHeight;
        /// <summary>
        /// gameScale is one uniform factor applied to sprite and text sizes, always taken from the
        /// width ratio. gameScaleX and gameScaleY map logical positions to pixels per axis.
        /// gameWideScreenY is a pixel offset added to every y position to centre a letterboxed
        /// picture.
        /// </summary>
        public float gameScale,
        gameScaleVel;
        public float gameScaleX,
        gameScaleY,
        gameWideScreenY;
        /// <summary>
        /// Copies of gameScaleX and gameScaleY, refreshed by setWideScreen, set4by3, set16by9 and
        /// setSimulated16by9.
        /// </summary>
        public float gameScaleX2ndScreen,
        gameScaleY2ndScreen;
        /// <summary>
        /// Left and top of the title-safe area in pixels, read in Initialize. drawString uses safeX
        /// as the right-hand margin for overflow checks, and the debug log is drawn from safeX.
        /// </summary>
        public int safeX,
        safeY;
        public Vector2 vecTmp;
        public hgeSprite blurSprite;
        /// <summary>
        /// Set to 1 by doMotionBlur. Update lowers it by nonPauseFrameTime times motionBlurSpeed
        /// each frame, and it stops changing once it is 0 or below.
        /// </summary>
        public float motionBlurTimer;
        public float motionBlurSpeed;
        public Vector2 motionBlurPos;
        /// <summary>
        /// nonPauseFrameTime is a fixed step of 1/60 s, not a measured time. frameTimeX equals it
        /// on every frame except in the paused mode, where it is 0, so systems that step by
        /// frameTimeX freeze while paused.
        /// </summary>
        public float frameTimeX,
        nonPauseFrameTime,
        frameComp;
        public bool isRunningSlowly;
        /// <summary>
        /// doWaiting keeps drawing its scan screen while keepWaiting is true, and clears
        /// threadAlive when that loop ends.
        /// </summary>
        public bool keepWaiting,
        threadAlive;
        /// <summary>
        /// While positive, each Draw counts it down by one and skips all screen drawing for that
        /// frame.
        /// </summary>
        public int keepWaitingCount;
        /// <summary>
        /// True only inside Draw. doWaiting checks it so its own clear-and-present does not run
        /// during a main draw.
        /// </summary>
        bool mainDrawing;
        /// <summary>
        /// Per-bar phase for the drawWaiting progress animation. Only the first three entries are
        /// advanced and drawn.
        /// </summary>
        private float[] waitAng = new float[5];
        /// <summary>
        /// Counters bumped by spriteDraw: dropped counts sprites skipped as too small or too faint,
        /// and areadropped counts glows refused because the frame's glow budget ran out.
        /// </summary>
        private static int dropped = 0;
        private static int areadropped = 0;
        public Random rand;
        public CFont font;
        public CinputMgr inputMgr;
        public Csong song;
        public Cmusic music;
        public CmissileMgr missileMgr;
        public CeffectMgr effectMgr;
        public CshipMgr shipMgr;
        public CaudioMgr audioMgr;
        public CgameMgr gameMgr;
        public CbackgroundMgr backgroundMgr;
        public CHUDMgr HUDMgr;
        public CmultiplierMgr multiplierMgr;
        public CpowerupMgr[] powerupMgr;
        public CplayerMgr playerMgr;
        public CsaveMgr saveMgr;
        public CspriteMgr spriteMgr;
        public CspotEffectMgr spotEffectMgr;
        public CcolourMgr colourMgr,
        colourMgr2;
        public CstatsMgr statsMgr;
        public CachievementsMgr achievementMgr;
        public CrankMgr rankMgr;
        public CturretLib turretLib;
        public CperkMgr perkMgr;
        public ConlineMgr onlineMgr;
        public ClobbyMgr lobbyMgr;

        public CmusicInfo musicInfo;
        public CmusicSelectUI musicSelectUI;
        public CunlockGoldShipUI unlockGoldShipUI;
        public CpressStartUI pressStartUI;
        public CpressStartUI2 pressStartUI2;
        public CgameOverUI gameOverUI;
        public CgameOverSurvivalUI gameOverSurvivalUI;
        public CmainMenuUI mainMenuUI;
        public CbuttonBarUI buttonBarUI;
        public CpauseMenuUI pauseMenuUI;
        public CtransitionUI transitionUI;
        public CintroUI introUI;
        public CtutorialUI tutorialUI;
        public CstatsUI statsUI;
        public CachievementsUI achievementsUI;
        public CerrorUI errorUI;
        public CcreditsUI creditsUI;
        public CconfirmUI confirmUI;
        public CexitUI exitUI;
        public CmivaVexUI mivaVexUI;
        public CindexingUI indexingUI;
        public CrankUI rankUI;
        public CdifficultyUI difficultyUI;
        public CoptionsMenuUI optionsMenuUI;
        public CoptionsRezUI optionsRezUI;
        public CoptionsUI optionsUI;
        public ClobbyStartUI lobbyStartUI;
        public ClobbyListUI lobbyListUI;
        public ClobbyRoomUI lobbyRoomUI;
        public CperkUnlockUI perkUnlockUI;
        public CperkShopUI perkShopUI;
        public CgameSettingsUI gameSettingsUI;
        public CgameTypeUI gameTypeUI;
        public CgameOverBossRushUI gameOverBossRushUI;
        public CpauseOnlineUI pauseOnlineUI;
        public CxboxTestUI xboxTestUI;
        public CdiagnosticUI diagnositcUI;

        /// <summary>
        /// currBoost is rebuilt each Draw from the music and pickup levels. currBoostScale is the
        /// resulting glow size factor used by spriteDraw; it is 0 when there is no boost.
        /// </summary>
        public float currBoost,
        currBoostScale;
        public hgeSprite sprSheetTex;
        public bool isTrialMode,
        gameExit;
        public bool minimized;
        public MediaLibrary mediaLibrary;
        public CStrings strings;

        private Vector2 sprOrigin;

        private Rectangle sprRect;
        private Color sprCol;
        /// <summary>
        /// Total glow area in square pixels drawn so far this frame. Draw resets it to 0, and
        /// spriteDraw adds to it until it reaches 65536 times maxAreaVar.
        /// </summary>
        private static float area = 0f;

        /// <summary>
        /// blurActive is recomputed at the start of each Draw and gates all glow drawing in
        /// spriteDraw. blurAmount ramps from 0 to about 1 while glow stays active and caps
        /// currBoost. currMaxBlur is the highest glow alpha as a fraction of 255.
        /// </summary>
        private bool blurActive;

        float blurAmount;
        float currMaxBlur;
        /// <summary>
        /// Seconds of screen shake left, and the pixel offsets that processScreenShake recomputes
        /// from it each frame. Every draw helper adds these offsets while shakeTime is positive.
        /// </summary>
        private float shakeTime;

        float shakeOffestX,
        shakeOffestY;
        private float smax;

        /// <summary>
        /// Extra multiplier applied by drawString to every text size on top of gameScale. init sets
        /// it to 0.7.
        /// </summary>
        public float fontScale;
        public float masterVolume,
        sfxVolume;

        public bool forceVsync;
        public GraphicsDeviceManager graphics;
        /// <summary>
        /// Size of the shared static sine and cosine lookup tables, filled in the constructor and
        /// read by sin and cos.
        /// </summary>
        static private int sinTableNum = 5000;
        static private float[] sinTable,
        cosTable;
        public SpriteBatch spriteBatch;

        /// <summary>
        /// One vibration manager per player slot. init gives each its slot number.
        /// </summary>
        public CvibeMgr[] vibeMgr = new CvibeMgr[2];
        private float ob;

        /// <summary>
        /// Trial state is read once here and read again every frame on the MivaVex screen, so a
        /// purchase made on that screen switches off demo mode before play starts.
        /// </summary>
        public Game1()
        {
            // Trial mode sets both demo flags. Further down, ultraDemoVersion also forces ultra on
            // and the preset perk mode.
            if (Guide.IsTrialMode)
            {
                ultraDemoVersion = true;
                demoVersion = true;
            }
            else
            {
                ultraDemoVersion = false;
                demoVersion = false;
            }

            newSaveGame = false;

            shipDrift[0] = true;
            graphics = new GraphicsDeviceManager(this);
            // The preferred back buffer of 1280x720 matches the 16:9 logical size, which makes
            // gameScale 1 at that resolution.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferMultiSampling = true;
            // MonoGame asks for 32 samples, more than many GL drivers offer; 4 is widely available.
            graphics.PreparingDeviceSettings += (s, e) => e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;
            playerIndex[0] = PlayerIndex.One;
            Content.RootDirectory = "Content";
            // The tables are allocated before the fill loop below writes every entry.
            sinTable = new float[sinTableNum];
            cosTable = new float[sinTableNum];

            // These replace the arrays made by the field initialisers with fresh ones of the same
            // sizes. Any sprites are loaded into them later by stageLoadContent.
            iconFile = new hgeSprite[6];
            albumCovers = new hgeSprite[13];
            goldShip = new bool[2];
            glass = null;
            beatHazardAdvertSmall = null;

            showRateMe = false;
            hasRatedGame = false;
            sendEmail = false;
            supportEmail = false;

            stickFixedPosX = 0;
            stickFixedPosY = 0;
            // Default touch-stick size and layout values.
            stickSize = 2;
            stickButtonOnBottom = 0;
            stickSwapLR = false;

            showSingleControlTutorial = false;
            showTwinControlTutorial = false;

            // Entry a holds the sine and cosine of a times 2π over 5000, so the step is about
            // 0.00126 radians. For example, entry 1250 is π/2, giving a sine of 1 and a cosine of
            // about 0.
            for (int a = 0; a < sinTableNum; a++)
            {
                float ang = ((float)(a * System.Math.PI * 2.0 / ((double)(sinTableNum))));
                sinTable[a] = (float)System.Math.Sin(ang);
                cosTable[a] = (float)System.Math.Cos(ang);
            }

            // Multiplied by 65536 in spriteDraw to give the per-frame glow area budget: 120 gives
            // 7,864,320 square pixels.
            maxAreaVar = 120f;

            // Three logical layouts. The 4:3 one is 1024x768, and both 16:9 ones are 1280x720.
            SCREEN_WIDTH_AIRPLAY_16x9 = 1280;
            SCREEN_HEIGHT_AIRPLAY_16x9 = 720;

            SCREEN_WIDTH_4x3 = 1024;
            SCREEN_HEIGHT_4x3 = 768;

            SCREEN_WIDTH_16x9 = 1280;
            SCREEN_HEIGHT_16x9 = 720;
            simulateWideScreen = false;

            savesDisabled = false;

            exeSum = 0;
            itsMe = false; // a check for me to test the program


            // Strings are loaded in English here and loaded again in init with the chosen
            // language.
            strings = new CStrings();
            strings.init(Enums.Elanguage.ElanguageEnglish, this);


            gameInit = false;
            minimized = false;
            adFree = true;

            makePurchase = false;
            canMakePurchase = false;
            makingPurchase = false;
            iAdActive = false;

            // Starting volumes; stage 52 of stageLoadContent passes masterVolume to the music
            // player.
            masterVolume = 0.6f;
            sfxVolume = 0.4f;
            gameIntensity = 1.0f;
            menuIntensity = 1.0f;
            currIntensity = 1.0f;

            writeDebug = false; //Set To False For Release
            // The blob colour starts as opaque pure red.
            blobCol.A = 255;
            blobCol.R = 255;
            blobCol.G = 0;
            blobCol.B = 0;
            quickPlay = false;
            greenBlobs = false;
            goldShipUnlocked = false;
            goldShipFirstUnlock = true;
            goldShip = new bool[2];
            goldShip[0] = false;
            goldShip[1] = false;
            PS3checkSignIn = true;
            playType = Enums.EplayType.EplayType_ChooseTrack;
            forceVsync = true;

            chillMode = false;
            hasM4ADLC = false;
            oldMouseMode = false;
            noRumble = false;
            noWarningSound = false;

            drawDark = false; //Always Leave Set to False
            ultra = false;
            vanilla = false;
            lostFocus = false;
            invadersMode = false;
            bossRush = false;

            drawDebug = false;
            shipFireSFX = true;

            voipActive = false;

            thanksButNoThanks = false;
            resetMyRank = false;
            resetMySongSaves = false;

            altMouseAim = false;
            altMouseAimSensitivity = 1.0f;

            hasUnblockedFirewall = false;

            onlinePerkMode = Enums.EperkMode.EperkMode_Off;

            // Allocated again with the same contents as the field initialisers: three counters of
            // 3 and three show flags set to true.
            usedPowerUp = new int[3];
            usedPowerUp[0] = 3;
            usedPowerUp[1] = 3;
            usedPowerUp[2] = 3;

            showUsedPowerUp = new bool[3];
            showUsedPowerUp[0] = true;
            showUsedPowerUp[1] = true;
            showUsedPowerUp[2] = true;
            fixedSticks = false;

            // A trial build always plays with ultra on and with online perks fixed to the preset
            // mode.
            if (ultraDemoVersion == true)
            {
                ultra = true;
                onlinePerkMode = Enums.EperkMode.EperkMode_Preset;
            }
            hackCheckSumOk1 = true;
            hackCheckSumOk2 = true;
            hackCheckSumOk3 = true;
            hasConfiguredJoystick = false;


            // -1 marks the back-buffer size as not yet known; setWideScreen must not run until
            // real values are stored here.
            realWidth = -1;
            realHeight = -1;

            language = Enums.Elanguage.ElanguageEnglish;

            constVolume = false;

            newsFeed = false;
            onlineNewsFeed = false;

            online = false;
            coop = false;
            head2head = false;

            // construct
            gameMgr = new CgameMgr();
            inputMgr = new CinputMgr();
            audioMgr = new CaudioMgr();
            mediaLibrary = new MediaLibrary();
            rand = new Random();
            font = new CFont();
            song = new Csong();
            spriteMgr = new CspriteMgr();
            musicInfo = new CmusicInfo();
            music = new Cmusic();
            missileMgr = new CmissileMgr();
            effectMgr = new CeffectMgr();
            shipMgr = new CshipMgr();
            backgroundMgr = new CbackgroundMgr();
            HUDMgr = new CHUDMgr();
            multiplierMgr = new CmultiplierMgr();
            powerupMgr = new CpowerupMgr[2];
            powerupMgr[0] = new CpowerupMgr();
            powerupMgr[1] = new CpowerupMgr();
            vibeMgr[0] = new CvibeMgr();
            vibeMgr[1] = new CvibeMgr();
            playerMgr = new CplayerMgr();
            saveMgr = new CsaveMgr();
            spotEffectMgr = new CspotEffectMgr();
            colourMgr = new CcolourMgr();
            colourMgr2 = new CcolourMgr();
            perkMgr = new CperkMgr();
            onlineMgr = new ConlineMgr();
            lobbyMgr = new ClobbyMgr();
            musicSelectUI = new CmusicSelectUI();
            pressStartUI = new CpressStartUI();
            pressStartUI2 = new CpressStartUI2();
            gameOverUI = new CgameOverUI();
            gameOverSurvivalUI = new CgameOverSurvivalUI();
            gameOverBossRushUI = new CgameOverBossRushUI();
            mainMenuUI = new CmainMenuUI();
            buttonBarUI = new CbuttonBarUI();
            pauseMenuUI = new CpauseMenuUI();
            transitionUI = new CtransitionUI();
            introUI = new CintroUI();
            confirmUI = new CconfirmUI();
            mivaVexUI = new CmivaVexUI();
            indexingUI = new CindexingUI();
            gameTypeUI = new CgameTypeUI();
            statsMgr = new CstatsMgr();
            achievementMgr = new CachievementsMgr();

            tutorialUI = new CtutorialUI();
            creditsUI = new CcreditsUI();
            difficultyUI = new CdifficultyUI();

            errorUI = new CerrorUI();
            exitUI = new CexitUI();
            gameSettingsUI = new CgameSettingsUI();
            lobbyListUI = new ClobbyListUI();
            lobbyRoomUI = new ClobbyRoomUI();
            lobbyStartUI = new ClobbyStartUI();
            optionsMenuUI = new CoptionsMenuUI();
            optionsRezUI = new CoptionsRezUI();
            optionsUI = new CoptionsUI();
            pauseOnlineUI = new CpauseOnlineUI();
            pauseMenuUI = new CpauseMenuUI();
            perkShopUI = new CperkShopUI();
            perkUnlockUI = new CperkUnlockUI();
            rankUI = new CrankUI();
            statsUI = new CstatsUI();
            achievementsUI = new CachievementsUI();
            rankMgr = new CrankMgr();
            turretLib = new CturretLib();
            xboxTestUI = new CxboxTestUI();
            unlockGoldShipUI = new CunlockGoldShipUI();
            diagnositcUI = new CdiagnosticUI();
        }

        private void processScreenShake()
        {
            // Counts down on nonPauseFrameTime rather than frameTimeX, so a shake keeps running
            // while the game is paused.
            if (shakeTime > 0)
            {
                shakeTime -= nonPauseFrameTime;
                // When time runs out it is clamped to 0. The offsets computed below are then
                // multiplied by 0, so the picture settles exactly back in place.
                if (shakeTime < 0)
                {
                    shakeTime = 0;
                    shakeOffestX = 0;
                    shakeOffestY = 0;
                }
                // rand.Next(7) gives 0 to 6, so each offset starts between -3 and 3 pixels and is
                // then scaled by the time left. For example, a draw of 6 with 0.5 s left gives 3
                // times 0.5, an offset of 1.5 pixels, so the shake fades out as time runs down.
                shakeOffestY = rand.Next(7) - 3;
                shakeOffestX = rand.Next(7) - 3;
                shakeOffestX *= shakeTime;
                shakeOffestY *= shakeTime;
            }
        }

        private int checkSumFile(string filename)
        {
            int sum = 0;
            return sum;
        }

        private void encryptFile(string filename)
        {
        }

        public void rejig(string txt, int n, bool rev)
        {
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {

            // Adding Gamer Services Components
            Components.Add(new GamerServicesComponent(this));

            // The sprite batch must exist before init and LoadContent, because Draw, drawWaiting
            // and checkBlendMode all begin and end it.
            spriteBatch = new SpriteBatch(base.GraphicsDevice);

            // The title-safe margins are taken once here from the current viewport.
            Rectangle safeArea = GraphicsDevice.Viewport.TitleSafeArea;
            safeX = safeArea.Left;
            safeY = safeArea.Top;

            // Per-frame logic steps by this fixed 1/60 s instead of the measured frame time. init
            // sets it to the same value again.
            nonPauseFrameTime = 0.0166666675f;
            frameComp = 1.0f;

            string gameName = "game.dat";
            rejig(gameName, 10, false);
            string encCmd = "GƒWEEi{ŽbQP„>\\AhÂD|\u007F–“n›”u€vfm€}|†\u0081‰®…„{s„}\u008D|‰ˆ„ƒ";
            rejig(encCmd, 15, false);
            gameName = "game2.dat";
            rejig(gameName, 12, false);
            encCmd = "GƒWEEi{ŽbQP„>\\AhÂD|\u007F–“n›”u€vfm€}|†\u0081‰®…„{s„}\u008D|‰ˆ„ƒ";
            rejig(encCmd, 15, false);

            XNA_Main.StartHGE();
            init();
            // Subscribed after init, because the handler relies on errorUI and transitionUI having
            // been set up.
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedOut += new EventHandler<Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs>(signOutEventHandler);
            base.Initialize();
        }

        /// <summary>
        /// Reacts only when the gamer bound to player slot 0 signs out. The error screen is shown
        /// at once, since setGameMode applies the error mode without a transition, and errorUI is
        /// told to return to the press-start screen afterwards.
        /// </summary>
        void signOutEventHandler(object sender, Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs e)
        {
            if (e.Gamer.PlayerIndex == playerIndex[0])
            {
                if (playerSignedIn) //Don't want the message to spit up at the signing in screen
                {
                    errorUI.setErrorMsg("There has been a sign in change.", "Returning to the START screen.", Enums.EgameMode.EgameMode_PressStart);
                    setGameMode(Enums.EgameMode.EgameMode_Error);
                }
            }
        }
        /// <summary>
        /// Resets the session flags and sets up every manager and screen. Managers that others
        /// depend on are set up before the screen objects. It ends on the MivaVex screen.
        /// </summary>
        public void init()
        {
            // Session flags return to their defaults every time init runs.
            twinStick = false;
            gameExit = false;
            survivalMode = false;
            // The initial logical size depends on widescreen, which is false on the first run. For
            // example, the 4:3 branch gives 1024x768 with halves 512 and 384.
            if (widescreen == true)
            {
                width = ((int)(SCREEN_WIDTH_16x9));
                height = ((int)(SCREEN_HEIGHT_16x9));
                width2 = (SCREEN_WIDTH_16x9 / 2);
                height2 = (SCREEN_HEIGHT_16x9 / 2);
            }
            else
            {
                width = ((int)(SCREEN_WIDTH_4x3));
                height = ((int)(SCREEN_HEIGHT_4x3));
                width2 = (SCREEN_WIDTH_4x3 / 2);
                height2 = (SCREEN_HEIGHT_4x3 / 2);
            }

            fontScale = 0.7f;
            nonPauseFrameTime = 0.0166666675f;
            // Managers that the screens depend on are set up first. Each receives this instance
            // and keeps using its fields and helpers afterwards.
            inputMgr.init(this);
            font.init(this);
            song.init(this);
            spriteMgr.init(this);
            audioMgr.init(this);
            musicInfo.init(this);
            music.init(this);
            missileMgr.init(this);
            effectMgr.init(this);
            shipMgr.init(this);
            audioMgr.init(this);
            rankMgr.init(this);
            gameMgr.init(this);
            backgroundMgr.init(this);
            // Each vibration and power-up manager is told which player slot (0 or 1) it serves.
            vibeMgr[0].init(this, 0);
            vibeMgr[1].init(this, 1);
            HUDMgr.init(this);
            multiplierMgr.init(this);
            powerupMgr[0].init(this, 0);
            powerupMgr[1].init(this, 1);
            playerMgr.init(this);
            saveMgr.init(this);
            spotEffectMgr.init(this);
            colourMgr.init(this);
            colourMgr2.init(this);
            statsMgr.init(this);
            achievementMgr.init(this);
            turretLib.init(this);
            perkMgr.init(this);
            onlineMgr.init(this);
            lobbyMgr.init(this);
            // Screen objects come after all the managers, so a screen's init can rely on any
            // manager being ready.
            musicSelectUI.init(this);
            pressStartUI.init(this);
            pressStartUI2.init(this);
            gameOverUI.init(this);
            gameOverSurvivalUI.init(this);
            gameOverBossRushUI.init(this);
            mainMenuUI.init(this);
            buttonBarUI.init(this);
            pauseMenuUI.init(this);
            transitionUI.init(this);
            introUI.init(this);
            tutorialUI.init(this);
            statsUI.init(this);
            achievementsUI.init(this);
            errorUI.init(this);
            creditsUI.init(this);
            confirmUI.init(this);
            exitUI.init(this);
            mivaVexUI.init(this);
            indexingUI.init(this);
            rankUI.init(this);
            difficultyUI.init(this);
            perkUnlockUI.init(this);
            perkShopUI.init(this);
            optionsUI.init(this);
            optionsMenuUI.init(this);
            optionsRezUI.init(this);
            lobbyStartUI.init(this);
            lobbyListUI.init(this);
            lobbyRoomUI.init(this);
            gameSettingsUI.init(this);
            gameTypeUI.init(this);
            pauseOnlineUI.init(this);
            xboxTestUI.init(this);
            unlockGoldShipUI.init(this);
            diagnositcUI.init(this);

            // Loads the strings again, this time for the language held in the language field
            // rather than the English default from the constructor.
            strings.init(language, this);

            // gameMode is set directly first so that Update and Draw have a valid mode before the
            // transition to MivaVex finishes.
            gameMode = Enums.EgameMode.EgameMode_MivaVex;
            setGameMode(Enums.EgameMode.EgameMode_MivaVex);

            // Accepted invites are handled by lobbyMgr. Update then acts on its
            // acceptingInviteGotoLobby flag once no transition is running.
            Microsoft.Xna.Framework.Net.NetworkSession.InviteAccepted += new EventHandler<InviteAcceptedEventArgs>(lobbyMgr.InviteAccepted);
        }

        public void exitGame()
        {
            // The network peer is shut down before the flag is set. Once gameExit is true, Update
            // returns before processing any manager.
            onlineMgr.killPeer();
            gameExit = true;
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // The first load runs stages 0 to 4 at once. Every later stage comes from repeated
            // calls to stageLoadContent(false).
            stageLoadContent(true);
        }


        /// <summary>
        /// Loads the content in stages; returns true once every stage is done.
        /// </summary>
        public bool stageLoadContent(bool firstLoad)
        {
            int sector1Start;
            int sector1Finish;
            // A first load covers stages 0 to 4 and leaves loadStage at 5. Each later call runs
            // exactly one stage, the current loadStage, so the second call runs stage 5, the third
            // stage 6, and so on.
            if (firstLoad)
            {
                sector1Start = 0;
                sector1Finish = 5;
                loadStage = sector1Finish;
            }
            else
            {
                sector1Start = loadStage;
                sector1Finish = sector1Start + 1;
                // loadStage is advanced before its stage runs. A stage that returns false early
                // therefore still counts as used, and the next call moves on to the following
                // number.
                loadStage++;
            }
            for (int i = sector1Start; i < sector1Finish; i++)
            {
                int i2 = i;
                // Stage numbers without a case load nothing but still use up one call. The nested
                // default switches act as one switch over all the listed numbers.
                switch (i2)
                {
                    case 0:
                        // Stage 0 loads the font and logo that the first screens need.
                        achievementMgr.LoadContent();
                        font.loadContent();
                        logo = spriteMgr.loadSprite("logo");
                        break;
                    case 1:
                        // Returning false here looks the same to the caller as finishing any stage
                        // other than the last.
                        if (!backgroundMgr.loadContent())
                        {
                            return false;
                        }
                        break;
                    case 2:
                        if (!buttonBarUI.loadContent())
                        {
                            return false;
                        }
                        break;
                    case 3:
                        // spriteMgr.loadContent must run before the getSprite calls that follow,
                        // which take glow and line from the loaded sprite set. spriteDraw relies
                        // on glow for every glow it draws.
                        mivaVex = spriteMgr.loadSprite("MivaVex");
                        spriteMgr.loadContent();
                        glow = spriteMgr.getSprite(Enums.Esprite.Esprite_glow);
                        line = spriteMgr.getSprite(Enums.Esprite.Esprite_Line);
                        break;
                    case 4:
                        ultraLogo = spriteMgr.loadSprite("UltraLogo");
                        break;
                    // Stage 5 lies outside the first-load range of 0 to 4, so it runs on the first
                    // incremental call.
                    case 5:
                        beatHazard = spriteMgr.loadSprite("TheVizLogo");
                        break;
                    case 6:
                        song.loadContent();
                        bye[0] = spriteMgr.loadSprite("Bye1");
                        bye[1] = spriteMgr.loadSprite("Bye2");
                        bye[2] = spriteMgr.loadSprite("Bye3");
                        bye[3] = spriteMgr.loadSprite("Bye4");
                        break;
                    case 8:
                        controller = spriteMgr.loadSprite("controller");
                        break;
                    case 10:
                        buttonBG = spriteMgr.loadSprite("iPadButtonEdge");
                        break;
                    case 11:
                        glass = spriteMgr.loadSprite("glass");
                        break;
                    case 12:
                        tutShips1 = spriteMgr.loadSprite("ships1");
                        tutShips2 = spriteMgr.loadSprite("ships2");
                        stars = spriteMgr.loadSprite("stars");
                        break;
                    case 13:
                        iconFile[0] = spriteMgr.loadSprite("icon_file");
                        break;
                    case 14:
                        iconFile[1] = spriteMgr.loadSprite("icon_file_1star");
                        break;
                    case 15:
                        iconFile[2] = spriteMgr.loadSprite("icon_file_2star");
                        break;
                    case 16:
                        iconFile[3] = spriteMgr.loadSprite("icon_file_3star");
                        break;
                    case 17:
                        iconFile[4] = spriteMgr.loadSprite("icon_file_4star");
                        break;
                    case 18:
                        iconFile[5] = spriteMgr.loadSprite("icon_file_5star");
                        break;
                    default:
                        switch (i2)
                        {
                            case 21:
                                iconPadlock = spriteMgr.loadSprite("icon_padlock");
                                break;
                            case 22:
                                iconBox = spriteMgr.loadSprite("icon_box");
                                break;
                            case 23:
                                iconBoxTick = spriteMgr.loadSprite("icon_boxtick");
                                break;
                            default:
                                switch (i2)
                                {
                                    case 35:
                                        albumCovers[0] = spriteMgr.loadSprite("xu_AmbrientImg");
                                        break;
                                    case 36:
                                        albumCovers[1] = spriteMgr.loadSprite("xu_AsymmetricGrindImg");
                                        break;
                                    case 37:
                                        albumCovers[2] = spriteMgr.loadSprite("xu_dj");
                                        break;
                                    default:
                                        switch (i2)
                                        {
                                            case 39:
                                                albumCovers[4] = spriteMgr.loadSprite("xu_rs");
                                                break;
                                            case 40:
                                                albumCovers[5] = spriteMgr.loadSprite("xu_SmileThoughTheStars");
                                                break;
                                            case 41:
                                                albumCovers[6] = spriteMgr.loadSprite("xu_tendrilImg");
                                                break;
                                            case 42:
                                                albumCovers[7] = spriteMgr.loadSprite("xu_typewriterImg");
                                                break;
                                            case 43:
                                                albumCovers[8] = spriteMgr.loadSprite("xu_xf_X1");
                                                break;
                                            case 44:
                                                albumCovers[9] = spriteMgr.loadSprite("xu_xk");
                                                break;
                                            case 45:
                                                albumCovers[10] = spriteMgr.loadSprite("xu_jf");
                                                break;
                                            case 46:
                                                albumCovers[11] = spriteMgr.loadSprite("xu_nwfa");
                                                albumCovers[12] = spriteMgr.loadSprite("xu_doll");
                                                break;
                                            case 47:
                                                if (!audioMgr.loadContent())
                                                {
                                                    return false;
                                                }
                                                break;
                                            default:
                                                switch (i2)
                                                {
                                                    case 51:
                                                        if (!rankMgr.loadRankTextures())
                                                        {
                                                            return false;
                                                        }
                                                        break;
                                                    case 52:
                                                        missileMgr.loadContent();
                                                        multiplierMgr.loadContent();
                                                        shipMgr.loadContent();
                                                        effectMgr.loadContent();
                                                        // Stage 52 runs after the audio manager was loaded
                                                        // in stage 47, and passes it the master volume set
                                                        // in the constructor.
                                                        music.setMusicVolume(masterVolume);
                                                        gameSettingsUI.postLoadInit();
                                                        iconBG = spriteMgr.loadSprite("iconBG");
                                                        break;
                                                    // Stage 53 is the only path that returns true.
                                                    // Because loadStage is already 54 by then, any later
                                                    // call finds no matching case and returns false.
                                                    case 53:
                                                        return true;
                                                }
                                                break;
                                        }
                                        break;
                                }
                                break;
                        }
                        break;
                }
            }
            // The base class content load runs once, on the first-load call only.
            if (firstLoad)
            {
                base.LoadContent();
            }
            return false;
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        public void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // A pending invite is acted on only when no transition is running and the current mode
            // is not one of the listed screens or the enum's zero value.
            if (!transitionUI.isTransitionActive())
            {
                if (gameMode != Enums.EgameMode.EgameMode_MivaVex && gameMode != Enums.EgameMode.EgameMode_XboxTest && gameMode != Enums.EgameMode.EgameMode_Confirm && gameMode != Enums.EgameMode.EgameMode_Indexing
                    && gameMode != 0)
                {
                    if (lobbyMgr.acceptingInviteGotoLobby)
                    {
                        // The flag is cleared first so the move happens once. The lobby is
                        // disconnected and the room left before the lobby start screen opens.
                        lobbyMgr.acceptingInviteGotoLobby = false;
                        lobbyMgr.disconnect();
                        lobbyMgr.leaveRoom();
                        setGameMode(Enums.EgameMode.EgameMode_LobbyStart);
                    }
                }
            }

            // A removed storage device is dropped and the player is told saving is off. The check
            // needs a signed-in player and a device that was selected earlier.
            if (playerSignedIn && saveMgr.storageDevice != null && !saveMgr.storageDevice.IsConnected)
            {
                saveMgr.clearStorageDevice();
                spotEffectMgr.doError("Memory Card Removed - Saving is Now Disabled");
            }

            // An offline game pauses when the system guide opens or player one's controller
            // disconnects. Online games keep running in both cases.
            if (gameMode == Enums.EgameMode.EgameMode_Playing && (Guide.IsVisible && !online))
            {
                setGameMode(Enums.EgameMode.EgameMode_Paused);
            }

            if (gameMode == Enums.EgameMode.EgameMode_Playing && (!inputMgr.input[0].controllerIsConnected()) && !online)
            {
                setGameMode(Enums.EgameMode.EgameMode_Paused);
            }

            // After exitGame nothing below runs, including base.Update.
            if (gameExit)
            {
                return;
            }

            checkForHacks();
            isRunningSlowly = gameTime.IsRunningSlowly;
            // While paused the frame step is 0. Shake and motion blur still step by
            // nonPauseFrameTime.
            frameTimeX = nonPauseFrameTime;
            if (gameMode == Enums.EgameMode.EgameMode_Paused)
            {
                frameTimeX = 0;
            }
            // Shake, saving, networking, lobby, the transition, the background and the music info
            // run on every frame, even during a transition.
            processScreenShake();
            saveMgr.process();
            onlineMgr.process();
            lobbyMgr.process();
            transitionUI.process();
            backgroundMgr.process();
            musicInfo.process();
            // During a transition only audio and visual managers keep running. Input and screen
            // logic are frozen, and the method returns before base.Update.
            if (transitionUI.isTransitionActive())
            {
                music.process();
                effectMgr.process();
                spotEffectMgr.process();
                vibeMgr[0].process();
                vibeMgr[1].process();
                colourMgr.process();
                colourMgr2.process();
                return;
            }
            // Input is read before any screen processes, so each screen sees this frame's buttons.
            inputMgr.process();
            buttonBarUI.process();
            audioMgr.process();
            music.process();
            effectMgr.process();
            spotEffectMgr.process();
            vibeMgr[0].process();
            vibeMgr[1].process();
            colourMgr.process();
            colourMgr2.process();
            achievementMgr.process();
            gameMgr.calcMovingAve();
            switch (gameMode)
            {
                case Enums.EgameMode.EgameMode_PressStart:
                    pressStartUI.process();
                    missileMgr.process();
                    break;
                case Enums.EgameMode.EgameMode_PressStart2:
                    pressStartUI2.process();
                    break;
                case Enums.EgameMode.EgameMode_MainMenu:
                    mainMenuUI.process();
                    break;
                case Enums.EgameMode.EgameMode_SelectMusic:
                    musicSelectUI.process();
                    break;
                // Order while playing: the HUD and pickups first, then game rules, ships and
                // missiles, with play time counted once per frame.
                case Enums.EgameMode.EgameMode_Playing:
                    HUDMgr.process();
                    multiplierMgr.process();
                    powerupMgr[0].process();
                    powerupMgr[1].process();
                    gameMgr.process();
                    shipMgr.process();
                    missileMgr.process();
                    statsMgr.incTimePlayedByFrameRate();
                    // Online, Back opens the pause overlay while play continues; the overlay is
                    // processed every playing frame so it can run alongside the game. Offline,
                    // Back switches to the pause screen.
                    pauseOnlineUI.process();
                    if (online)
                    {
                        if (inputMgr.input[0].isBackPressed() && !pauseOnlineUI.isOpen())
                        {
                            pauseOnlineUI.open();
                        }
                    }
                    else if (inputMgr.input[0].isBackPressed())
                    {
                        setGameMode(Enums.EgameMode.EgameMode_Paused);
                    }
                    break;
                case Enums.EgameMode.EgameMode_GameOver:
                    gameOverUI.process();
                    break;
                case Enums.EgameMode.EgameMode_GameOverSurvival:
                    gameOverSurvivalUI.process();
                    break;
                case Enums.EgameMode.EgameMode_GameOverBossRush:
                    gameOverBossRushUI.process();
                    break;
                case Enums.EgameMode.EgameMode_Paused:
                    pauseMenuUI.process();
                    break;
                case Enums.EgameMode.EgameMode_Intro:
                    introUI.process();
                    break;
                case Enums.EgameMode.EgameMode_Tutorial:
                    tutorialUI.process();
                    break;
                case Enums.EgameMode.EgameMode_Stats:
                    statsUI.process();
                    break;
                case Enums.EgameMode.EgameMode_Achievements:
                    achievementsUI.process();
                    break;
                case Enums.EgameMode.EgameMode_Error:
                    errorUI.process();
                    break;
                case Enums.EgameMode.EgameMode_Credits:
                    creditsUI.process();
                    break;
                case Enums.EgameMode.EgameMode_Confirm:
                    confirmUI.process();
                    break;
                case Enums.EgameMode.EgameMode_Exit:
                    exitUI.process();
                    break;
                case Enums.EgameMode.EgameMode_MivaVex:
                    if (Guide.IsTrialMode)
                    {
                        ultraDemoVersion = true;
                        demoVersion = true;
                    }
                    else
                    {
                        ultraDemoVersion = false;
                        demoVersion = false;
                    }
                    mivaVexUI.process();
                    break;
                case Enums.EgameMode.EgameMode_Rank:
                    rankUI.process();
                    break;
                case Enums.EgameMode.EgameMode_Options:
                    optionsUI.process();
                    break;
                case Enums.EgameMode.EgameMode_OptionsMenu:
                    optionsMenuUI.process();
                    break;
                case Enums.EgameMode.EgameMode_OptionsRez:
                    optionsRezUI.process();
                    break;
                case Enums.EgameMode.EgameMode_Difficulty:
                    difficultyUI.process();
                    break;
                case Enums.EgameMode.EgameMode_PerkUnlock:
                    perkUnlockUI.process();
                    break;
                case Enums.EgameMode.EgameMode_PerkShop:
                    perkShopUI.process();
                    break;
                case Enums.EgameMode.EgameMode_LobbyStart:
                    lobbyStartUI.process();
                    break;
                case Enums.EgameMode.EgameMode_LobbyList:
                    lobbyListUI.process();
                    break;
                case Enums.EgameMode.EgameMode_LobbyRoom:
                    lobbyRoomUI.process();
                    break;
                case Enums.EgameMode.EgameMode_GameSettings:
                    gameSettingsUI.process();
                    break;
                case Enums.EgameMode.EgameMode_GameType:
                    gameTypeUI.process();
                    break;
                case Enums.EgameMode.EgameMode_Indexing:
                    indexingUI.process();
                    break;
                case Enums.EgameMode.EgameMode_ControlTutorial:
                    tutorialUI.process();
                    break;
                case Enums.EgameMode.EgameMode_XboxTest:
                    xboxTestUI.process();
                    break;
                case Enums.EgameMode.EgameMode_UnlockGoldShip:
                    unlockGoldShipUI.process();
                    break;
                case Enums.EgameMode.EgameMode_Diagnostic:
                    diagnositcUI.process();
                    break;
            }
            // The motion blur timer falls by nonPauseFrameTime times motionBlurSpeed. For example,
            // doMotionBlur with speed 1 gives a rate of 2, so 1/60 times 2 per frame empties the
            // timer in 30 frames.
            if (motionBlurTimer > 0)
            {
                motionBlurTimer -= (nonPauseFrameTime * motionBlurSpeed);
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // mainDrawing stays true from here until the frame ends, so doWaiting does not draw
            // over this frame.
            graphics.GraphicsDevice.Clear(Color.Black);
            mainDrawing = true;

            // The batch opens in additive mode, and currentBlendState records it for
            // checkBlendMode.
            currentBlendState = BlendState.Additive;
            // If the batch is already open, Begin throws. The catch closes the batch and skips
            // this frame's drawing.
            try
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, currentBlendState);
            }
            catch (System.InvalidOperationException)
            {
                spriteBatch.End();
                base.Draw(gameTime);
                mainDrawing = false;
                return;
            }

            // maxFireOff is the largest glow scale factor for the chosen intensity tier; it stays
            // 15 when no tier matches.
            float maxFireOff = 15;
            blurActive = true;
            // The glow area budget and the dropped-glow counter start fresh each frame.
            area = 0;
            areadropped = 0;

            if (gameExit)
            {
                return;
            }

            // currBoost is the music level minus 0.3, plus 0.06 for each pickup counted by
            // getMaxVolPickups. For example, a level of 0.6 with 2 pickups gives 0.6 - 0.3 + 0.12
            // = 0.42.
            currBoost = music.getFreqPowerExpDelta(50);
            currBoost -= 0.3f;
            currBoost += multiplierMgr.getMaxVolPickups() * 0.06f;
            if (gameMode == Enums.EgameMode.EgameMode_Playing || gameMode == Enums.EgameMode.EgameMode_GameSettings || gameMode == Enums.EgameMode.EgameMode_Intro)
            {
                currIntensity = gameIntensity;
            }
            else
            {
                currIntensity = menuIntensity;
            }
            // Intensity tiers set the boost offset, the glow alpha cap and the glow size factor.
            // At 0.5 or below, glow is off. Above 2.0 no tier matches, so maxFireOff stays 15 and
            // currMaxBlur keeps its value from the previous frame.
            if (currIntensity <= 0.5f)
            {
                blurActive = false;
                currBoost -= 0.1f;
                currMaxBlur = 40.0f / 255;
                maxFireOff = 10;
            }
            else if (currIntensity <= 0.75f)
            {
                currBoost -= 0.075f;
                currMaxBlur = 70.0f / 255;
                maxFireOff = 15;
            }
            else if (currIntensity <= 1.0f)
            {
                currBoost -= 0.05f;
                currMaxBlur = 90.0f / 255;
                maxFireOff = 23;
            }
            else if (currIntensity <= 1.5f)
            {
                currMaxBlur = 120.0f / 255;
                maxFireOff = 27;
            }
            else if (currIntensity <= 2.0f)
            {
                currBoost += 0.05f;
                currMaxBlur = 150.0f / 255;
                maxFireOff = 29;
            }
            // With no pickups the boost becomes 0. After the inversion below, currBoost is then 1
            // and currBoostScale is 0, so spriteDraw draws no glow.
            if (multiplierMgr.getMaxVolPickups() == 0)
            {
                currBoost = 0;
            }
            // Clamped to between 0 and blurAmount, then inverted and raised to the fourth power.
            // For example, at intensity 1.0 the 0.42 above drops by 0.05 to 0.37; with blurAmount
            // at 1 this gives 0.63 to the fourth, about 0.158, and currBoostScale of 0.842 times
            // 23, about 19.4.
            currBoost = System.Math.Max(currBoost, 0);
            currBoost = System.Math.Min(currBoost, blurAmount);
            currBoost = 1f - currBoost;
            currBoost *= currBoost;
            currBoost *= currBoost;
            currBoostScale = (float)((1f - currBoost) * maxFireOff);



            // Offline games outside invaders mode show no glow during the first two waves.
            if (((gameMode == Enums.EgameMode.EgameMode_Playing && gameMgr.waveNum < 2) && !online) && !invadersMode)
            {
                blurActive = false;
            }



            if (transitionUI.isTransitionActive())
            {
                blurActive = false;
            }



            if (blurActive)
            {
                // blurAmount grows by 0.001 per frame, so the boost ceiling takes 1000 frames,
                // about 16.7 s at 60 frames per second, to open fully. Any frame without glow
                // resets it to 0, so glow fades in again from nothing.
                if (blurAmount < 1)
                {
                    blurAmount += 0.001f;
                }
            }
            else
            {
                blurAmount = 0;
            }

            drawSafeArea();

            // While keepWaitingCount is positive, each frame is counted down and drawn with
            // nothing but the clear.
            if (keepWaitingCount > 0)
            {
                keepWaitingCount--;
                base.Draw(gameTime);
                mainDrawing = false;
                return;
            }

            // The star field is drawn under every screen.
            backgroundMgr.drawStars();
            switch (gameMode)
            {
                // Most screens share one layer order: background, the non-additive effects pass
                // (false), the additive effects pass (true), then the screen's own UI on top.
                case Enums.EgameMode.EgameMode_PressStart:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    missileMgr.draw(false);
                    missileMgr.draw(true);
                    addative();
                    effectMgr.draw(true);
                    pressStartUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_PressStart2:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    pressStartUI2.draw();
                    break;
                case Enums.EgameMode.EgameMode_TwoPlayerMenu:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    break;
                case Enums.EgameMode.EgameMode_MainMenu:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    mainMenuUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_SelectMusic:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    musicSelectUI.draw();
                    break;
                // Gameplay layers, from bottom to top: background, ships' lower layer and effects,
                // lightning, ships, missiles, more effects, multiplier pickups, missiles' top
                // layer, power-ups, then markers and tips. In coop, proximity markers are added.
                case Enums.EgameMode.EgameMode_Playing:
                    backgroundMgr.draw();
                    effectMgr.draw(false, false);
                    shipMgr.draw(true);
                    effectMgr.draw(true);
                    shipMgr.drawAllLightening();
                    shipMgr.draw(false);
                    missileMgr.draw(false);
                    effectMgr.draw(false, true);
                    multiplierMgr.draw();
                    missileMgr.draw(true);
                    powerupMgr[0].draw();
                    powerupMgr[1].draw();
                    missileMgr.drawBlobMarker();
                    shipMgr.drawFlockTip();
                    if (coop)
                    {
                        shipMgr.drawProx();
                    }
                    pauseOnlineUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_GameOver:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    gameOverUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_GameOverSurvival:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    gameOverSurvivalUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_GameOverBossRush:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    gameOverBossRushUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Paused:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    pauseMenuUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Intro:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    introUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Tutorial:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    tutorialUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Stats:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    statsUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Achievements:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    achievementsUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Error:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    errorUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Credits:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    creditsUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Confirm:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    confirmUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Exit:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    exitUI.draw();
                    break;
                // The MivaVex screen draws only the background and its own UI, with no effects
                // passes.
                case Enums.EgameMode.EgameMode_MivaVex:
                    backgroundMgr.draw();
                    mivaVexUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Rank:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    rankUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Options:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    optionsUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_OptionsMenu:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    optionsMenuUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_OptionsRez:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    optionsRezUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Difficulty:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    difficultyUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Intensity:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    break;
                case Enums.EgameMode.EgameMode_Lang:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    break;
                case Enums.EgameMode.EgameMode_JoystickConfig:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    break;
                case Enums.EgameMode.EgameMode_KBConfig:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    break;
                case Enums.EgameMode.EgameMode_PerkUnlock:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    perkUnlockUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_PerkShop:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    perkShopUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Leaderboard:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    break;
                case Enums.EgameMode.EgameMode_LobbyStart:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    lobbyStartUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_LobbyList:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    lobbyListUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_LobbyRoom:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    lobbyRoomUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_GameSettings:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    gameSettingsUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_GameType:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    gameTypeUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_RankAdjust:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    break;
                case Enums.EgameMode.EgameMode_Indexing:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    indexingUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_PS3SignIn:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    break;
                case Enums.EgameMode.EgameMode_EnterString:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    break;
                case Enums.EgameMode.EgameMode_Twitter:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    break;
                case Enums.EgameMode.EgameMode_LastFM:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    break;
                case Enums.EgameMode.EgameMode_ControlTutorial:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    tutorialUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_AppStore:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    break;
                case Enums.EgameMode.EgameMode_XboxTest:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    xboxTestUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_UnlockGoldShip:
                    backgroundMgr.draw();
                    alphaBlend();
                    effectMgr.draw(false);
                    addative();
                    effectMgr.draw(true);
                    unlockGoldShipUI.draw();
                    break;
                case Enums.EgameMode.EgameMode_Diagnostic:
                    backgroundMgr.draw();
                    diagnositcUI.draw();
                    break;
            }
            // The HUD goes over the playing field. A player's cursor is hidden once that player
            // has no lives left and is dying.
            if (gameMode == Enums.EgameMode.EgameMode_Playing)
            {
                HUDMgr.draw();
                if (!isPlayerDead(0))
                {
                    inputMgr.input[0].drawMouse();
                }
                if (coop)
                {
                    if (!isPlayerDead(1))
                    {
                        inputMgr.input[1].drawMouse();
                    }
                }
            }
            // Overlays draw after the screen content in this order: spot effects, the button bar,
            // the transition, news, then music info on top.
            spotEffectMgr.draw();
            buttonBarUI.draw();
            transitionUI.draw();
            spotEffectMgr.drawNews();
            musicInfo.draw();
            if (online)
            {
                // Ping time comes back in seconds and is shown in milliseconds. Nothing is shown
                // at or below 250 ms; above 1000 it is red, above 500 orange, and otherwise
                // yellow. For example, 0.3 s becomes 300 ms and shows in yellow.
                int ping = (int)(onlineMgr.getCurrentPingTime() * 1000);
                if (ping > 250)
                {
                    Vector2 m_d;
                    m_d = new Vector2();
                    m_d.X = width - 200;
                    m_d.Y = 50;
                    String m_s = "PING: " + ping + "ms";
                    if (ping > 1000)
                    {
                        drawString(m_s, m_d, 0, Color.Red, 0.5f, false, true, true, false);
                    }
                    else if (ping > 500)
                    {
                        drawString(m_s, m_d, 0, Color.Orange, 0.5f, false, true, true, false);
                    }
                    else if (ping > wrapBoarder)
                    {
                        drawString(m_s, m_d, 0, Color.Yellow, 0.5f, false, true, true, false);
                    }
                    else
                    {
                        drawString(m_s, m_d, 0, Color.Green, 0.5f, false, true, true, false);
                    }
                }
            }
            // A half-transparent (alpha 127) black rectangle, scaled to the logical width and
            // height, darkens the whole screen.
            if (drawDark)
            {
                Vector2 blackPos;
                blackPos = new Vector2();
                Vector2 blackScale;
                blackScale = new Vector2();
                Color blackOutCol = Color.Black;
                blackPos.X = 0;
                blackPos.Y = 0;
                blackOutCol.A = 127;
                blackScale.X = width;
                blackScale.Y = height;
                sysSpriteDraw(spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), blackPos, blackOutCol, 0, blackScale);
            }
            // backgroundDrawn is cleared each frame.
            backgroundMgr.backgroundDrawn = false;
            // Letterbox bar. Position and height are given in logical units by dividing the pixel
            // offset by gameScaleY. Once sysSpriteDraw scales them back and adds gameWideScreenY,
            // the bar runs from 20 logical units above the buffer's top edge down to where the
            // picture starts. It is 10 units wider on each side, so no gap shows at the edges.
            if (gameWideScreenY > 0)
            {
                Vector2 blackPos;
                blackPos = new Vector2();
                Vector2 blackScale;
                blackScale = new Vector2();
                Color blackOutCol = Color.Black;
                blackPos.X = -10;
                blackPos.Y = -gameWideScreenY / gameScaleY;
                blackOutCol.A = 255;
                blackScale.X = width + 20;
                blackScale.Y = gameWideScreenY / gameScaleY;
                blackPos.Y -= 20;
                blackScale.Y += 20;
                sysSpriteDraw(spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), blackPos, blackOutCol, 0, blackScale);
                blackPos.X = -10;
                blackPos.Y = height;
                blackPos.Y += 20;
            }
            // The debug overlay needs both flags. Slot i is drawn at y = -300 + i x 20, so slot 10
            // lands at -100 and slot 15 at 0, which puts slots 10 to 14 above the top edge. Slot
            // 49 lands at 680. Messages go in the left column and packets at width - 300.
            if (((writeDebug) && (drawDebug)))
            {
                dropped = 0;
                Vector2 debugPos;
                debugPos = new Vector2();
                Color debugCol = Color.White;
                for (int i = 10; i < 50; i++)
                {
                    debugCol.A = wrapBoarder;
                    debugPos.X = safeX;
                    debugPos.Y = -300 + i * 20;
                    drawString(debugMsgList[i], debugPos, 0, debugCol, 0.4f, false, false, false, false);
                }
                debugCol = Color.White;
                for (int i = 10; i < 50; i++)
                {
                    debugCol.A = wrapBoarder;
                    debugPos.X = width - 300;
                    debugPos.Y = -300 + i * 20;
                    drawString(debugPacketList[i], debugPos, 0, debugCol, 0.4f, false, false, false, false);
                }
            }
            // The batch is ended only after every layer and overlay, and mainDrawing is cleared
            // last.
            DrawMotionBlur();
            spriteBatch.End();
            base.Draw(gameTime);
            mainDrawing = false;
        }

        public void DrawMotionBlur()
        {
            if (gameMode == Enums.EgameMode.EgameMode_ESRB)
            {
                return;
            }
            if (motionBlurTimer <= 0)
            {
                return;
            }
        }

        /// <summary>
        /// Main sprite helper. Returns true when the sprite was skipped and false when it was
        /// drawn. The flip argument is read as the request for a glow behind the sprite. A null
        /// sprite is replaced by the one esprite names.
        /// </summary>
        public bool spriteDraw(hgeSprite sprite, Vector2 pos, Color col, float rot, float scale, bool flip = false, Enums.Esprite esprite = default)
        {
            bool blur = flip;
            Vector2 screenPos;
            Color scolBig;
            Color scol;
            float bscale = 1;
            // Per-frame glow budget in square pixels: 65536 times maxAreaVar, so 7,864,320 at the
            // default 120.
            float harea = 65536 * maxAreaVar;
            scolBig = col;
            scol = col;
            screenPos = pos;
            // Logical position to pixels: scale each axis, then shift down by the letterbox
            // offset. The size multiplier uses the single gameScale.
            screenPos.X = screenPos.X * gameScaleX;
            screenPos.Y = screenPos.Y * gameScaleY;
            screenPos.Y = screenPos.Y + gameWideScreenY;
            scale *= gameScale;
            if (sprite == null)
            {
                sprite = spriteMgr.getSprite(esprite);
            }
            // Sprites narrower than one pixel on screen, or with alpha below 5, are counted in
            // dropped and not drawn.
            if (scale * sprite.GetWidth() < 1)
            {
                dropped++;
                return true;
            }
            if (col.A < 5)
            {
                dropped++;
                return true;
            }
            if (shakeTime > 0)
            {
                screenPos.X = screenPos.X + shakeOffestX;
                screenPos.Y = screenPos.Y + shakeOffestY;
            }

            if (!blurActive)
            {
                blur = false;
            }

            // The glow size is scale x currBoostScale x 0.3, capped at 7. For example, scale 1
            // with currBoostScale 19.4 gives about 5.8. Below 0.5 the glow is dropped. Its alpha
            // is capped at currMaxBlur, while the sprite itself keeps the full colour.
            if (blur)
            {
                bscale = scale * currBoostScale * 0.3f;
                if (bscale > 7)
                {
                    bscale = 7;
                }
                if (bscale < 0.5f)
                {
                    blur = false;
                }
                if (scol.A > currMaxBlur * 255)
                {
                    scol.A = (byte)(currMaxBlur * 255);
                }
            }

            if (blur)
            {
                // Each glow adds (bscale x 128) squared to the frame's area. At the maximum bscale
                // of 7 that is 802,816, so with the default budget nine full-size glows are drawn
                // and the tenth is refused and counted in areadropped.
                if (area < harea)
                {
                    area += (bscale * 128) * (bscale * 128);
                }
                if (area >= harea)
                {
                    blur = false;
                    areadropped++;
                }
            }

            // The glow is drawn unrotated before the sprite, so the sprite sits on top of it.
            if (blur)
            {
                glow.SetColor(scol);
                glow.RenderEx(screenPos.X, screenPos.Y, 0, bscale, bscale);
            }
            sprite.SetColor(scolBig);
            sprite.RenderEx(screenPos.X, screenPos.Y, rot, scale, scale);
            return false;
        }

        /// <summary>
        /// Draws text at a logical position. Its size is the requested scale times gameScale times
        /// fontScale; for example, 1 x 1.25 x 0.7 = 0.875 on a 1280-wide buffer in the 4:3 layout.
        /// </summary>
        public void drawString(string txt, Vector2 pos, float rot, Color col, float scale, bool centered = true, bool centeredY = true, bool dropShadow = true, bool checkOverflow = false, bool rightJustify = false)
        {
            bool shrinking = true;

            Vector2 tpos, spos;
            spos.X = pos.X;
            spos.Y = pos.Y;
            scale *= gameScale;
            spos.X = spos.X * gameScaleX;
            spos.Y = spos.Y * gameScaleY;
            spos.Y = spos.Y + gameWideScreenY;
            scale *= fontScale;
            font.font.SetScale(scale);
            font.font.SetRotation(rot);
            if (shakeTime > 0)
            {
                spos.X = spos.X + shakeOffestX;
                spos.Y = spos.Y + shakeOffestY;
            }
            tpos.X = spos.X;
            tpos.Y = spos.Y;
            // With checkOverflow on, the scale drops by 0.01 per pass until the text's right edge
            // fits inside realWidth minus the scaled safe margin, or until the scale falls below
            // 0.01. Centred text only needs half its measured width to fit right of the position.
            do
            {
                if (checkOverflow)
                {
                    if (scale < 0.01f)
                    {
                        break;
                    }
                    if (centered)
                    {
                        if (tpos.X + (font.MeasureString(txt, scale) / 2) > realWidth - (safeX * gameScaleX))
                        {
                            scale -= 0.01f;
                        }
                        else
                        {
                            shrinking = false;
                        }
                    }
                    else
                    {
                        if (tpos.X + (font.MeasureString(txt, scale)) > realWidth - (safeX * gameScaleX))
                        {
                            scale -= 0.01f;
                        }
                        else
                        {
                            shrinking = false;
                        }
                    }
                }
                else
                {
                    shrinking = false;
                }
            }
            while (shrinking);

            // The final scale is applied again because the shrink loop only changes the local
            // value.
            font.font.SetScale(scale);


            // The text is moved up by half its scaled height, so pos marks its vertical middle.
            tpos.Y = tpos.Y - (font.font.GetHeight() * scale / 2);

            // The shadow is black at the text's alpha, printed 2 pixels down and right first, so
            // the real text covers it. The position is then moved back.
            if (dropShadow)
            {
                float dist = 2;
                Color c1 = Color.Black;
                c1.A = col.A;
                font.font.SetColor(c1);
                tpos.X = tpos.X + dist;
                tpos.Y = tpos.Y + dist;
                if (centered)
                {
                    font.font.printf(tpos.X, tpos.Y, hgeFont.HGETEXT_CENTER, txt);
                }
                else if (rightJustify)
                {
                    font.font.printf(tpos.X, tpos.Y, hgeFont.HGETEXT_RIGHT, txt);
                }
                else
                {
                    font.font.printf(tpos.X, tpos.Y, hgeFont.HGETEXT_LEFT, txt);
                }
                tpos.X = tpos.X - dist;
                tpos.Y = tpos.Y - dist;
            }
            font.font.SetColor(col);
            // Centred alignment wins when both centered and rightJustify are set; otherwise the
            // text is left-aligned.
            if (centered)
            {
                font.font.printf(tpos.X, tpos.Y, hgeFont.HGETEXT_CENTER, txt);
            }
            else if (rightJustify)
            {
                font.font.printf(tpos.X, tpos.Y, hgeFont.HGETEXT_RIGHT, txt);
            }
            else
            {
                font.font.printf(tpos.X, tpos.Y, hgeFont.HGETEXT_LEFT, txt);
            }
        }

        /// <summary>
        /// Scales and shakes like spriteDraw but never culls or glows. A null sprite is ignored.
        /// </summary>
        public void sysSpriteDraw(hgeSprite sprite, Vector2 pos, Color col, float rot, float scale)
        {
            if (sprite == null)
                return;
            Vector2 screenPos;
            screenPos.X = pos.X;
            screenPos.Y = pos.Y;
            screenPos.X = screenPos.X * gameScaleX;
            screenPos.Y = screenPos.Y * gameScaleY;
            screenPos.Y = screenPos.Y + gameWideScreenY;

            scale *= gameScale;
            if (shakeTime > 0)
            {
                screenPos.X = screenPos.X + shakeOffestX;
                screenPos.Y = screenPos.Y + shakeOffestY;
            }
            sprite.SetColor(col);
            sprite.RenderEx(screenPos.X, screenPos.Y, rot, scale, scale);
        }

        /// <summary>
        /// Scale here is a size in logical units per axis. It is multiplied by gameScaleX and
        /// gameScaleY separately rather than by gameScale, so a rectangle tracks the screen's
        /// stretch on both axes.
        /// </summary>
        public void sysSpriteDraw(hgeSprite sprite, Vector2 pos, Color col, float rot, Vector2 scale)
        {
            if (sprite == null)
                return;
            Vector2 screenPos;
            screenPos.X = pos.X;
            screenPos.Y = pos.Y;
            Vector2 screenScale;
            screenScale.X = scale.X;
            screenScale.Y = scale.Y;
            screenPos.X = screenPos.X * gameScaleX;
            screenPos.Y = screenPos.Y * gameScaleY;
            screenPos.Y = screenPos.Y + gameWideScreenY;
            screenScale.X = screenScale.X * gameScaleX;
            screenScale.Y = screenScale.Y * gameScaleY;
            if (shakeTime > 0)
            {
                screenPos.X = screenPos.X + shakeOffestX;
                screenPos.Y = screenPos.Y + shakeOffestY;
            }
            // The hot spot, scaled by the same factors, is added to the position so that pos marks
            // the sprite's top-left corner rather than its hot spot.
            float w, h;
            sprite.GetHotSpot(out w, out h);
            w *= screenScale.X;
            h *= screenScale.Y;
            sprite.SetColor(col);
            sprite.RenderEx(screenPos.X + w, screenPos.Y + h, rot, screenScale.X, screenScale.Y);
        }

        public void sysSpriteDraw(hgeSprite sprite, Vector2 pos, Color col, float rot, float scaleW, float scaleH)
        {
            if (sprite == null)
                return;
            // Widths or heights below one logical unit are not drawn at all.
            if (scaleW < 1)
                return;
            if (scaleH < 1)
                return;
            Vector2 screenPos;
            screenPos.X = pos.X;
            screenPos.Y = pos.Y;
            Vector2 screenScale;
            screenScale.X = scaleW;
            screenScale.Y = scaleH;
            screenPos.X = screenPos.X * gameScaleX;
            screenPos.Y = screenPos.Y * gameScaleY;
            screenPos.Y = screenPos.Y + gameWideScreenY;
            screenScale.X = screenScale.X * gameScaleX;
            screenScale.Y = screenScale.Y * gameScaleY;
            if (shakeTime > 0)
            {
                screenPos.X = screenPos.X + shakeOffestX;
                screenPos.Y = screenPos.Y + shakeOffestY;
            }
            sprite.SetColor(col);
            sprite.RenderEx(screenPos.X, screenPos.Y, rot, screenScale.X, screenScale.Y);
        }

        public void checkError()
        {
        }

        /// <summary>
        /// Loops while keepWaiting stays true, drawing and presenting the scan screen itself
        /// whenever the main Draw is not running. threadAlive is cleared once the loop exits.
        /// </summary>
        public void doWaiting()
        {
            while (keepWaiting)
            {
                if (!mainDrawing)
                {
                    base.GraphicsDevice.Clear(Color.Black);
                    drawWaiting();
                    base.GraphicsDevice.Present();
                }
            }
            threadAlive = false;
        }

        public void drawWaiting()
        {
            Vector2 tmpPos = Vector2.Zero;
            try
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            }
            catch (Exception)
            {
                spriteBatch.End();
                return; // Prevent crash from trying to open graphic device during device lost scenario
            }
            // Input is read here because the normal Update is not driving this screen. Back sets
            // stopScan, which also hides the button bar and changes the message.
            inputMgr.process();
            if (inputMgr.input[0].isBackPressed())
            {
                song.stopScan = true;
            }
            backgroundMgr.process();
            backgroundMgr.draw();
            if (!song.stopScan)
            {
                buttonBarUI.draw();
            }
            spriteBatch.End();
            // A second batch in non-premultiplied mode draws the bars and text over the additive
            // background.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // Three bars slide across a 200-unit band, starting 100 units left of centre. Their
            // size follows a triangle wave on the same phase: at phase 150 the offset is 150 and
            // the size is (100 - 50) / 5 = 10, peaking at 20 when the phase is 100. The phases
            // advance by 2, 3 and 4 per call.
            for (int i = 0; i < 3; i++)
            {
                tmpPos.X = width / 2 - wrapBoarder;
                tmpPos.Y = height / 2 + 170;
                tmpPos.X = tmpPos.X + ((waitAng[i]) % 200);
                float tmpWaitAng = ((waitAng[i]) % 200);
                if (tmpWaitAng > 100)
                {
                    tmpWaitAng = (100 - (tmpWaitAng - 100)) / 5;
                }
                else
                {
                    tmpWaitAng /= 5;
                }
                spriteDraw(null, tmpPos, Color_White, 0, tmpWaitAng, false, Enums.Esprite.Esprite_whitePixel);
                waitAng[i] += 2 + i;
            }
            Color tmpCol = colTitle;
            tmpCol.A = 255;
            tmpPos.X = width / 2;
            tmpPos.Y = height / 2;
            float yy = height2;


            if (song.stopScan)
            {
                drawString("Stopping Scan - Please Wait", new Vector2(width2, yy - 80), 0, tmpCol, 1, true, true, true, false);
            }
            else if (song.currentSource == Enums.SongSource.Xbox)
            {
                drawString("Scanning Music On Xbox HDD", new Vector2(width2, yy - 80), 0, tmpCol, 1, true, true, true, false);
            }
            else
            {
                drawString("Scanning Music From PC", new Vector2(width2, yy - 80), 0, tmpCol, 1, true, true, true, false);
            }
            tmpCol = Color_White;

            // The count line shows only once a total is known. PC scans add the title being read
            // and a note on full or quick scanning.
            if (!song.stopScan)
            {
                if (song.totalSongs > 0)
                {
                    string tmpStr = "(" + song.numReadSongs + "/" + song.totalSongs + ")";
                    drawString(tmpStr, new Vector2(width2, yy), 0, tmpCol, 0.7f, true, true, true, false);
                }
                if (song.fullScan && song.currentSource == Enums.SongSource.PC)
                {
                    drawString(song.readTitle, new Vector2(width2, yy + 40), 0, tmpCol, 0.7f, true, true, true, false);
                }
                if (song.fullScan && song.currentSource == Enums.SongSource.PC)
                {
                    drawString("A full scan is very slow.", new Vector2(width2, yy + 100), 0, tmpCol, 0.5f, true, true, true, false);
                    drawString("You can stop and resume this scan at anytime.  All data will be saved.", new Vector2(width2, yy + 125), 0, tmpCol, 0.5f, true, true, true, false);
                }
                if (!song.fullScan && song.currentSource == Enums.SongSource.PC)
                {
                    drawString("Quick scanning PC data, this should take less than a minute.", new Vector2(width2, yy + 100), 0, tmpCol, 0.5f, true, true, true, false);
                    drawString("A quick scan won't read Album or Artist titles. Perform a full scan if you want this data (But it's very slow)", new Vector2(width2, yy + 125), 0, tmpCol, 0.5f, true, true, true, false);
                }
                if (song.currentSource == Enums.SongSource.Xbox)
                {
                    drawString("Scanning music on your Xbox. This shouldn't take long.", new Vector2(width2, yy + 100), 0, tmpCol, 0.5f, true, true, true, false);
                }
            }
            spriteBatch.End();
        }

        public void error(string msg)
        {
        }

        /// <summary>
        /// The error mode applies at once. Every other mode goes through transitionUI, so gameMode
        /// keeps its old value until the transition switches it.
        /// </summary>
        public void setGameMode(Enums.EgameMode mode)
        {
            if (mode == Enums.EgameMode.EgameMode_Error)
            {
                midTransitionSetGameMode(mode);
                return;
            }
            transitionUI.startTransition(mode);
        }

        /// <summary>
        /// Assigns the mode, clears spot effects and the button bar, and recomputes the screen
        /// scaling on every switch before opening the new screen. Modes without a case here only
        /// change gameMode.
        /// </summary>
        public void midTransitionSetGameMode(Enums.EgameMode mode)
        {
            gameMode = mode;
            spotEffectMgr.clearSpotEffects();
            buttonBarUI.clear();
            setWideScreen();
            Enums.EgameMode dm = mode;
            switch (dm)
            {
                case Enums.EgameMode.EgameMode_PressStart:
                    pressStartUI.openPressStartScreen();
                    break;
                case Enums.EgameMode.EgameMode_PressStart2:
                    pressStartUI2.openPressStart2Screen();
                    break;
                case Enums.EgameMode.EgameMode_MainMenu:
                    mainMenuUI.openMainMenu();
                    break;
                case Enums.EgameMode.EgameMode_SelectMusic:
                    musicSelectUI.openMusicSelectMenu();
                    break;
                case Enums.EgameMode.EgameMode_Playing:
                    pauseOnlineUI.close();
                    backgroundMgr.setBlack();
                    HUDMgr.openHUD();
                    break;
                case Enums.EgameMode.EgameMode_GameOver:
                    gameOverUI.openGameOver();
                    break;
                case Enums.EgameMode.EgameMode_GameOverSurvival:
                    gameOverSurvivalUI.openGameOver();
                    break;
                case Enums.EgameMode.EgameMode_GameOverBossRush:
                    gameOverBossRushUI.openGameOver();
                    break;
                case Enums.EgameMode.EgameMode_Paused:
                    pauseMenuUI.openPauseMenu();
                    break;
                case Enums.EgameMode.EgameMode_Intro:
                    introUI.openIntroScreen();
                    break;
                case Enums.EgameMode.EgameMode_Tutorial:
                    tutorialUI.openTutorialScreen();
                    break;
                case Enums.EgameMode.EgameMode_Stats:
                    statsUI.openStatsScreen();
                    break;
                case Enums.EgameMode.EgameMode_Achievements:
                    achievementsUI.openAchievementsScreen();
                    break;
                case Enums.EgameMode.EgameMode_Error:
                    errorUI.openErrorUI();
                    break;
                case Enums.EgameMode.EgameMode_Credits:
                    creditsUI.openCreditsScreen();
                    break;
                case Enums.EgameMode.EgameMode_Confirm:
                    confirmUI.openConfirmUI();
                    break;
                case Enums.EgameMode.EgameMode_Exit:
                    exitUI.openExitScreen();
                    break;
                case Enums.EgameMode.EgameMode_MivaVex:
                    mivaVexUI.openMivaVexScreen();
                    break;
                case Enums.EgameMode.EgameMode_Rank:
                    rankUI.openRankScreen();
                    break;
                case Enums.EgameMode.EgameMode_Options:
                    optionsUI.openOptionsScreen();
                    break;
                case Enums.EgameMode.EgameMode_OptionsMenu:
                    optionsMenuUI.openOptionsScreen();
                    break;
                case Enums.EgameMode.EgameMode_OptionsRez:
                    optionsRezUI.openOptionsScreen();
                    break;
                case Enums.EgameMode.EgameMode_Difficulty:
                    difficultyUI.openDifficultyScreen();
                    break;
                case Enums.EgameMode.EgameMode_PerkUnlock:
                    perkUnlockUI.openPerkUnlockScreen();
                    break;
                case Enums.EgameMode.EgameMode_PerkShop:
                    perkShopUI.openScreen();
                    break;
                case Enums.EgameMode.EgameMode_LobbyStart:
                    lobbyStartUI.openLobbyStartScreen();
                    break;
                case Enums.EgameMode.EgameMode_LobbyList:
                    lobbyListUI.openLobbyListScreen();
                    break;
                case Enums.EgameMode.EgameMode_LobbyRoom:
                    lobbyRoomUI.openLobbyRoomScreen();
                    break;
                case Enums.EgameMode.EgameMode_GameSettings:
                    gameSettingsUI.openScreen();
                    break;
                case Enums.EgameMode.EgameMode_GameType:
                    gameTypeUI.openScreen();
                    break;
                case Enums.EgameMode.EgameMode_Indexing:
                    indexingUI.openScreen();
                    break;
                case Enums.EgameMode.EgameMode_XboxTest:
                    xboxTestUI.openXboxTestScreen();
                    break;
                case Enums.EgameMode.EgameMode_UnlockGoldShip:
                    unlockGoldShipUI.open();
                    break;
                case Enums.EgameMode.EgameMode_Diagnostic:
                    diagnositcUI.openScreen();
                    break;
            }
        }

        public void startIntro()
        {
            setGameMode(Enums.EgameMode.EgameMode_Intro);
        }

        /// <summary>
        /// The mode switch only starts the transition; ships are reset right away.
        /// </summary>
        public void startGame()
        {
            int i;
            int goodieBagsRequested = 0;
            setGameMode(Enums.EgameMode.EgameMode_Playing);
            shipMgr.reset();
            // The larger goodie-bag perk of the two online slots decides the count. Each bag drops
            // pickups as if a super boss had died at a random point at least 200 units inside
            // every edge; for example, x falls in 200 to 1080 at a width of 1280.
            goodieBagsRequested = (int)perkMgr.getPerkBonus(perkMgr.getOnlineIdx(0), Enums.Eperk.Eperk_GoodieBag);
            goodieBagsRequested = Math.Max(goodieBagsRequested, (int)perkMgr.getPerkBonus(perkMgr.getOnlineIdx(1), Enums.Eperk.Eperk_GoodieBag));
            Vector2 p = Vector2.Zero;
            for (i = 0; i < goodieBagsRequested; i++)
            {
                p.X = 200 + (float)this.rand.NextDouble() * (width - 400);
                p.Y = 200 + (float)this.rand.NextDouble() * (height - 400);
                this.multiplierMgr.shipKilled(p, Enums.EshipType.EshipType_SuperBoss, true);
            }
        }

        TimeSpan tSpan;
        /// <summary>
        /// Hours appear only when incHours is set, as in "1h 02m 03s". Otherwise the result is
        /// minutes and seconds only, so 3723 s becomes "02:03".
        /// </summary>
        public void convertTimeToString(float t, out string txt, int stringSize, bool incHours = false)
        {
            tSpan = TimeSpan.FromSeconds(t);
            if (tSpan.Hours > 0)
            {
                if (incHours)
                {
                    txt = tSpan.Hours + "h " + string.Format("{0:00}", tSpan.Minutes) + "m " + string.Format("{0:00}", tSpan.Seconds) + "s";
                }
                else
                {
                    txt = string.Format("{0:00}", tSpan.Minutes) + ":" + string.Format("{0:00}", tSpan.Seconds);
                }
            }
            else
            {
                txt = string.Format("{0:00}", tSpan.Minutes) + ":" + string.Format("{0:00}", tSpan.Seconds);
            }
        }
        /// <summary>
        /// Parses the number and reformats it with group separators and no decimals, using the
        /// current culture; for example, "1234567" becomes "1,234,567" in English cultures. Text
        /// that is not a number makes double.Parse throw.
        /// </summary>
        public void convertNumToScore(ref string txt)
        {
            double i = double.Parse(txt);
            txt = string.Format("{0:n0}", i);
        }

        public void doMotionBlur(Vector2 pos, float speed)
        {
            // The blur timer restarts at 1 and is drained at twice the given speed; see Update.
            motionBlurTimer = 1;
            motionBlurPos = pos;
            motionBlurSpeed = speed * 2;
        }

        public void doScreenShake(float time)
        {
            // Shake time is multiplied by the larger of 1 and intensity x 0.1, so only an
            // intensity above 10 lengthens it. A shorter shake never cuts a longer one that is
            // still running.
            time *= System.Math.Max(1, (currIntensity * 0.1f));
            if (time > shakeTime)
            {
                shakeTime = time;
            }
        }

        public void drawSafeArea()
        {
        }

        /// <summary>
        /// In coop both ship slots must be dying; otherwise only slot 0 counts.
        /// </summary>
        public bool areBothPlayersDying()
        {
            if (coop)
            {
                if (shipMgr.ship[0].isDying && shipMgr.ship[1].isDying)
                {
                    return true;
                }
            }
            else
            {
                if (shipMgr.ship[0].isDying)
                {
                    return true;
                }
            }
            return false;
        }

        public bool isEitherPlayersDying()
        {
            if (coop)
            {
                if (shipMgr.ship[0].isDying || shipMgr.ship[1].isDying)
                {
                    return true;
                }
            }
            else
            {
                if (shipMgr.ship[0].isDying)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A dying ship counts as invincible, as does one with invincibility time left. In coop
        /// either slot qualifies.
        /// </summary>
        public bool isEitherPlayerInvincible()
        {
            if (coop)
            {
                if (shipMgr.ship[0].isDying || shipMgr.ship[0].invincibleTimer > 0)
                {
                    return true;
                }
                if (shipMgr.ship[1].isDying || shipMgr.ship[1].invincibleTimer > 0)
                {
                    return true;
                }
            }
            else
            {
                if (shipMgr.ship[0].isDying || shipMgr.ship[0].invincibleTimer > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A player is out only with zero lives left while the ship is also dying.
        /// </summary>
        public bool isPlayerDead(int idx)
        {
            if (gameMgr.getCurrNumLives(idx) == 0 && shipMgr.ship[idx].isDying)
            {
                return true;
            }
            return false;
        }

        public void setHacks()
        {
        }

        public void MessageBox(int n, string msg1, string msg2, int flags)
        {
        }

        public void stringrev(string txt)
        {
        }

        /// <summary>
        /// Drops the oldest of 50 entries by shifting each one down a slot, then writes the newest
        /// into slot 49. Nothing happens unless writeDebug is set.
        /// </summary>
        public void debugMsg(string textIn)
        {
            if (!writeDebug)
            {
                return;
            }
            for (int i = 1; i < 50; i++)
            {
                debugMsgList[i - 1] = debugMsgList[i];
            }
            debugMsgList[49] = textIn;
        }

        /// <summary>
        /// Same 50-slot shift as debugMsg, for the packet log.
        /// </summary>
        public void debugPacket(string textIn)
        {
            if (!writeDebug)
            {
                return;
            }
            for (int i = 1; i < 50; i++)
            {
                debugPacketList[i - 1] = debugPacketList[i];
            }
            debugPacketList[49] = textIn;
        }

        public void setWideScreen()
        {
            // An aspect ratio below 1.4 picks the 4:3 layout, anything else 16:9. For example,
            // 1280x720 (1.78) gives 16:9 with scale 1, and 1280x1024 (1.25) gives 4:3 with x scale
            // 1.25 and y scale 1.333, a stretched picture.
            float ratio = realWidth / (float)realHeight;
            if (ratio < 1.4)
            {
                set4by3();
            }
            else
            {
                set16by9();
            }
            gameScaleX2ndScreen = gameScaleX;
            gameScaleY2ndScreen = gameScaleY;
        }

        public void set4by3()
        {
            // Sets widescreen to false first, so the check below always takes the 4:3 branch.
            // gameScale follows the width ratio only, and no letterbox offset is used.
            widescreen = false;
            gameScaleVel = 1.0f;
            gameScale = (realWidth / SCREEN_WIDTH_4x3);
            gameScaleX = (realWidth / SCREEN_WIDTH_4x3);
            gameScaleY = (realHeight / SCREEN_HEIGHT_4x3);
            gameWideScreenY = 0;
            if (widescreen == true)
            {
                width = ((int)(SCREEN_WIDTH_16x9));
                height = ((int)(SCREEN_HEIGHT_16x9));
                width2 = (SCREEN_WIDTH_16x9 / 2);
                height2 = (SCREEN_HEIGHT_16x9 / 2);
            }
            else
            {
                width = ((int)(SCREEN_WIDTH_4x3));
                height = ((int)(SCREEN_HEIGHT_4x3));
                width2 = (SCREEN_WIDTH_4x3 / 2);
                height2 = (SCREEN_HEIGHT_4x3 / 2);
            }
            gameScaleX2ndScreen = gameScaleX;
            gameScaleY2ndScreen = gameScaleY;
        }

        public void set16by9()
        {
            // Sets widescreen to true first, so the check below always takes the 16:9 branch. Each
            // axis scales on its own and no letterbox offset is used.
            widescreen = true;
            gameScaleVel = 1.0f;
            gameScale = (realWidth / SCREEN_WIDTH_16x9);
            gameScaleX = (realWidth / SCREEN_WIDTH_16x9);
            gameScaleY = (realHeight / SCREEN_HEIGHT_16x9);
            gameWideScreenY = 0;
            if (widescreen == true)
            {
                width = ((int)(SCREEN_WIDTH_16x9));
                height = ((int)(SCREEN_HEIGHT_16x9));
                width2 = (SCREEN_WIDTH_16x9 / 2);
                height2 = (SCREEN_HEIGHT_16x9 / 2);
            }
            else
            {
                width = ((int)(SCREEN_WIDTH_4x3));
                height = ((int)(SCREEN_HEIGHT_4x3));
                width2 = (SCREEN_WIDTH_4x3 / 2);
                height2 = (SCREEN_HEIGHT_4x3 / 2);
            }
            gameScaleX2ndScreen = gameScaleX;
            gameScaleY2ndScreen = gameScaleY;
        }

        public void setSimulated16by9()
        {
            // Scales both axes by the width ratio and centres the picture vertically. For example,
            // a 1024x768 buffer gives scale 0.8, a picture 576 pixels tall, and an offset of (768
            // - 576) / 2 = 96.
            widescreen = true;
            gameScaleVel = 1.0f;
            gameScale = (realWidth / SCREEN_WIDTH_16x9);
            gameScaleX = (realWidth / SCREEN_WIDTH_16x9);
            gameScaleY = gameScaleX;
            gameWideScreenY = (realHeight - ((SCREEN_HEIGHT_16x9) * gameScaleY)) / 2;
            if (widescreen == true)
            {
                width = ((int)(SCREEN_WIDTH_16x9));
                height = ((int)(SCREEN_HEIGHT_16x9));
                width2 = (SCREEN_WIDTH_16x9 / 2);
                height2 = (SCREEN_HEIGHT_16x9 / 2);
            }
            else
            {
                width = ((int)(SCREEN_WIDTH_4x3));
                height = ((int)(SCREEN_HEIGHT_4x3));
                width2 = (SCREEN_WIDTH_4x3 / 2);
                height2 = (SCREEN_HEIGHT_4x3 / 2);
            }
            gameScaleX2ndScreen = gameScaleX;
            gameScaleY2ndScreen = gameScaleY;
        }

        public void setAirPlay16by9()
        {
            // Uses its own 16:9 constants and always sets the logical size from them. It does not
            // refresh the second-screen scales.
            widescreen = true;
            gameScaleVel = 1.0f;
            gameScale = (realWidth / SCREEN_WIDTH_AIRPLAY_16x9);
            gameScaleX = (realWidth / SCREEN_WIDTH_AIRPLAY_16x9);
            gameScaleY = (realHeight / SCREEN_HEIGHT_AIRPLAY_16x9);
            gameWideScreenY = (realHeight - ((SCREEN_HEIGHT_AIRPLAY_16x9) * gameScaleY)) / 2;
            width = ((int)(SCREEN_WIDTH_AIRPLAY_16x9));
            height = ((int)(SCREEN_HEIGHT_AIRPLAY_16x9));
            width2 = (SCREEN_WIDTH_AIRPLAY_16x9 / 2);
            height2 = (SCREEN_HEIGHT_AIRPLAY_16x9 / 2);
        }

        public void checkForHacks()
        {
        }

        public float cos(float ang)
        {
            // Truncating the table index toward zero loses precision: any angle between -0.00126
            // and 0.00126 maps to entry 0. Negative indexes are wrapped up by whole turns; for
            // example, -π/2 gives -1250, then 3750, a sine of -1.
            int ind = (int)(((ang * sinTableNum) / (2 * System.Math.PI)));
            while (ind < 0)
            {
                ind += sinTableNum;
            }
            ind = ind % sinTableNum;
            return cosTable[ind];
        }

        public float sin(float ang)
        {
            int ind = (int)(((ang * sinTableNum) / (2 * System.Math.PI)));
            while (ind < 0)
            {
                ind += sinTableNum;
            }
            ind = ind % sinTableNum;
            return sinTable[ind];
        }

        public bool PS3checkDRM()
        {
            return false;
        }

        public void showPS3memFree()
        {
        }

        /// <summary>
        /// Atan2 is given x first, so the angle is measured from the +Y axis toward +X. For
        /// example, (0, 1) gives 0 and (1, 0) gives π/2.
        /// </summary>
        public static float Angle(Vector2 vec)
        {
            return (float)Math.Atan2(vec.X, vec.Y);
        }

        public void checkBlendMode(BlendState mode)
        {
            // Changing the blend state ends the batch, which flushes the sprites queued so far,
            // and begins it again. Nothing happens if the state is unchanged.
            if (currentBlendState != mode)
            {
                spriteBatch.End();
                spriteBatch.Begin(SpriteSortMode.Deferred, mode);
                currentBlendState = mode;
            }
        }

        public void addative()
        {
        }

        public void alphaBlend()
        {
        }



        /// <summary>
        /// Looks up the gamer on player slot 0 and reports their online sign-in. The result is
        /// false when nobody is signed in on that slot.
        /// </summary>
        public bool isSignedIntoLive()
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (gamer.PlayerIndex == playerIndex[0])
                {
                    return gamer.IsSignedInToLive;
                }
            }
            return false;
        }

        /// <summary>
        /// Same slot-0 lookup; reports whether that gamer may join online sessions.
        /// </summary>
        public bool canPlayOnline()
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (gamer.PlayerIndex == playerIndex[0])
                {
                    return gamer.Privileges.AllowOnlineSessions;
                }
            }
            return false;
        }

        public static String TimeSpanToString(TimeSpan time)
        {
            // Ticks become a DateTime and only minutes and seconds are printed, so 1h 05m 07s
            // shows as "05:07". A negative TimeSpan makes the DateTime constructor throw.
            DateTime start = new DateTime(time.Ticks);
            return start.ToString("mm:ss");
        }

        /// <summary>
        /// Returns the slot-0 gamertag, or a placeholder text when no gamer is signed in on that
        /// slot.
        /// </summary>
        public String getGamertag()
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (gamer.PlayerIndex == playerIndex[0])
                {
                    return gamer.Gamertag;
                }
            }
            return "[NO SIGNED IN]";
        }
    }
}
