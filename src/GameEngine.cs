using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Physics.Platform;
using Microsoft.Xna.Framework.Media;

namespace Physics
{
    /// <summary>
    /// The main class of the game, which a lot of other things in the program key off of
    /// </summary>
    public class GameEngine : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Constant for how long the Zep death animation of sorts plays out before the scene changes
        /// </summary>
        private const int COUNTDOWN = 90;
        /// <summary>
        /// Constant for how long the text for the different levels stays up
        /// </summary>
        private const int LOAD_TIME = 40;
        /// <summary>
        /// Constant for how long the cutscenes play out between scenes before moving on to the next one
        /// </summary>
        private const int NEXT_SCENE = 480;
        /// <summary>
        /// The current countdown of the Zep death
        /// </summary>
        private int countdown;
        /// <summary>
        /// Gap between the different level select menu buttons
        /// </summary>
        int buttonGap = 100;
        /// <summary>
        /// Size of a single level select menu button, before being scaled
        /// </summary>
        Vector2 buttonSize = new Vector2(50, 50);
        /// <summary>
        /// The canvas object controlling the graphics in this game
        /// </summary>
        protected static GameCanvas canvas;
        /// <summary>
        /// The list of levels that are currently unlocked and playable by the player
        /// </summary>
        List<int> UnlockedLevels = new List<int>();
        /// <summary>
        /// Texture for the victory banner shown on the success screen
        /// </summary>
        Texture2D victory;
        /// <summary>
        /// Texture for the flash animation appearing in the Zep death
        /// </summary>
        Texture2D failure;
        /// <summary>
        /// Texture of the Zep shown on the success screen
        /// </summary>
        Texture2D yayZep;
        /// <summary>
        /// Texture for the background image for the Pause menu
        /// </summary>
        Texture2D pauseTexture;
        /// <summary>
        /// Texture for the button to open the options menu, which appears only when paused
        /// </summary>
        Texture2D menuButton;
        /// <summary>
        /// Texture for the icon that appears next to the volume meter on the pause screen
        /// </summary>
        Texture2D soundIcon;
        /// <summary>
        /// Texture for the icon next to the music meter on the pause screen
        /// </summary>
        Texture2D musicIcon;
        /// <summary>
        /// Texture for the left arrow on the pause screen, used to decrease volume
        /// </summary>
        Texture2D leftArrow;
        /// <summary>
        /// Texture for the right arrow on the pause screen, used to increase volume
        /// </summary>
        Texture2D rightArrow;
        /// <summary>
        /// Texture for the Start button on the main menu
        /// </summary>
        Texture2D startButton;
        /// <summary>
        /// Texture for the Editor button on the main menu
        /// </summary>
        Texture2D editButton;
        /// <summary>
        /// Texture for the Level select button on the main menu
        /// </summary>
        Texture2D LevelSelect;
        /// <summary>
        /// Texture for the background of the level selection menu page
        /// </summary>
        Texture2D SelectionBack;
        /// <summary>
        /// Texture for the button to go back to the main menu on the level select page
        /// </summary>
        Texture2D LevelBack;
        /// <summary>
        /// Texture for the head of the boxs the level select numbers are on on the level select page
        /// </summary>
        Texture2D Level1Head;
        /// <summary>
        /// Texture for the head of the boxs the level select numbers are on on the level select page
        /// </summary>
        Texture2D Level2Head;
        /// <summary>
        /// Texture for the head of the boxs the level select numbers are on on the level select page
        /// </summary>
        Texture2D Level3Head;
        /// <summary>
        /// Texture for the buttons the player can press to choose which level they play. Different textures for each level
        /// </summary>
        Texture2D Level1, Level2, Level3, Level4, Level5, Level6, Level7, Level8, Level9, Level10, Level11, Level12, Level13, Level14, Level15;
        /// <summary>
        /// Texture for the background image and the level text of the loading screen when changing levels
        /// </summary>
        Texture2D level0, levelText;
        /// <summary>
        /// Texture for a scale meter
        /// </summary>
        Texture2D scaleTimes;
        /// <summary>
        /// Texture for the Zep logo on the main menu
        /// </summary>
        Texture2D zepT;
        /// <summary>
        /// Texture for a blank image used for the transition between different cutscenes
        /// </summary>
        Texture2D blankTransition;
        /// <summary>
        /// Texture for the cutscene objects for the Zep launch
        /// </summary>
        Texture2D opening1_1, opening1_2, opening1_3, opening1_4;
        /// <summary>
        /// Texture for the cutscene objects used in the Zep launch
        /// </summary>
        Texture2D opening2_1, opening2_2, opening2_3, opening2_4;
        /// <summary>
        /// Texture for the cutscene objects used in the Zep launch
        /// </summary>
        Texture2D opening3_1, opening3_2, opening3_3;
        /// <summary>
        /// Texture for the cutsceneobjects used in the cutscene between the first and second sets of levels
        /// </summary>
        Texture2D forestCaveTransition_1, forestCaveTransition_2, forestCaveTransition_3, forestCaveTransition_4;
        /// <summary>
        /// Texture for the cutsceneobjects used in the cutscene between the second and third sets of levels
        /// </summary>
        Texture2D caveMountainTransition_1, caveMountainTransition_2, caveMountainTransition_3, caveMountainTransition_4;
        /// <summary>
        /// Texture for the cutscene used for the end of the game
        /// </summary>
        Texture2D ending0;
        /// <summary>
        /// Texture for the cutscene objects used in the end the game
        /// </summary>
        Texture2D ending1_1, ending1_2, ending1_3, ending1_4;
        /// <summary>
        /// Texture for the cutscene objects used in the end the game
        /// </summary>
        Texture2D ending2_1, ending2_2, ending2_3, ending2_4;
        /// <summary>
        /// Current cutscene layers being shown to the player
        /// </summary>
        Texture2D currentScene1, currentScene2, currentScene3, currentScene4;
        /// <summary>
        /// Constant the holds the zoom for the player when playing for all the levels with a potenially variable sizes
        /// </summary>
        protected static float playZoom = 1.75f;
        /// <summary>
        /// The Main Data Controller used to load the content for the game
        /// </summary>
        protected ContentManager content;
        /// <summary>
        /// Controller that holds input from the player and passes it to the rest of the game to act on
        /// </summary>
        protected MainInputController inputController;
        /// <summary>
        /// The current world being played on by the player
        /// </summary>
        protected WorldController currentWorld;
        /// <summary>
        /// Scene object to declare what current portion of the program the player is currently run through
        /// </summary>
        private GameState gameState;
        /// <summary>
        /// Rectangle holding the dimensions for drawing the Zep logo on the menu screen
        /// </summary>
        private Rectangle zep;
        /// <summary>
        /// Rectangle holding the dimensions for drawing the Start button on the main menu
        /// </summary>
        private Rectangle start;
        /// <summary>
        /// Rectangle holding the dimensions for drawing the Edit button on the main menu
        /// </summary>
        private Rectangle editor;
        /// <summary>
        /// Rectangle holding the dimensions for drawing the menu button on the pause menu
        /// </summary>
        private Rectangle menu;
        /// <summary>
        /// Rectangle holding the dimensions for drawing the Level Selection button
        /// </summary>
        private Rectangle levelSelect;
        /// <summary>
        /// Rectangle holding the dimensions for drawing the back button on the level selection screen
        /// </summary>
        private Rectangle levelBack;
        /// <summary>
        /// Rectangle holding the dimensions for drawing the three head backgrounds for the level select buttons on the level select screen
        /// </summary>
        private Rectangle level1head, level2head, level3head;
        /// <summary>
        /// Rectangle holding the dimensions for drawing the Level buttons on the level select screen
        /// </summary>
        private Rectangle level1, level2, level3, level4, level5, level6, level7, level8, level9, level10, level11, level12, level13, level14, level15;
        /// <summary>
        /// Rectangle holding the dimensions for drawing the background of the level loading screens (all black)
        /// </summary>
        private Rectangle levelBlack;
        /// <summary>
        /// Rectangle holding the dimensions for drawing the image with words on the level loading screen
        /// </summary>
        private Rectangle levelWords;
        /// <summary>
        /// Rectangle holding the dimensions for drawing the background image in the main menu that scrolls
        /// </summary>
        private Rectangle menuZepR;
        /// <summary>
        /// Rectangle holding the dimensions for drawing the background image in the main menu that moves faster as an overlay to the main background image
        /// </summary>
        private Rectangle menuBushR;
        /// <summary>
        /// Phases used to animate the moving background images in the main menu
        /// </summary>
        private float menuZepY, menuBushY;
        /// <summary>
        /// Rectangles for the icons, meters and buttons on the pause menu
        /// </summary>
        private Rectangle musicI, soundI, musicL, musicR, soundL, soundR;
        /// <summary>
        /// Rectangle holding the dimensions for drawing the credits on the main menu
        /// </summary>
        private Rectangle creditsR;
        /// <summary>
        /// Rectangles for the background images on the level select screen for each set of numbers
        /// </summary>
        private Rectangle selectBack1, selectBack2, selectBack3;
        /// <summary>
        /// Variables for the status of whether or not the game is pausing things, or whther any menu is displayed
        /// </summary>
        private bool paused, scrollMenu, scrollStart, scrollEdit, scrollLevelSelect, scrollBack, scrollLevel1, scrollLevel2, scrollLevel3, scrollLevel4, scrollLevel5, scrollLevel6, scrollLevel7, scrollLevel8, scrollLevel9, scrollLevel10, scrollLevel11, scrollLevel12, scrollLevel13, scrollLevel14, scrollLevel15, scrollmusicL,
            scrollmusicR, scrollsoundL, scrollsoundR, scrollAll;
        /// <summary>
        /// Holder for how long the level screen has been shown for
        /// </summary>
        private int loading;
        /// <summary>
        /// Holder for how long to show the currently sceene before moving on to the next one
        /// </summary>
        private int cutsceneTimer, sceneFrame;
        /// <summary>
        /// Rectangles for the four layers used in the cutscenes
        /// </summary>
        private Rectangle sceneLayer1, sceneLayer2, sceneLayer3, sceneLayer4;
        /// <summary>
        /// Offsets used to create the moving effect on the cutscene images for aesthetic pleasure.
        /// </summary>
        private float layerOffset2, layerOffset3, layerOffset4;
        /// <summary>
        /// The get property for the width of the canvas
        /// </summary>
        public static int CanvasWidth { get { return canvas.Width; } }
        /// <summary>
        /// The get property for the height of the canvas
        /// </summary>
        public static int CanvasHeight { get { return canvas.Height; } }
        public static int Cue { get; }
        Song song;
        SoundEffect hoverSound;
        bool playonce;
        bool showCredits;

        /// <summary>
        /// Constructor for the GameEngine call
        /// </summary>
        public GameEngine()
        {
            // The ContentManager is built from the game's service container and must exist before
            // GameCanvas or LoadContent use it.
            content = new ContentManager(Services);
            content.RootDirectory = "Content";
            canvas = new GameCanvas(this);
        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        protected override void Initialize()
        {
            Window.Title = "ZEP";

            gameState = GameState.Menu;

            // The canvas must be initialized before the layout below, because every rectangle
            // reads canvas.Width and canvas.Height.
            canvas.Initialize(this);

            // Initialize portions of lvl select screen and menu screen
            menuZepR = new Rectangle(0, 0, canvas.Width, canvas.Height);
            menuBushR = new Rectangle(0, 0, canvas.Width, canvas.Height);
            // The menu layout is fixed-offset from the canvas centre, so it assumes a canvas wide
            // enough for a left edge at centre −580.
            zep = new Rectangle(canvas.Width / 2 - 540, canvas.Height / 2 - 300, 420,
                200);
            start = new Rectangle(canvas.Width / 2 - 470, canvas.Height / 2 - 70, 250,
                100);
            levelSelect = new Rectangle(canvas.Width / 2 - 470, canvas.Height / 2 + 50, 
                250, 100);
            editor = new Rectangle(canvas.Width / 2 - 470, canvas.Height / 2 + 170, 250, 
                100);
            creditsR = new Rectangle(canvas.Width / 2 - 20, 20, 600, 680);

            // Settings icon+buttons
            int iconY = 40;
            // The music row sits 60 px below the sound row, matching the meter rows drawn at +50
            // and +110.
            int lowericonY = 100;
            int centerXOffsetL = -140;
            int centerXOffsetR = -80;
            int centerXOffset = 100;
            // The icons and arrows are 40 px squares.
            soundI = new Rectangle(canvas.Width / 2 + centerXOffsetL, canvas.Height / 2 + iconY, 40, 40);
            musicI = new Rectangle(canvas.Width / 2  + centerXOffsetL, canvas.Height / 2 + lowericonY, 40, 40);
            soundL = new Rectangle(canvas.Width / 2 + centerXOffsetR, canvas.Height / 2 + iconY, 40, 40);
            soundR = new Rectangle(canvas.Width / 2 + centerXOffset, canvas.Height / 2 + iconY, 40, 40);
            musicL = new Rectangle(canvas.Width / 2 + centerXOffsetR, canvas.Height / 2 + lowericonY, 40, 40);
            musicR = new Rectangle(canvas.Width / 2 + centerXOffset, canvas.Height / 2 + lowericonY, 40, 40);

            // Level Selection screen
            selectBack1 = new Rectangle(canvas.Width / 2 - 370, canvas.Height / 2 - 320, (int)buttonSize.X * 10, (int)buttonSize.Y * 2);
            selectBack2 = new Rectangle(canvas.Width / 2 - 370, canvas.Height / 2 - 125, (int)buttonSize.X * 10, (int)buttonSize.Y * 2);
            selectBack3 = new Rectangle(canvas.Width / 2 - 370, canvas.Height / 2 + 75, (int)buttonSize.X * 10, (int)buttonSize.Y * 2);
            levelBack = new Rectangle(canvas.Width / 2 - 580, canvas.Height / 2 + 270, 125, 55);
            level1head = new Rectangle(canvas.Width / 2 - 500, canvas.Height / 2 - 325,(int)(buttonSize.X*2),(int)(buttonSize.Y*2));
            level2head = new Rectangle(canvas.Width / 2 - 500, canvas.Height / 2 - 130,(int)(buttonSize.X*2),(int)(buttonSize.Y*2));
            level3head = new Rectangle(canvas.Width / 2 - 500, canvas.Height / 2 + 70,(int)(buttonSize.X*2),(int)(buttonSize.Y*2));
            // Each row starts 350 px left of centre and steps buttonGap (100) to the right. With
            // 50 px buttons, the five buttons sit at −350, −250, −150, −50 and +50, leaving 50 px
            // gaps.
            level1 = new Rectangle(canvas.Width / 2 - 350, canvas.Height / 2 - 300, (int)buttonSize.X, (int)buttonSize.Y);
            level2 = new Rectangle(level1.X + buttonGap, level1.Y, (int)buttonSize.X, (int)buttonSize.Y);
            level3 = new Rectangle(level2.X + buttonGap, level1.Y, (int)buttonSize.X, (int)buttonSize.Y);
            level4 = new Rectangle(level3.X + buttonGap, level1.Y, (int)buttonSize.X, (int)buttonSize.Y);
            level5 = new Rectangle(level4.X + buttonGap, level1.Y, (int)buttonSize.X, (int)buttonSize.Y);
            level6 = new Rectangle(canvas.Width / 2 - 350, canvas.Height / 2 - 100, (int)buttonSize.X, (int)buttonSize.Y);
            level7 = new Rectangle(level6.X + buttonGap, level6.Y, (int)buttonSize.X, (int)buttonSize.Y);
            level8 = new Rectangle(level7.X + buttonGap, level6.Y, (int)buttonSize.X, (int)buttonSize.Y);
            level9 = new Rectangle(level8.X + buttonGap, level6.Y, (int)buttonSize.X, (int)buttonSize.Y);
            level10 = new Rectangle(level9.X + buttonGap, level6.Y, (int)buttonSize.X, (int)buttonSize.Y);
            level11 = new Rectangle(canvas.Width / 2 - 350, canvas.Height / 2 + 100, (int)buttonSize.X, (int)buttonSize.Y);
            level12 = new Rectangle(level11.X + buttonGap, level11.Y, (int)buttonSize.X, (int)buttonSize.Y);
            level13 = new Rectangle(level12.X + buttonGap, level11.Y, (int)buttonSize.X, (int)buttonSize.Y);
            level14 = new Rectangle(level13.X + buttonGap, level11.Y, (int)buttonSize.X, (int)buttonSize.Y);
            level15 = new Rectangle(level14.X + buttonGap, level11.Y, (int)buttonSize.X, (int)buttonSize.Y);
            
            // Pause menu
            menu = new Rectangle(canvas.Width / 2 - 140, canvas.Height / 2 - 50, 280, 55);

            // Level Loading screen
            levelBlack = new Rectangle(0, 0, CanvasWidth, CanvasHeight);
            levelWords = new Rectangle(canvas.Width / 2 - 140, canvas.Height / 2 - 50, 400, 100);
            
            // Cutscenes
            sceneLayer1 = new Rectangle(0, 0, canvas.Width, canvas.Height);
            sceneLayer2 = new Rectangle(0, 0, canvas.Width, canvas.Height);
            sceneLayer3 = new Rectangle(0, 0, canvas.Width, canvas.Height);
            sceneLayer4 = new Rectangle(0, 0, canvas.Width, canvas.Height);

            //unlocks first level
            UnlockedLevels.Add(1);

            inputController = new MainInputController();
            currentWorld = null;
            paused = false;

            // base.Initialize triggers LoadContent, so everything LoadContent relies on is created
            // before this call.
            base.Initialize();
        }

        /// <summary>
        /// Loads in all of the textures of the different graphical abjects used in the game
        /// </summary>
        protected override void LoadContent()
        {
            canvas.LoadContent(content);
            victory = content.Load<Texture2D>("Shared\\victory");
            failure = content.Load<Texture2D>("Shared\\failure");
            pauseTexture = content.Load<Texture2D>("Shared\\pause");
            yayZep = content.Load<Texture2D>("Shared\\WinScreen");
            credits = content.Load<Texture2D>("Platform\\credits");
            menuZep = content.Load<Texture2D>("Backgrounds\\Menu3");
            menuBush = content.Load<Texture2D>("Backgrounds\\Menu2");
            zepT = content.Load<Texture2D>("Platform\\Zep");
            startButton = content.Load<Texture2D>("Platform\\Startbutton");
            editButton = content.Load<Texture2D>("Platform\\Editbutton");
            menuButton = content.Load<Texture2D>("Platform\\Menubutton");
            musicIcon = content.Load<Texture2D>("Shared\\musicIcon");
            soundIcon = content.Load<Texture2D>("Shared\\soundIcon");
            leftArrow = content.Load<Texture2D>("Shared\\leftarrow");
            rightArrow = content.Load<Texture2D>("Shared\\rightarrow");
            heart = content.Load<Texture2D>("Platform\\heart");
            meter = content.Load<Texture2D>("Platform\\meter");
            meterborder = content.Load<Texture2D>("Platform\\meterborder");
            Ex = content.Load<Texture2D>("Platform\\Ex");
            SelectionBack = content.Load<Texture2D>("Platform\\SelectionBackground");
            LevelBack = content.Load<Texture2D>("Platform\\levelback");
            LevelSelect = content.Load<Texture2D>("Platform\\Levelbutton");
            Level1Head = content.Load<Texture2D>("Platform\\Level1Head");
            Level2Head = content.Load<Texture2D>("Platform\\Level2Head");
            Level3Head = content.Load<Texture2D>("Platform\\Level3Head");
            Level1 = content.Load<Texture2D>("Platform\\Level1");
            Level2 = content.Load<Texture2D>("Platform\\Level2");
            Level3 = content.Load<Texture2D>("Platform\\Level3");
            Level4 = content.Load<Texture2D>("Platform\\Level4");
            Level5 = content.Load<Texture2D>("Platform\\Level5");
            Level6 = content.Load<Texture2D>("Platform\\Level6");
            Level7 = content.Load<Texture2D>("Platform\\Level7");
            Level8 = content.Load<Texture2D>("Platform\\Level8");
            Level9 = content.Load<Texture2D>("Platform\\Level9");
            Level10 = content.Load<Texture2D>("Platform\\Level10");
            Level11 = content.Load<Texture2D>("Platform\\Level11");
            Level12 = content.Load<Texture2D>("Platform\\Level12");
            Level13 = content.Load<Texture2D>("Platform\\Level13");
            Level14 = content.Load<Texture2D>("Platform\\Level14");
            Level15 = content.Load<Texture2D>("Platform\\Level15");
            level0 = content.Load<Texture2D>("Backgrounds\\Background0");
            levelText = content.Load<Texture2D>("Backgrounds\\Backgroundlevel");
            blankTransition = content.Load<Texture2D>("Backgrounds\\BlankTransition");
            opening1_1 = content.Load<Texture2D>("Backgrounds\\Intro1-1");
            opening1_2 = content.Load<Texture2D>("Backgrounds\\Intro1-2");
            opening1_3 = content.Load<Texture2D>("Backgrounds\\Intro1-3");
            opening1_4 = content.Load<Texture2D>("Backgrounds\\Intro1-4");
            opening2_1 = content.Load<Texture2D>("Backgrounds\\Intro2-1");
            opening2_2 = content.Load<Texture2D>("Backgrounds\\Intro2-2");
            opening2_3 = content.Load<Texture2D>("Backgrounds\\Intro2-3");
            opening2_4 = content.Load<Texture2D>("Backgrounds\\Intro2-4");
            opening3_1 = content.Load<Texture2D>("Backgrounds\\HomeForest-1");
            opening3_2 = content.Load<Texture2D>("Backgrounds\\HomeForest-2");
            opening3_3 = content.Load<Texture2D>("Backgrounds\\HomeForest-3");
            forestCaveTransition_1 = content.Load<Texture2D>("Backgrounds\\ForestCave-1");
            forestCaveTransition_2 = content.Load<Texture2D>("Backgrounds\\ForestCave-2");
            forestCaveTransition_3 = content.Load<Texture2D>("Backgrounds\\ForestCave-3");
            forestCaveTransition_4 = content.Load<Texture2D>("Backgrounds\\ForestCave-4");
            caveMountainTransition_1 = content.Load<Texture2D>("Backgrounds\\CaveMountain-1");
            caveMountainTransition_2 = content.Load<Texture2D>("Backgrounds\\CaveMountain-2");
            caveMountainTransition_3 = content.Load<Texture2D>("Backgrounds\\CaveMountain-3");
            caveMountainTransition_4 = content.Load<Texture2D>("Backgrounds\\CaveMountain-4");
            ending0 = content.Load<Texture2D>("Backgrounds\\Ending0");
            ending1_1 = content.Load<Texture2D>("Backgrounds\\Ending1-1");
            ending1_2 = content.Load<Texture2D>("Backgrounds\\Ending1-2");
            ending1_3 = content.Load<Texture2D>("Backgrounds\\Ending1-3");
            ending1_4 = content.Load<Texture2D>("Backgrounds\\Ending1-4");
            ending2_1 = content.Load<Texture2D>("Backgrounds\\Ending2-1");
            ending2_2 = content.Load<Texture2D>("Backgrounds\\Ending2-2");
            ending2_3 = content.Load<Texture2D>("Backgrounds\\Ending2-3");
            ending2_4 = content.Load<Texture2D>("Backgrounds\\Ending2-4");
            song = content.Load<Song>("Sound\\FluffingDuck");
            hoverSound = content.Load<SoundEffect>("Sound\\hoverover");
            playonce = true;
            // The world controller's shared content is loaded once here, before any
            // PlatformWorldController is constructed.
            PlatformWorldController.LoadContent(content);
        }
        /// <summary>
        /// Unload all the loaded content at the end
        /// </summary>
        protected override void UnloadContent()
        {
            content.Unload();
        }
        /// <summary>
        /// Gets the cutscene set up based on what level the player just played through
        /// </summary>
        /// <param name="level">Level that the player played that has been completed or if the player chose a level for cutscene at the end game (should not happen)</param>
        protected void CutsceneSetup(int level) {
            //for all cutscenes
            layerOffset2 = 0;
            layerOffset3 = 0;
            layerOffset4 = 0;
            // Every cutscene starts from zeroed offsets and full-canvas layers. cutsceneTimer and
            // sceneFrame are set by the callers, not here.
            gameState = GameState.CutScene;
            sceneLayer1 = new Rectangle(0, 0, canvas.Width, canvas.Height);
            sceneLayer2 = new Rectangle(0, 0, canvas.Width, canvas.Height);
            sceneLayer3 = new Rectangle(0, 0, canvas.Width, canvas.Height);
            sceneLayer4 = new Rectangle(0, 0, canvas.Width, canvas.Height);

            //the first cutscene
            if (level == 1){
                currentScene1 = opening1_1;
                currentScene2 = opening1_2;
                currentScene3 = opening1_3;
                currentScene4 = opening1_4;
                return;
            }

            //cutscene for first text
            else if (level == 6){
                currentScene1 = forestCaveTransition_1;
                currentScene2 = forestCaveTransition_2;
                currentScene3 = forestCaveTransition_3;
                currentScene4 = forestCaveTransition_4;
                return;
            }
            //cutscene for second text
            else if (level == 11){
                currentScene1 = caveMountainTransition_1;
                currentScene2 = caveMountainTransition_2;
                currentScene3 = caveMountainTransition_3;
                currentScene4 = caveMountainTransition_4;
                return;
            }
            //cutscene for end of the game
            else{
                currentScene1 = ending1_1;
                currentScene2 = ending1_2;
                currentScene3 = ending1_3;
                currentScene4 = ending1_4;
                return;
            }
        }
        /// <summary>
        /// Updates the game based on the player's input and gets ready for the next frame
        /// </summary>
        /// <param name="gameTime">the time since the last update</param>
        protected override void Update(GameTime gameTime)
        {
            inputController.ReadInput();


            // This combines the hover flags left by the previous update, because the checks below
            // have not run yet this frame. The hover sound therefore plays one frame after the
            // cursor enters a button.
            scrollAll = scrollMenu || scrollStart || scrollEdit || scrollLevelSelect || scrollBack
                || scrollLevel1 || scrollLevel2 || scrollLevel3 || scrollLevel4 || scrollLevel5 || scrollLevel6 || scrollLevel7 || scrollLevel8 || scrollLevel9 || scrollLevel10 || scrollLevel11 || scrollLevel12 || scrollLevel13 || scrollLevel14 || scrollLevel15
                || scrollmusicL || scrollmusicR || scrollsoundL || scrollsoundR;

            //checks if the player has chosen to escape from the game in any state
            if (inputController.Esc || (countdown <= 30 && currentWorld != null &&
                currentWorld.Succeeded //checks it's been a set time since the player won a level
                && currentWorld.CurrentLevel > currentWorld.LastLevel)) //also checks if the player has finished the game
            {

                MediaPlayer.Stop(); //resets the music
                // The end-of-game check is repeated here so Esc on the final win still plays the
                // ending. Any other Esc, also after the ending, goes to the menu.
                if (currentWorld != null && currentWorld.Succeeded && currentWorld.CurrentLevel > currentWorld.LastLevel) //sets the game to play the end game cutscene
                {
                    currentScene1 = ending1_1;
                    currentScene2 = ending1_2;
                    currentScene3 = ending1_3;
                    currentScene4 = ending1_4;
                    // CutsceneSetup is bypassed, so the layer offsets, layer rectangles,
                    // cutsceneTimer and sceneFrame keep whatever values they last had.
                    gameState = GameState.CutScene;
                }
                else //sets the menu to appear because the player chose to quit
                {
                    gameState = GameState.Menu;
                }
                showCredits = false; //other values are resetted
                menuZepY = 0f;
                menuBushY = 0f;
                // The play zoom and camera position are put back so the menu and cutscenes draw at
                // 1:1 from the origin. Otherwise the playZoom of 1.75 would carry over.
                canvas.Camera.Zoom = 1;
                canvas.Camera.Position = new Vector2(0, 0);
                canvas.switchBackground(0);
                canvas.BeginBackgroundPass();
                canvas.EndBackgroundPass();
                // Succeeded is cleared so this block does not fire again next frame. Countdown
                // keeps its value, so countdown <= 30 alone cannot re-trigger it.
                if (currentWorld != null)
                    currentWorld.Succeeded = false;
            }

            //default values
            bool reset = false;
            bool next = false;

            switch (gameState)
            {
                case GameState.Menu:
                    if (MediaPlayer.State != MediaState.Playing)
                    {
                        MediaPlayer.Play(song);
                        MediaPlayer.IsRepeating = true;
                    }

                    // Each phase is wrapped at 2π so the float stays small and keeps its
                    // precision. A step of .04 completes a cycle in about 157 frames; the bush
                    // step of .01 takes about 628.
                    menuZepY = (menuZepY + .04f) % (float)(2 * Math.PI);
                    menuBushY = (menuBushY + .01f) % (float)(2 * Math.PI);
                    // The vertical sway is ±12 px, so the top or bottom edge can show up to 12 px
                    // of whatever is drawn beneath.
                    menuZepR = new Rectangle(0, (int)(12 * Math.Sin(menuZepY)), canvas.Width, canvas.Height);
                    // The +15 and +25 keep both offsets at zero or above. X swings from 0 to 30
                    // and Y from 0 to 50, so the layer only ever moves right and down.
                    menuBushR = new Rectangle((int)(15 * (Math.Sin(menuBushY)) + 15), (int)(25 * Math.Sin(menuBushY) + 25), canvas.Width, canvas.Height);
                    if (scrollAll)
                    {
                        // playonce limits the hover sound to one play per stretch of hovering. It
                        // is re-armed only after no button at all is hovered. Moving straight from
                        // one button to an adjacent one plays nothing.
                        if (playonce)
                        {
                            hoverSound.Play();
                            playonce = false;
                        }
                    }
                    else
                        playonce = true;
                    paused = false;

                    base.IsMouseVisible = true;

                    //these statements update the buttons before readjsting if the mouse is hovering over it. These statements then only jump if it's clicked
                    if (start.Contains(inputController.MousePos))
                    {
                        if (inputController.MouseDown)
                        {
                            // The menu song is stopped before leaving. The Menu case restarts it
                            // only when MediaPlayer is not already playing.
                            MediaPlayer.Stop();
                            gameState = GameState.CutScene;
                            // sceneFrame must be 0 so the opening cutscene starts at its first
                            // step. cutsceneTimer is not reset here.
                            sceneFrame = 0;
                            // The world for level 1 is created before CutsceneSetup, because the
                            // CutScene update picks its branch from currentWorld.CurrentLevel.
                            currentWorld = new PlatformWorldController(canvas, 1, null);
                            CutsceneSetup(1);
                            scrollStart = false;
                        }
                        else
                            scrollStart = true;
                    }
                    else if (!start.Contains(inputController.MousePos))
                    {
                        scrollStart = false;
                    }
                    if (editor.Contains(inputController.MousePos))
                    {
                        if (inputController.MouseDown)
                        {
                            // This toggles on every update where MouseDown is reported over the
                            // button. Whether one click flips it once depends on how
                            // MainInputController reports MouseDown.
                            showCredits = !showCredits;
                        }
                        else
                            scrollEdit = true;
                    }
                    else if (!editor.Contains(inputController.MousePos))
                    {
                        scrollEdit = false;
                    }
                    if (levelSelect.Contains(inputController.MousePos))
                    {
                        if (inputController.MouseDown)
                        {
                            gameState = GameState.LevelSelect;
                            scrollLevelSelect = false;
                            if (currentWorld != null)
                            {
                                // canvas.Scale is copied only when a world exists. On the first
                                // visit currentWorld is still null and the canvas keeps its own
                                // scale.
                                canvas.Scale = currentWorld.Scale;
                            }
                        }
                        else
                            scrollLevelSelect = true;
                    }
                    else if (!levelSelect.Contains(inputController.MousePos))
                    {
                        scrollLevelSelect = false;
                    }
                    break;
                case GameState.Edit:
                    canvas.switchBackground(1);
                    base.IsMouseVisible = true;
                    currentWorld.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
                    // The same elapsed seconds are passed to the world and used for camera speed.
                    // At 400 px/s, one 1/60 s frame moves the camera about 6.7 px.
                    float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

                    // Edit camera movement
                    KeyboardState kb = Keyboard.GetState();
                    if (kb.IsKeyDown(Keys.K))
                        canvas.Camera.Move(new Vector2(400 * dt, 0), true);
                    if (kb.IsKeyDown(Keys.H))
                        canvas.Camera.Move(new Vector2(-400 * dt, 0), true);
                    if (kb.IsKeyDown(Keys.J))
                        canvas.Camera.Move(new Vector2(0, 400 * dt), true);
                    if (kb.IsKeyDown(Keys.U))
                        canvas.Camera.Move(new Vector2(0, -400 * dt), true);
                    if (inputController.Z)
                    {
                        // This is an exact float comparison, so it relies on Zoom having been set
                        // to the literal 1.5f just below. Any other zoom value counts as "not
                        // zoomed" and jumps to 1.5.
                        if (canvas.Camera.Zoom == 1.5f)
                        {
                            canvas.Camera.Zoom = 1;
                            // Leaving the 1.5 zoom recentres the camera on the canvas middle.
                            // Entering it keeps the current position.
                            canvas.Camera.Position = new Vector2(canvas.Width / 2, canvas.Height / 2);
                        }
                        else
                            canvas.Camera.Zoom = 1.5f;

                    }
                    
                    break;
                case GameState.LevelSelect:
                    canvas.switchBackground(0);
                    canvas.BeginBackgroundPass();
                    canvas.EndBackgroundPass();
                    base.IsMouseVisible = true;
                    menuZepY = (menuZepY + .04f) % (float)(2 * Math.PI);
                    menuBushY = (menuBushY + .01f) % (float)(2 * Math.PI);
                    menuZepR = new Rectangle(0, (int)(12 * Math.Sin(menuZepY)), canvas.Width, canvas.Height);
                    menuBushR = new Rectangle((int)(15 * (Math.Sin(menuBushY)) + 15), (int)(25 * Math.Sin(menuBushY) + 25), canvas.Width, canvas.Height);
                    // FindLevel also refreshes the fifteen hover flags, so it must run before
                    // scrollAll is read next frame.
                    int lev = FindLevel();
                    if (scrollAll)
                    {
                        if (playonce)
                        {
                            hoverSound.Play();
                            playonce = false;
                        }
                    }
                    else
                        playonce = true;
                    // Any of the fifteen buttons starts its level. UnlockedLevels is not consulted
                    // on this path.
                    if (lev > 0)
                    {
                        MediaPlayer.Stop();
                        currentWorld = new PlatformWorldController(canvas, lev, null);
                        canvas.Camera.Position=new Vector2(0,0);
                        // Levels 1, 6 and 11 open a set and go through their cutscene first. The
                        // cutscene's ending sets scale, background and the loading timer itself.
                        if (lev == 1 || lev == 6 || lev == 11){
                            sceneFrame = 0;
                            CutsceneSetup(lev);}
                        else
                        {
                            if (currentWorld != null)
                            {
                                canvas.Scale = currentWorld.Scale;
                            }
                            // Setting loading to LOAD_TIME starts the 40-step fade of the loading
                            // card drawn over the level.
                            loading = LOAD_TIME;
                            gameState = GameState.Play;
                        }
                            
                        
                    }
                    else
                    {
                        // The back button is tested only when no level was picked this frame, so a
                        // level pick wins over leaving.
                        if (levelBack.Contains(inputController.MousePos))
                        {
                            if (inputController.MouseDown)
                            {
                                gameState = GameState.Menu;
                                scrollBack = false;
                            }
                            else
                                scrollBack = true;
                        }
                        else if (!levelBack.Contains(inputController.MousePos))
                        {
                            scrollBack = false;
                        }
                    }
                    break;
                case GameState.Play:
                    //update background
                    if (currentWorld.CurrentLevel < 6)
                        canvas.switchBackground(1);
                    else if (currentWorld.CurrentLevel < 11)
                        canvas.switchBackground(2);
                    else
                        canvas.switchBackground(3);

                    base.IsMouseVisible = false;
                    // Zoom is forced every Play update, so a zoom changed elsewhere lasts for at
                    // most one frame here.
                    canvas.Camera.Zoom = playZoom;
                    reset = inputController.Reset;
                    next = inputController.Next;

                    //when the player presses the pause key
                    if (inputController.Pause)
                    {
                        paused = !paused;
                    }

                    //the buffer after a level is failed or succeeded, allowing the player to see what destroyed them
                    if (currentWorld != null && countdown > 0)
                    {
                        countdown--;
                        //when the countdown hits zero, the failure or success takes over and exits the level
                        if (countdown == 0)
                        {
                            // When the countdown ends, a dead ship or a win both force a rebuild.
                            // Only a win also sets next, which picks the advance branch below.
                            reset = (((PlatformWorldController)currentWorld).DeadZep != null) || currentWorld.Succeeded;
                            next = currentWorld.Succeeded;
                            sceneFrame = 0;
                        }
                    }

                    // The bound on LastLevel stops a world past the final level from being
                    // rebuilt. That case is left to the end-of-game exit at the top of Update.
                    if ((reset && currentWorld.CurrentLevel <= currentWorld.LastLevel) || currentWorld == null)
                    {
                        //level was completed successfully
                        if (next && currentWorld.Succeeded)
                        {
                            // The level number is read straight from the finished world. This
                            // relies on CurrentLevel already naming the following level once
                            // Succeeded is set.
                            int nextLevel = currentWorld.CurrentLevel;
                            currentWorld = new PlatformWorldController(canvas, nextLevel, null);
                            // The list only grows, and the Contains check keeps duplicates out.
                            if (!UnlockedLevels.Contains(nextLevel))
                            {
                                UnlockedLevels.Add(nextLevel);
                            }
                            //the cutscenes have an immediate transition onto them, but every one else shows a loading screen between levels
                            if (nextLevel == 6 || nextLevel == 11){
                                    // The cutscenes are drawn unzoomed from the origin, so the
                                    // play zoom and camera are reset before switching.
                                    canvas.Camera.Zoom = 1;
                                    canvas.Camera.Position = new Vector2( 0,0);
                                    CutsceneSetup(nextLevel);
                            }  
                            else
                            {
                                canvas.Scale = currentWorld.Scale;
                                loading = LOAD_TIME;
                            }
                        }

                        //level did not completed successfully
                        else
                        {
                            // A failed level is rebuilt from its own LevelData, and the reached
                            // checkpoint is carried over. The player restarts from that checkpoint
                            // rather than from the start.
                            LevelData oldLevel = ((PlatformWorldController)currentWorld).LD;
                            int copyCheck = ((PlatformWorldController)currentWorld).CurrentCheckpoint;
                            int currentLevel = currentWorld.CurrentLevel;
                            currentWorld = new PlatformWorldController(canvas, currentLevel, oldLevel);
                            // The checkpoint is assigned after construction and after the scale
                            // copy. The constructor gets only the level data, not the checkpoint.
                            canvas.Scale = currentWorld.Scale;
                            ((PlatformWorldController)currentWorld).CurrentCheckpoint = copyCheck;

                        }
                        // The countdown is cleared with the old world. Otherwise the new world
                        // would inherit a running timer and end early.
                        countdown = 0;
                        currentWorld.Succeeded = false;

                    }

                    if (!paused)
                    {
                        // While paused the world is not stepped, so physics and timers in the
                        // world stand still.
                        currentWorld.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
                    }
                    else //buttons for the pause screen
                    {
                        if (menu.Contains(inputController.MousePos))
                        {
                            if (inputController.MouseDown)
                            {
                                gameState = GameState.Menu;
                                scrollMenu = false;
                                if (currentWorld != null)
                                {
                                    canvas.Scale = currentWorld.Scale;
                                }
                            }
                            else
                                scrollMenu = true;
                        }
                        else if (!menu.Contains(inputController.MousePos))
                        {
                            scrollMenu = false;
                        }
                        if (soundL.Contains(inputController.MousePos))
                        {
                            if (inputController.MouseDown)
                            {
                                // Sound volume is kept within 0..1. A step that would pass 0 or 1
                                // is clamped to the bound instead of applied.
                                if (((PlatformWorldController)currentWorld).SoundVolume > 0)
                                {
                                    if (((PlatformWorldController)currentWorld).SoundVolume - .1f < 0)
                                        ((PlatformWorldController)currentWorld).SoundVolume = 0f;
                                    else
                                        ((PlatformWorldController)currentWorld).SoundVolume -= .1f;
                                }
                            }
                            else
                                scrollsoundL = true;
                        }
                        else if (!soundL.Contains(inputController.MousePos))
                        {
                            scrollsoundL = false;
                        }
                        if (soundR.Contains(inputController.MousePos))
                        {
                            if (inputController.MouseDown)
                            {
                                if (((PlatformWorldController)currentWorld).SoundVolume < 1)
                                {
                                    if (((PlatformWorldController)currentWorld).SoundVolume + .1f > 1)
                                        ((PlatformWorldController)currentWorld).SoundVolume = 1;
                                    else
                                        ((PlatformWorldController)currentWorld).SoundVolume += .1f;
                                }
                            }
                            else
                                scrollsoundR = true;
                        }
                        else if (!soundR.Contains(inputController.MousePos))
                        {
                            scrollsoundR = false;
                        }
                        if (musicL.Contains(inputController.MousePos))
                        {
                            if (inputController.MouseDown)
                            {
                                // Music volume moves in unclamped .1 steps. The snaps below absorb
                                // float drift, for example 0.1 - 0.1 landing near 0 but not
                                // exactly 0.
                                if (MediaPlayer.Volume > 0)
                                {
                                    MediaPlayer.Volume -= .1f;
                                }
                            }
                            else
                                scrollmusicL = true;
                        }
                        else if (!musicL.Contains(inputController.MousePos))
                        {
                            scrollmusicL = false;
                        }
                        if (musicR.Contains(inputController.MousePos))
                        {
                            if (inputController.MouseDown)
                            {
                                if (MediaPlayer.Volume < 1)
                                {
                                    MediaPlayer.Volume += .1f;
                                }
                            }
                            else
                                scrollmusicR = true;
                        }
                        else if (!musicR.Contains(inputController.MousePos))
                        {
                            scrollmusicR = false;
                        }
                        // Values within .01 of either end are snapped to exactly 0 or 1. The
                        // guards above then stop on a clean bound.
                        if (MediaPlayer.Volume < .01)
                            MediaPlayer.Volume = 0;
                        if (MediaPlayer.Volume > .99)
                            MediaPlayer.Volume = 1;
                    }

                    //beginning of Zep death or success
                    if (((PlatformWorldController)currentWorld).DeadZep != null || currentWorld.Succeeded)
                    {
                        // The countdown is armed only from zero, so a death or win that stays true
                        // every frame does not keep restarting it.
                        if (countdown == 0)
                        {
                            countdown = COUNTDOWN;
                        }
                    }
                    break;

                case GameState.CutScene:
                    // The cutscene is chosen by the world's level: 1 is the opening, 6 and 11 are
                    // set transitions, anything else is the ending. The cast requires currentWorld
                    // to be a PlatformWorldController.
                    if (((PlatformWorldController)currentWorld).CurrentLevel == 1){ //opening cutscene
                        // This uses the opening's three steps. sceneFrame 0 and 1 load the next
                        // images. sceneFrame 2 hands over to Play, and sceneFrame becomes 3, which
                        // matches no animation branch.
                        if (cutsceneTimer >= NEXT_SCENE)
                        { //has been enough time for the next scene to start
                            //resets for the next scene
                            layerOffset2 = 0;
                            layerOffset3 = 0;
                            layerOffset4 = 0;
                            sceneLayer1 = new Rectangle(0, 0, canvas.Width, canvas.Height);
                            sceneLayer2 = new Rectangle(0, 0, canvas.Width, canvas.Height);
                            sceneLayer3 = new Rectangle(0, 0, canvas.Width, canvas.Height);
                            sceneLayer4 = new Rectangle(0, 0, canvas.Width, canvas.Height);

                            //sets scene images for the next scene
                            if (sceneFrame == 0)
                            {
                                currentScene1 = opening2_1;
                                currentScene2 = opening2_2;
                                currentScene3 = opening2_3;
                                currentScene4 = opening2_4;
                            }
                            //sets all the images for the third scene
                            else if (sceneFrame == 1)
                            {
                                currentScene1 = opening3_1;
                                currentScene2 = opening3_2;
                                currentScene3 = opening3_3;
                                // The third step has only three layers. The fourth is filled with
                                // the blank image so nothing from the previous step shows through.
                                currentScene4 = blankTransition;
                            }
                            //setsthe scene for the first level and ends this cutscene
                            else
                            {
                                gameState = GameState.Play;
                                canvas.Camera.Position = new Vector2(0, 0);
                                if (currentWorld != null)
                                {
                                    canvas.Scale = currentWorld.Scale;
                                    canvas.switchBackground(1);
                                    loading = LOAD_TIME;
                                }
                                Console.WriteLine("play");
                            }
                            // sceneFrame advances even on the handover to Play. Anything entering
                            // this cutscene again must first set it back to 0.
                            sceneFrame++;
                            cutsceneTimer = 0;
                            
                        }
                        else
                        {
                            cutsceneTimer++;
                        }

                        //animates the cutscene.
                        if (sceneFrame == 0)
                        {
                            //update values for the cutscene over time
                            layerOffset2 = (layerOffset2 + .03f) % (float)(2 * Math.PI);
                            layerOffset3 = (layerOffset3 + .01f) % (float)(2 * Math.PI);
                            layerOffset4 = (layerOffset4 + .03f) % (float)(2 * Math.PI);

                            //Create new frame dataRectangle
                            sceneLayer2 = new Rectangle(0, (int)(15 * Math.Sin(layerOffset2) + 15), sceneLayer2.Width, sceneLayer2.Height);
                            sceneLayer3 = new Rectangle((int)(15 * Math.Sin(layerOffset3) - 15), 0, sceneLayer3.Width, sceneLayer3.Height);
                            sceneLayer4 = new Rectangle((int)(15 * Math.Sin(layerOffset4) + 15), 0, sceneLayer4.Width, sceneLayer4.Height);
                        }
                        //second scene
                        else if (sceneFrame == 1)
                        {
                            //update values for the cutscene over time
                            layerOffset2 = (layerOffset2 + .015f) % (float)(2 * Math.PI);
                            layerOffset4 = (layerOffset4 + .05f) % (float)(2 * Math.PI);

                            //Create new frame dataRectangle
                            sceneLayer2 = new Rectangle(0, (int)(15 * Math.Sin(layerOffset2) + 15), sceneLayer2.Width, sceneLayer2.Height);
                            // With −11, layer 4 ranges from −21 to −1 vertically, so it always
                            // sits at least 1 px above its rest position.
                            sceneLayer4 = new Rectangle(0, (int)(10 * Math.Sin(layerOffset4) - 11), sceneLayer4.Width, sceneLayer4.Height);
                        }
                        //thirs portion is a constant layer, so  the first camera sit in place until the animations for the next cutscene end
                        else if (sceneFrame == 2)
                        {
                            //update values for the cutscene over time
                            layerOffset2 = (layerOffset2 + .01f) % (float)(2 * Math.PI);
                            layerOffset3 = (layerOffset3 + .01f) % (float)(2 * Math.PI);
                            // ff runs seven times faster than layerOffset3. Layer 3 bobs 0..10 px
                            // vertically about seven times per horizontal sway.
                            float ff = (layerOffset3 * 7) % (float)(2 * Math.PI);

                            //Create new frame dataRectangle
                            sceneLayer2 = new Rectangle((int)(25 * Math.Sin(layerOffset2) + 25), 0, sceneLayer2.Width, sceneLayer2.Height);
                            sceneLayer3 = new Rectangle((int)(25 * Math.Sin(layerOffset3) + 25), (int)(5 * Math.Sin(ff) + 5), sceneLayer3.Width, sceneLayer3.Height);
                            // On the third step the timer gains 3 here plus 1 above, 4 per frame.
                            // The 480 steps of NEXT_SCENE take 120 frames instead of 480, which
                            // also compresses the fades in Draw.
                            cutsceneTimer += 3;
                        }
                    }
                    else if (((PlatformWorldController)currentWorld).CurrentLevel == 6){ //cutscene between first and second text sets
                        Console.WriteLine("animate");
                        // The forest-to-cave scene is a single step. The timer gains 3 per frame,
                        // so the 480 limit is reached after 160 frames.
                        if (cutsceneTimer < NEXT_SCENE)
                        {
                            //update values for the cutscene over time
                            layerOffset2 = (layerOffset2 + .01f) % (float)(2 * Math.PI);
                            layerOffset3 = (layerOffset3 + .01f) % (float)(2 * Math.PI);
                            // Layer 4's phase is derived from layer 3's rather than accumulated,
                            // so it stays .01 ahead of it.
                            layerOffset4 = (layerOffset3 + .01f) % (float)(2 * Math.PI);
                            float ff = (layerOffset3 * 7) % (float)(2 * Math.PI);

                            //Create new frame dataRectangle
                            sceneLayer2 = new Rectangle((int)(25 * Math.Sin(layerOffset2) + 25), 0, sceneLayer2.Width, sceneLayer2.Height);
                            sceneLayer3 = new Rectangle((int)(25 * Math.Sin(layerOffset3) + 25), (int)(5 * Math.Sin(ff) + 5), sceneLayer3.Width, sceneLayer3.Height);
                            // The layer is 15 px wider than the canvas, and its X swings between
                            // −15 and +15. The extra width keeps the right edge covered at the
                            // leftmost position.
                            sceneLayer4 = new Rectangle((int)(-15 * Math.Sin(layerOffset2) - 15) + 15, 0, CanvasWidth + 15, sceneLayer4.Height);
                            cutsceneTimer += 3;
                        }
                        else if (cutsceneTimer >= NEXT_SCENE)
                        { //has been enough time for the next scene to start
                            //gets the cutscene to switch to the next scene
                            gameState = GameState.Play;
                            cutsceneTimer = 0;
                            canvas.Camera.Position = new Vector2(0, 0);
                            if (currentWorld != null)
                            {
                                canvas.Scale = currentWorld.Scale;
                                canvas.switchBackground(1);
                                loading = LOAD_TIME;
                            }
                            
                        }
                        else
                        {
                            cutsceneTimer++;
                        }
                    }
                    else if (((PlatformWorldController)currentWorld).CurrentLevel == 11){ //cutscene between second and third text sets
                        // The cave-to-mountain scene is a single step at one timer tick per frame,
                        // so it lasts the full 480 frames.
                        if (cutsceneTimer < NEXT_SCENE)
                        {
                            //update values for the cutscene over time
                            layerOffset2 = (layerOffset2 + .01f) % (float)(2 * Math.PI);
                            layerOffset3 = (layerOffset3 + .01f) % (float)(2 * Math.PI);
                            layerOffset4 = (layerOffset3 + .01f) % (float)(2 * Math.PI);

                            //Create new frame dataRectangle
                            sceneLayer2 = new Rectangle((int)(25 * Math.Sin(layerOffset2) + 25), 0, sceneLayer2.Width, sceneLayer2.Height);
                            // The layer is 40 px wider than the canvas, and its X ranges from −45
                            // to −5. This keeps both side edges covered through the sway.
                            sceneLayer3 = new Rectangle((int)(-20 * Math.Sin(layerOffset3) - 20) - 5, 0, CanvasWidth + 40, sceneLayer3.Height);
                            sceneLayer4 = new Rectangle((int)(10 * Math.Sin(layerOffset4) + 10), 0, sceneLayer4.Width, sceneLayer4.Height);
                            cutsceneTimer ++;
                        }
                        else if (cutsceneTimer >= NEXT_SCENE)
                        { //change to the next scene
                            gameState = GameState.Play;
                            cutsceneTimer = 0;
                            canvas.Camera.Position = new Vector2(0, 0);
                            if (currentWorld != null)
                            {
                                canvas.Scale = currentWorld.Scale;
                                canvas.switchBackground(1);
                                loading = LOAD_TIME;
                            }
                        }
                    }
                    else
                    { //the ending cutscene set
                        // The ending has three steps. Frame 0 loads the second image set, frame 1
                        // loads the single ending image over blank layers, and the next frame
                        // returns to the menu.
                        if (cutsceneTimer >= NEXT_SCENE)
                        {
                            layerOffset2 = 0;
                            layerOffset3 = 0;
                            layerOffset4 = 0;
                            sceneLayer1 = new Rectangle(0, 0, canvas.Width, canvas.Height);
                            sceneLayer2 = new Rectangle(0, 0, canvas.Width, canvas.Height);
                            sceneLayer3 = new Rectangle(0, 0, canvas.Width, canvas.Height);
                            sceneLayer4 = new Rectangle(0, 0, canvas.Width, canvas.Height);
                            if (sceneFrame == 0) //scond animation scene
                            {
                                currentScene1 = ending2_1;
                                currentScene2 = ending2_2;
                                currentScene3 = ending2_3;
                                currentScene4 = ending2_4;
                            }
                            else if (sceneFrame == 1) //third and final cutcene scene
                            {
                                // The blank image fills the upper layers so the moving layers from
                                // the previous step are hidden.
                                currentScene1 = ending0;
                                currentScene2 = blankTransition;
                                currentScene3 = blankTransition;
                                currentScene4 = blankTransition;
                            }
                            else
                            {
                                // The world is kept on return to the menu, so level select can
                                // copy its scale later.
                                gameState = GameState.Menu;
                                canvas.Camera.Position = new Vector2(0, 0);
                                if (currentWorld != null)
                                {
                                    canvas.Scale = currentWorld.Scale;
                                    canvas.switchBackground(0);
                                }
                            }
                            sceneFrame++;
                            cutsceneTimer = 0;

                        }
                        else
                        {
                            cutsceneTimer++;
                        }
                        if (sceneFrame == 0) //scond animation scene
                        {
                            //update values for the cutscene over time
                            layerOffset2 = (layerOffset2 + .01f) % (float)(2 * Math.PI);
                            layerOffset3 = (layerOffset3 + .05f) % (float)(2 * Math.PI);
                            layerOffset4 = (layerOffset4 + .004f) % (float)(2 * Math.PI);

                            //Create new frame dataRectangle
                            sceneLayer2 = new Rectangle((int)(15 * Math.Sin(layerOffset2) - 15), 0, sceneLayer2.Width, sceneLayer2.Height);
                            sceneLayer3 = new Rectangle((int)(25 * Math.Sin(layerOffset3) + 25), 0, sceneLayer3.Width, sceneLayer3.Height);
                            sceneLayer4 = new Rectangle((int)(20 * Math.Sin(layerOffset4) + 20), 0, sceneLayer4.Width, sceneLayer4.Height);
                        }
                        else if (sceneFrame == 1) //third and final cutcene scene
                        {
                            //update values for the cutscene over time
                            layerOffset2 = (layerOffset2 + .01f) % (float)(2 * Math.PI);
                            layerOffset3 = (layerOffset3 + .05f) % (float)(2 * Math.PI);
                            layerOffset4 = (layerOffset4 + .05f) % (float)(2 * Math.PI);

                            //Create new frame dataRectangle
                            sceneLayer2 = new Rectangle(0, (int)(15 * Math.Sin(layerOffset2) + 15) - 30, sceneLayer2.Width, sceneLayer2.Height);
                            sceneLayer3 = new Rectangle(0, (int)(25 * Math.Sin(layerOffset3) + 25), sceneLayer3.Width, sceneLayer3.Height);
                            // Cosine is used for layer 4, so it starts at its lowest point of 50
                            // px, while layer 3 starts from 25 px.
                            sceneLayer4 = new Rectangle(0, (int)(25 * Math.Cos(layerOffset4) + 25), sceneLayer4.Width, sceneLayer4.Height);
                        }
                    }
                    break;
            }

            base.Update(gameTime);
        }
        /// <summary>
        /// Called by the main update loop to find what level the player just chose on the level selection screen, or 0 if they didn't select a level
        /// </summary>
        /// <returns>The level the player chose to play, or 0 if no level was chosen</returns>
        private int FindLevel()
        {
            // 0 means nothing was chosen. The button rectangles do not overlap, so at most one can
            // match. If several ever did, the last check would win.
            int chosenLevel = 0;
            if (level1.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 1;
                    scrollLevel1 = false;
                }
                else
                    scrollLevel1 = true;
            }
            else if (!level1.Contains(inputController.MousePos))
            {
                scrollLevel1 = false;
            }
            if (level2.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 2;
                    scrollLevel2 = false;
                }
                else
                    scrollLevel2 = true;
            }
            else if (!level2.Contains(inputController.MousePos))
            {
                scrollLevel2 = false;
            }
            if (level3.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 3;
                    scrollLevel3 = false;
                }
                else
                    scrollLevel3 = true;
            }
            else if (!level3.Contains(inputController.MousePos))
            {
                scrollLevel3 = false;
            }
            if (level4.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 4;
                    scrollLevel4 = false;
                }
                else
                    scrollLevel4 = true;
            }
            else if (!level4.Contains(inputController.MousePos))
            {
                scrollLevel4 = false;
            }
            if (level5.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 5;
                    scrollLevel5 = false;
                }
                else
                    scrollLevel5 = true;
            }
            else if (!level5.Contains(inputController.MousePos))
            {
                scrollLevel5 = false;
            }
            if (level6.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 6;
                    scrollLevel6 = false;
                }
                else
                    scrollLevel6 = true;
            }
            else if (!level6.Contains(inputController.MousePos))
            {
                scrollLevel6 = false;
            }
            if (level7.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 7;
                    scrollLevel7 = false;
                }
                else
                    scrollLevel7 = true;
            }
            else if (!level7.Contains(inputController.MousePos))
            {
                scrollLevel7 = false;
            }
            if (level8.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 8;
                    scrollLevel8 = false;
                }
                else
                    scrollLevel8 = true;
            }
            else if (!level8.Contains(inputController.MousePos))
            {
                scrollLevel8 = false;
            }
            if (level9.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 9;
                    scrollLevel9 = false;
                }
                else
                    scrollLevel9 = true;
            }
            else if (!level9.Contains(inputController.MousePos))
            {
                scrollLevel9 = false;
            }
            if (level10.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 10;
                    scrollLevel10 = false;
                }
                else
                    scrollLevel10 = true;
            }
            else if (!level10.Contains(inputController.MousePos))
            {
                scrollLevel10 = false;
            }
            if (level11.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 11;
                    scrollLevel11 = false;
                }
                else
                    scrollLevel11 = true;
            }
            else if (!level11.Contains(inputController.MousePos))
            {
                scrollLevel11 = false;
            }
            if (level12.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 12;
                    scrollLevel12 = false;
                }
                else
                    scrollLevel12 = true;
            }
            else if (!level12.Contains(inputController.MousePos))
            {
                scrollLevel12 = false;
            }
            if (level13.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 13;
                    scrollLevel13 = false;
                }
                else
                    scrollLevel13 = true;
            }
            else if (!level13.Contains(inputController.MousePos))
            {
                scrollLevel13 = false;
            }
            if (level14.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 14;
                    scrollLevel14 = false;
                }
                else
                    scrollLevel14 = true;
            }
            else if (!level14.Contains(inputController.MousePos))
            {
                scrollLevel14 = false;
            }
            if (level15.Contains(inputController.MousePos))
            {
                if (inputController.MouseDown)
                {
                    chosenLevel = 15;
                    scrollLevel15 = false;
                }
                else
                    scrollLevel15 = true;
            }
            else if (!level15.Contains(inputController.MousePos))
            {
                scrollLevel15 = false;
            }
            return chosenLevel;
        }
        /// <summary>
        /// Draws the current level number based on what level the player just chose
        /// </summary>
        /// <param name="pos">The position where the text is being drawn on the loading screen</param>
        /// <param name="offset">The offset for where it should be drawn on the loading screen</param>
        /// <param name="LvlOffset">An offset for any additional levels that may need to be accounted for on the fly without updating this part of the file</param>
        /// <param name="col">The color the level number is drawn with</param>
        private void DrawLevelNumber(Vector2 pos, Vector2 offset, int LvlOffset, Color col)
        {
            // Only the level equal to CurrentLevel plus LvlOffset is drawn. A sum outside 1..15
            // draws nothing.
            if (currentWorld.CurrentLevel + LvlOffset == 1)
            {
                canvas.DrawOverlay(Level1, col, pos + offset);
            }
            if (currentWorld.CurrentLevel + LvlOffset == 2)
            {
                canvas.DrawOverlay(Level2, col, pos + offset);
            }
            if (currentWorld.CurrentLevel + LvlOffset == 3)
            {
                canvas.DrawOverlay(Level3, col, pos + offset);
            }
            if (currentWorld.CurrentLevel + LvlOffset == 4)
            {
                canvas.DrawOverlay(Level4, col, pos + offset);
            }
            if (currentWorld.CurrentLevel + LvlOffset == 5)
            {
                canvas.DrawOverlay(Level5, col, pos + offset);
            }
            if (currentWorld.CurrentLevel + LvlOffset == 6)
            {
                canvas.DrawOverlay(Level6, col, pos + offset);
            }
            if (currentWorld.CurrentLevel + LvlOffset == 7)
            {
                canvas.DrawOverlay(Level7, col, pos + offset);
            }
            if (currentWorld.CurrentLevel + LvlOffset == 8)
            {
                canvas.DrawOverlay(Level8, col, pos + offset);
            }
            if (currentWorld.CurrentLevel + LvlOffset == 9)
            {
                canvas.DrawOverlay(Level9, col, pos + offset);
            }
            if (currentWorld.CurrentLevel + LvlOffset == 10)
            {
                canvas.DrawOverlay(Level10, col, pos + offset);
            }
            if (currentWorld.CurrentLevel + LvlOffset == 11)
            {
                canvas.DrawOverlay(Level11, col, pos + offset);
            }
            if (currentWorld.CurrentLevel + LvlOffset == 12)
            {
                canvas.DrawOverlay(Level12, col, pos + offset);
            }
            if (currentWorld.CurrentLevel + LvlOffset == 13)
            {
                canvas.DrawOverlay(Level13, col, pos + offset);
            }
            if (currentWorld.CurrentLevel + LvlOffset == 14)
            {
                canvas.DrawOverlay(Level14, col, pos + offset);
            }
            if (currentWorld.CurrentLevel + LvlOffset == 15)
            {
                canvas.DrawOverlay(Level15, col, pos + offset);
            }
        }
        private Texture2D heart;
        private Texture2D livesLable;
        private Texture2D meter;
        private Texture2D gasMeter;
        private Texture2D meterborder;
        private Texture2D Ex;
        private Texture2D menuBush;
        private Texture2D menuZep;
        private Texture2D credits;

        /// <summary>
        /// Method for drawing the game to the player based on what the game state is set to
        /// </summary>
        /// <param name="gameTime">the time since the game has last drawn</param>
        protected override void Draw(GameTime gameTime)
        {
            canvas.Reset();
            canvas.BeginSpritePass(BlendState.AlphaBlend);
            // The state name is drawn every frame in the bottom-left corner, before any state's
            // own drawing.
            canvas.DrawText(gameState.ToString(), Color.White,
                new Vector2(20, canvas.Height - 30));
            canvas.EndSpritePass();

            switch (gameState)
            {
                case GameState.Menu:
                    canvas.BeginBackgroundPass();
                    canvas.EndBackgroundPass();
                    canvas.drawRect(menuBush, menuBushR, Color.White);
                    canvas.drawRect(menuZep, menuZepR, Color.White);
                    Color c = Color.Thistle;
                    Color c1 = Color.Thistle;
                    Color c2 = Color.Thistle;
                    if (scrollStart)
                    {
                        c = Color.WhiteSmoke;
                    }
                    if (scrollEdit)
                    {
                        c1 = Color.WhiteSmoke;
                    }
                    if (scrollLevelSelect)
                    {
                        c2 = Color.WhiteSmoke;
                    }
                    canvas.drawRect(zepT, zep, Color.White);
                    canvas.drawRect(startButton, start, c);
                    canvas.drawRect(editButton, editor, c1);
                    canvas.drawRect(LevelSelect, levelSelect, c2);
                    if (showCredits)
                    {
                        // The credits overlay is drawn at 90% of full white, so the menu shows
                        // faintly through it.
                        canvas.drawRect(credits, creditsR, Color.Lerp(Color.Transparent, Color.White, .9f));
                    }
                    canvas.BeginSpritePass(BlendState.AlphaBlend);
                    canvas.EndSpritePass();
                    
                    break;

                case GameState.Edit:

                    currentWorld.Draw(canvas);
                    break;

                case GameState.LevelSelect:
                    canvas.BeginBackgroundPass();
                    canvas.EndBackgroundPass();
                    canvas.drawRect(menuBush, menuBushR, Color.White);
                    canvas.drawRect(menuZep, menuZepR, Color.White);
                    canvas.drawRect(SelectionBack, selectBack1, Color.White);
                    canvas.drawRect(SelectionBack, selectBack2, Color.White);
                    canvas.drawRect(SelectionBack, selectBack3, Color.White);
                    Color back = Color.Thistle;
                    Color lev1 = Color.Thistle;
                    Color lev2 = Color.Thistle;
                    Color lev3 = Color.Thistle;
                    Color lev4 = Color.Thistle;
                    Color lev5 = Color.Thistle;
                    Color lev6 = Color.Thistle;
                    Color lev7 = Color.Thistle;
                    Color lev8 = Color.Thistle;
                    Color lev9 = Color.Thistle;
                    Color lev10 = Color.Thistle;
                    Color lev11 = Color.Thistle;
                    Color lev12 = Color.Thistle;
                    Color lev13 = Color.Thistle;
                    Color lev14 = Color.Thistle;
                    Color lev15 = Color.Thistle;
                    if (scrollBack)
                    {
                        back = Color.WhiteSmoke;
                    }
                    if (scrollLevel1)
                    {
                        lev1 = Color.WhiteSmoke;
                    }
                    if (scrollLevel2)
                    {
                        lev2 = Color.WhiteSmoke;
                    }
                    if (scrollLevel3)
                    {
                        lev3 = Color.WhiteSmoke;
                    }
                    if (scrollLevel4)
                    {
                        lev4 = Color.WhiteSmoke;
                    }
                    if (scrollLevel5)
                    {
                        lev5 = Color.WhiteSmoke;
                    }
                    if (scrollLevel6)
                    {
                        lev6 = Color.WhiteSmoke;
                    }
                    if (scrollLevel7)
                    {
                        lev7 = Color.WhiteSmoke;
                    }
                    if (scrollLevel8)
                    {
                        lev8 = Color.WhiteSmoke;
                    }
                    if (scrollLevel9)
                    {
                        lev9 = Color.WhiteSmoke;
                    }
                    if (scrollLevel10)
                    {
                        lev10 = Color.WhiteSmoke;
                    }
                    if (scrollLevel11)
                    {
                        lev11 = Color.WhiteSmoke;
                    }
                    if (scrollLevel12)
                    {
                        lev12 = Color.WhiteSmoke;
                    }
                    if (scrollLevel13)
                    {
                        lev13 = Color.WhiteSmoke;
                    }
                    if (scrollLevel14)
                    {
                        lev14 = Color.WhiteSmoke;
                    }
                    if (scrollLevel15)
                    {
                        lev15 = Color.WhiteSmoke;
                    }
                    canvas.drawRect(LevelBack, levelBack, back);
                    canvas.drawRect(Level1Head, level1head, Color.White);
                    canvas.drawRect(Level2Head, level2head, Color.White);
                    canvas.drawRect(Level3Head, level3head, Color.White);
                    canvas.drawRect(Level1, level1, lev1);
                    canvas.drawRect(Level2, level2, lev2);
                    canvas.drawRect(Level3, level3, lev3);
                    canvas.drawRect(Level4, level4, lev4);
                    canvas.drawRect(Level5, level5, lev5);
                    canvas.drawRect(Level6, level6, lev6);
                    canvas.drawRect(Level7, level7, lev7);
                    canvas.drawRect(Level8, level8, lev8);
                    canvas.drawRect(Level9, level9, lev9);
                    canvas.drawRect(Level10, level10, lev10);
                    canvas.drawRect(Level11, level11, lev11);
                    canvas.drawRect(Level12, level12, lev12);
                    canvas.drawRect(Level13, level13, lev13);
                    canvas.drawRect(Level14, level14, lev14);
                    canvas.drawRect(Level15, level15, lev15);
                    
                    canvas.BeginSpritePass(BlendState.AlphaBlend);
                    canvas.EndSpritePass();
                    
                    break;

                case GameState.Play:
                    //level active, not in pause menu
                    if (currentWorld != null && !paused)
                    {
                        currentWorld.Draw(canvas); //actual level drawer
                        // With playZoom at 1.75 the clamp gives 0.75. The HUD shift term
                        // Width·0.75·3/(1.75·6) is about 0.214 of the canvas size, which pulls the
                        // HUD inward to match the zoom.
                        float drawScale = MathHelper.Clamp(playZoom - 1, 0, 100); //clamps the scaling for the larger portions of this drawing

                        Vector2 HUDLayer = new Vector2(
                            canvas.Width / 40 + canvas.Width * drawScale * 3 / (playZoom * 6),
                            canvas.Height / 32 + canvas.Height * drawScale * 3 / (playZoom * 6));
                        // The camera position is added so the HUD stays fixed on screen while the
                        // view scrolls.
                        HUDLayer += canvas.Camera.Position;

                        // The hearts are spaced by their own width plus a 5 px gap, one per point
                        // of Avatar.Health.
                        float heartWidth = heart.Width + 5;

                        canvas.BeginSpritePass(BlendState.AlphaBlend);

                        //draws the health of the player
                        for (int i = 0; i < ((PlatformWorldController)currentWorld).Avatar.Health; i++)
                        {
                            canvas.DrawOverlay(heart, Color.White, HUDLayer);
                            HUDLayer.X += heartWidth;
                        }
                        
                        //portion for the Helium the player has
                        HUDLayer = new Vector2(
                        canvas.Width / 3.5f - canvas.Width / 8 + canvas.Width * drawScale * 3 / (playZoom * 6) - 125,
                        canvas.Height / 23 + canvas.Height * drawScale * 3 / (playZoom * 6) + 20);
                        HUDLayer += canvas.Camera.Position;
                        //when there are considered balloons in the holder and if the balloons cap is configged correctly (crude error fix)
                        if (((PlatformWorldController)currentWorld).CurrentBalloons.Count > 0 && ((PlatformWorldController)currentWorld).CurrentBalloons[0].Cap > ((PlatformWorldController)currentWorld).CurrentBalloons[0].MinCap + 1)
                        {
                            float fMax = ((PlatformWorldController)currentWorld).CurrentBalloons[0].MaxCap;
                            float fMin = ((PlatformWorldController)currentWorld).CurrentBalloons[0].MinCap;
                            // The border grows with the balloon's range. For example, MaxCap 40
                            // and MinCap 10 give an X scale of 30/6 + .4 = 5.4.
                            canvas.DrawOverlay(meterborder, Color.White, HUDLayer, new Vector2((fMax - fMin) / 6 + .4f, 1.9f));
                            float fCap = ((PlatformWorldController)currentWorld).CurrentBalloons[0].Cap;
                            Vector2 Scale = new Vector2((fCap - fMin - 1) / 6, 1.5f);
                            // The colour goes from red to green as Cap goes from MinCap to MaxCap.
                            Color FillBar = Color.Lerp(Color.Firebrick, Color.LawnGreen, (fCap - fMin) / (fMax - fMin));
                            // The fill is shifted left by half the missing capacity, so a partly
                            // empty bar stays anchored toward one side of the border.
                            canvas.DrawOverlay(meter, FillBar, HUDLayer - new Vector2((fMax - fCap) / 2, 0), Scale);
                        }

                        //draw for the flashing when the ship dies
                        if (((PlatformWorldController)currentWorld).DeadZep != null)
                        {
                            Vector2 pos = new Vector2(canvas.Width / 2,
                            canvas.Height / 2) + canvas.Camera.Position;
                            canvas.DrawOverlay(failure, Color.White, pos);
                        }

                        canvas.EndSpritePass();
                    }

                    //pause menu
                    else if (paused)
                    {
                        base.IsMouseVisible = true;
                        canvas.BeginBackgroundPass();
                        canvas.EndBackgroundPass();
                        Vector2 pos = new Vector2(canvas.Width / 2,
                                canvas.Height / 2-100) +
                                canvas.Camera.Position;
                        canvas.drawRect(soundIcon, soundI, Color.Thistle);
                        canvas.drawRect(musicIcon, musicI, Color.Thistle);
                        Color menuColor = Color.Thistle;
                        if (scrollMenu)
                        {
                            menuColor = Color.WhiteSmoke;
                        }
                        canvas.drawRect(menuButton, menu, menuColor);
                        Color pauseC1 = Color.Thistle;
                        if (scrollsoundL)
                        {
                            pauseC1 = Color.WhiteSmoke;
                        }
                        canvas.drawRect(leftArrow, soundL, pauseC1);
                        Color pauseC2 = Color.Thistle;
                        if (scrollsoundR)
                        {
                            pauseC2 = Color.WhiteSmoke;
                        }
                        canvas.drawRect(rightArrow, soundR, pauseC2);
                        Color c3 = Color.Thistle;
                        if (scrollmusicL)
                        {
                            c3 = Color.WhiteSmoke;
                        }
                        canvas.drawRect(leftArrow, musicL,c3);
                        Color c4 = Color.Thistle;
                        if (scrollmusicR)
                        {
                            c4 = Color.WhiteSmoke;
                        }
                        canvas.drawRect(rightArrow, musicR, c4);

                        //boarders for the volume meters for music and sound
                        Rectangle rmax = new Rectangle(canvas.Width / 2 - 40, canvas.Height / 2 + 110, 140, 20);
                        Rectangle rv = new Rectangle(canvas.Width / 2 - 40, canvas.Height / 2 + 110, 140 - (int)((1 - MediaPlayer.Volume) * 140), 20);
                        canvas.drawRect(meterborder, rmax, Color.White);
                        canvas.drawRect(meter, rv, Color.MediumPurple);
                        Rectangle rmax1 = new Rectangle(canvas.Width / 2 - 40, canvas.Height / 2 + 50, 140, 20);
                        Rectangle rv1 = new Rectangle(canvas.Width / 2 - 40, canvas.Height / 2 + 50, 140 - (int)((1 - ((PlatformWorldController)currentWorld).SoundVolume) * 140), 20);
                        canvas.drawRect(meterborder, rmax1, Color.White);
                        canvas.drawRect(meter, rv1, Color.MediumPurple);

                        canvas.BeginSpritePass(BlendState.AlphaBlend);
                        canvas.DrawOverlay(pauseTexture, Color.White, pos);

                        canvas.EndSpritePass();
                    }

                    //loading page
                    if (loading > 0)
                    {
                        Vector2 pos = new Vector2(canvas.Width / 2,
                                canvas.Height / 2-100) +
                                canvas.Camera.Position;
                        canvas.BeginSpritePass(BlendState.AlphaBlend);
                        // Loading starts at LOAD_TIME, so the card begins fully opaque and fades over
                        // LOAD_TIME draws.
                        Color fadeBlack = Color.Lerp(Color.Transparent, Color.White, (float)loading / LOAD_TIME);
                        canvas.DrawOverlay(level0, fadeBlack, pos);
                        // The text and number appear from 38 down and use loading+1. They stay one
                        // step more opaque than the card behind them.
                        if (loading < 39)
                        {
                            fadeBlack = Color.Lerp(Color.Transparent, Color.White, (float)(loading + 1) / LOAD_TIME);
                            canvas.DrawOverlay(levelText, fadeBlack, pos);
                            DrawLevelNumber(pos, new Vector2(0, 150), 0, fadeBlack);
                        }
                        canvas.EndSpritePass();
                        // The loading timer is counted down in Draw, not Update. Its length
                        // follows the number of drawn frames.
                        loading -= 1;
                    }


                    //success screen
                    if (currentWorld.Succeeded && !currentWorld.Failed)
                    {
                        canvas.BeginBackgroundPass();
                        canvas.EndBackgroundPass();
                        Vector2 pos = new Vector2(canvas.Width / 2,
                                canvas.Height / 2) +
                                canvas.Camera.Position;
                        canvas.BeginSpritePass(BlendState.AlphaBlend);

                        //Draws the win image and Zep over top of the main game
                        canvas.DrawOverlay(yayZep, Color.White, pos, new Vector2(.65f, .65f));
                        canvas.DrawOverlay(victory, Color.White, pos + new Vector2(0, -100), new Vector2(.5f, .5f));
                            
                        canvas.EndSpritePass();
                    }

                    break;

                case GameState.CutScene:
                    Vector2 pos1 = new Vector2(CanvasWidth / 2, CanvasHeight / 2); //for centering all images (none centered anymore)

                    //draws the layers for the current scene
                    canvas.BeginSpritePass(BlendState.AlphaBlend);
                    // A black copy of the loading background is drawn first, so any area the
                    // moving layers leave uncovered shows black.
                    canvas.DrawOverlay(level0, Color.Black, pos1); //background that is interleaved under each image
                    canvas.DrawOverlay(currentScene1, Color.White, pos1);
                    canvas.EndSpritePass();
                        // The upper layers are drawn with drawRect at their animated rectangles.
                        // The base layer is drawn centred through the sprite pass.
                        canvas.drawRect(currentScene2, sceneLayer2, Color.White);
                        canvas.drawRect(currentScene3, sceneLayer3, Color.White);
                        canvas.drawRect(currentScene4, sceneLayer4, Color.White);
                    

                    //logic for how the scenes fade
                    Color fadeAlpha = Color.White;
                    // The fade uses the timer's fixed 480 range. It fades in from black over the
                    // first 120 ticks and out over the last 120. For example, at 420 the overlay
                    // is half opaque.
                    if (cutsceneTimer < 120) //The very beggining of the cutscene (fade from black)
                    {
                        fadeAlpha = Color.Lerp(Color.White, Color.Transparent, (float)cutsceneTimer / 120);
                    }
                    else if (cutsceneTimer > 360) //the ending of the cutscene (fade out to black)
                    {
                        fadeAlpha = Color.Lerp(Color.Transparent, Color.White, (float)(cutsceneTimer - 360) / 120);
                    }
                    else //normal part of the cutscene (fully transparent)
                    {
                        // Between 120 and 360 the overlay is fully transparent, so the scene is
                        // shown unchanged.
                        fadeAlpha = Color.Transparent;
                    }

                    //draws the transitional black to create fade in and out of black between scenes
                    canvas.BeginSpritePass(BlendState.AlphaBlend);
                    // The fade overlay is drawn last so it covers every layer evenly.
                    canvas.DrawOverlay(level0, fadeAlpha, pos1);
                    canvas.EndSpritePass();
                    break;
            }
            base.Draw(gameTime);
        }
    }
}
