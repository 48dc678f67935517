using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using Physics.Objects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Common;
using FarseerPhysics.Common.ConvexHull;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Collision;
using FarseerPhysics.Controllers;



namespace Physics.Platform {
    /**
     * This world controller runs a platformer level: terrain, enemies, balloons and the avatar
     */
    public class PlatformWorldController : WorldController {

        /// <summary>
        /// Level description that PopulateLevel builds from. NewLevel(false) replaces it with the
        /// XML read from the current level file. NewLevel(true) leaves it untouched, so a
        /// checkpoint restart rebuilds from whatever LevelData the constructor was handed.
        /// </summary>
        private LevelData levelData = new LevelData();

        /// <summary>
        /// All textures are static, so every controller shares the one set that LoadContent loads.
        /// They stay null until LoadContent has run, and PopulateLevel reads them while it builds
        /// objects, so that call has to come first.
        /// </summary>
        public static Texture2D avatarTexture;
        public static Texture2D deadZepTexture;
        public static Texture2D bulletTexture;
        public static Texture2D livesTexture;
        public static Texture2D jumpDust;
        public static Texture2D goalTexture;
        public static Texture2D barrierTexture;
        public static Texture2D groundTexture;
        public static Texture2D groundTTexture;
        public static Texture2D groundBTexture;
        public static Texture2D groundLTexture;
        public static Texture2D groundRTexture;
        public static Texture2D groundTLTexture;
        public static Texture2D groundTRTexture;
        public static Texture2D groundLLTexture;
        public static Texture2D groundLRTexture;
        public static Texture2D groundVTexture;
        public static Texture2D groundVTTexture;
        public static Texture2D groundVBTexture;
        public static Texture2D groundHTexture;
        public static Texture2D groundHLTexture;
        public static Texture2D groundHRTexture;
        public static Texture2D groundATexture;
        public static Texture2D rockSpikeTexture;
        public static Texture2D webTexture;
        public static Texture2D ground3Texture;
        public static Texture2D ground3TTexture;
        public static Texture2D ground3BTexture;
        public static Texture2D ground3LTexture;
        public static Texture2D ground3RTexture;
        public static Texture2D ground3TLTexture;
        public static Texture2D ground3TRTexture;
        public static Texture2D ground3LLTexture;
        public static Texture2D ground3LRTexture;
        public static Texture2D ground3VTexture;
        public static Texture2D ground3VTTexture;
        public static Texture2D ground3VBTexture;
        public static Texture2D ground3HTexture;
        public static Texture2D ground3HLTexture;
        public static Texture2D ground3HRTexture;
        public static Texture2D ground3ATexture;
        public static Texture2D ground1Texture;
        public static Texture2D grass1Texture;
        public static Texture2D ground2Texture;
        public static Texture2D ground2TTexture;
        public static Texture2D ground2BTexture;
        public static Texture2D ground2LTexture;
        public static Texture2D ground2RTexture;
        public static Texture2D ground2TLTexture;
        public static Texture2D ground2TRTexture;
        public static Texture2D ground2LLTexture;
        public static Texture2D ground2LRTexture;
        public static Texture2D ground2VTexture;
        public static Texture2D ground2VTTexture;
        public static Texture2D ground2VBTexture;
        public static Texture2D ground2HTexture;
        public static Texture2D ground2HLTexture;
        public static Texture2D ground2HRTexture;
        public static Texture2D ground2ATexture;
        public static Texture2D rock2tile1Texture;
        public static Texture2D rock2tile2Texture;
        public static Texture2D bone2Texture;
        public static Texture2D can2Texture;
        public static Texture2D diamond2Texture;
        public static Texture2D dino2Texture;
        public static Texture2D gems2Texture;
        public static Texture2D log2Texture;
        public static Texture2D mole2Texture;
        public static Texture2D siameserock2Texture;
        public static Texture2D skull2Texture;
        public static Texture2D balloonTexture;
        public static Texture2D stringTexture;
        public static Texture2D popTexture;

        public static Texture2D patrollerTexture;
        public static Texture2D hopperTexture;
        public static Texture2D shooterTexture;

        public static Texture2D patroller2Texture;
        public static Texture2D hopper2Texture;
        public static Texture2D shooter2Texture;

        public static Texture2D patroller3Texture;
        public static Texture2D hopper3Texture;
        public static Texture2D shooter3Texture;

        public static Texture2D bananaTexture;
        public static Texture2D boulderTexture;
        public static Texture2D snowballTexture;
        public static Texture2D airBubbleTexture;
        public static Texture2D deathTexture;
        /// <summary>
        /// All three spike textures load the same WoodPlank asset. SpikeObjects are created with
        /// spikeTexture2 and are then switched to rockSpikeTexture or icicleTexture according to
        /// their type.
        /// </summary>
        public static Texture2D spikeTexture1;
        public static Texture2D spikeTexture2;
        public static Texture2D spikeTexture3;
        public static Texture2D thornTexture;
        public static Texture2D icicleTexture;
        public static Texture2D weedTexture;

        public static Texture2D treeTexture;
        public static Texture2D shrubTexture;
        public static Texture2D mushroom1Texture;
        public static Texture2D mushroom2Texture;
        public static Texture2D flower1Texture;
        public static Texture2D flower2Texture;
        public static Texture2D rock1Texture;
        public static Texture2D rock2Texture;
        public static Texture2D dinoTexture;
        public static Texture2D diamondTexture;
        public static Texture2D logTexture;
        public static Texture2D burningTexture;
        public static Texture2D eyesTexture;
        public static Texture2D flagTexture;
        public static Texture2D batsTexture;
        public static Texture2D dino3Texture;
        public static Texture2D moleTexture;
        public static Texture2D mossrockTexture;
        public static Texture2D mossrock2Texture;
        public static Texture2D mushroom3Texture;
        public static Texture2D pinetreeTexture;
        public static Texture2D plantTexture;
        public static Texture2D plant2Texture;
        public static Texture2D poinsettiaTexture;
        public static Texture2D rockpileTexture;
        public static Texture2D skullTexture;
        public static Texture2D snowbushTexture;
        public static Texture2D snowbush2Texture;
        public static Texture2D snowmanTexture;

        public static Texture2D vineSpriteTexture;
        public static Texture2D webSpriteTexture;
        public static Texture2D weedSpriteTexture;
        public static Texture2D rightSignTexture;
        public static Texture2D leftSignTexture;
        /// <summary>
        /// Tutorial sign images. They are reached only through the Sign1 to Sign12 decoration types
        /// in PopulateLevel.
        /// </summary>
        private static Texture2D sign1Texture;
        private static Texture2D sign2Texture;
        private static Texture2D sign3Texture;
        private static Texture2D sign4Texture;
        private static Texture2D sign5Texture;
        private static Texture2D sign6Texture;
        private static Texture2D sign7Texture;
        private static Texture2D sign8Texture;
        private static Texture2D sign9Texture;
        private static Texture2D sign10Texture;
        private static Texture2D sign11Texture;
        private static Texture2D sign12Texture;

        /// <summary>
        /// Static, so the value outlives a controller. The next constructor compares the song
        /// already playing with the one its level wants and leaves the music alone when they match.
        /// </summary>
        private static Song song;
        private static Song newsong;
        private static Song jungle;
        private static Song cave;
        private static Song mountain;
        private static SoundEffect fire;
        /// <summary>
        /// Holds only the latest fire sound. Before a new instance is created, the previous one is
        /// disposed.
        /// </summary>
        private static SoundEffectInstance firei;
        /// <summary>
        /// Counts the Update calls in which the avatar fires while holding a usable balloon. When
        /// the count passes firecd, the fire sound restarts and the count goes back to zero.
        /// </summary>
        private int firetimer = 0;
        private int firecd;
        private static SoundEffect jump;
        private static SoundEffectInstance jumpi;
        private static SoundEffect pop;
        private static SoundEffectInstance popi;
        private static SoundEffect ouch;
        private static SoundEffectInstance ouchi;
        private static SoundEffect death;
        private static SoundEffectInstance deathi;
        private static SoundEffect yay;
        private static SoundEffectInstance yayi;
        /// <summary>
        /// Guards the death sound. The constructor sets it to true, and it is cleared the first
        /// time the death condition is seen, so each controller plays the sound at most once.
        /// </summary>
        private bool dieonce;
        /// <summary>
        /// Loads every asset this controller uses into the static fields. It has to run once before
        /// a PlatformWorldController is built: the constructor creates instances from yay, ouch and
        /// death, and PopulateLevel passes these textures to the objects it creates.
        /// </summary>
        public static void LoadContent(ContentManager content) {
            avatarTexture = content.Load<Texture2D>("Platform\\DragonFrames");
            deadZepTexture = content.Load<Texture2D>("Platform\\ZepDeath");
            bulletTexture = content.Load<Texture2D>("Platform\\bullet");
            livesTexture = content.Load<Texture2D>("Platform\\heart");
            jumpDust = content.Load<Texture2D>("Platform\\JumpDust");
            barrierTexture = content.Load<Texture2D>("Platform\\barrier");
            goalTexture = content.Load<Texture2D>("Platform\\Scale");

            ground1Texture = content.Load<Texture2D>("Platform\\GroundTile1");
            grass1Texture = content.Load<Texture2D>("Platform\\GrassTile1");

            ground2Texture = content.Load<Texture2D>("Platform\\GroundTile2");
            ground2TTexture = content.Load<Texture2D>("Platform\\GroundTile2T");
            ground2BTexture = content.Load<Texture2D>("Platform\\GroundTile2B");
            ground2LTexture = content.Load<Texture2D>("Platform\\GroundTile2L");
            ground2RTexture = content.Load<Texture2D>("Platform\\GroundTile2R");
            ground2TLTexture = content.Load<Texture2D>("Platform\\GroundTile2TL");
            ground2TRTexture = content.Load<Texture2D>("Platform\\GroundTile2TR");
            ground2LLTexture = content.Load<Texture2D>("Platform\\GroundTile2LL");
            ground2LRTexture = content.Load<Texture2D>("Platform\\GroundTile2LR");
            ground2VTexture = content.Load<Texture2D>("Platform\\GroundTile2V");
            ground2VTTexture = content.Load<Texture2D>("Platform\\GroundTile2VT");
            ground2VBTexture = content.Load<Texture2D>("Platform\\GroundTile2VB");
            ground2HTexture = content.Load<Texture2D>("Platform\\GroundTile2H");
            ground2HLTexture = content.Load<Texture2D>("Platform\\GroundTile2HL");
            ground2HRTexture = content.Load<Texture2D>("Platform\\GroundTile2HR");
            ground2ATexture = content.Load<Texture2D>("Platform\\GroundTile2A");

            rock2tile1Texture = content.Load<Texture2D>("Platform\\Rock2Tile1");
            rock2tile2Texture = content.Load<Texture2D>("Platform\\Rock2Tile2");
            bone2Texture = content.Load<Texture2D>("Platform\\bone2");
            can2Texture = content.Load<Texture2D>("Platform\\can2");
            diamond2Texture = content.Load<Texture2D>("Platform\\diamond2");
            dino2Texture = content.Load<Texture2D>("Platform\\dino2");
            gems2Texture = content.Load<Texture2D>("Platform\\gems2");
            log2Texture = content.Load<Texture2D>("Platform\\log2");
            mole2Texture = content.Load<Texture2D>("Platform\\mole2");
            siameserock2Texture = content.Load<Texture2D>("Platform\\siameserock2");
            skull2Texture = content.Load<Texture2D>("Platform\\skull2");

            groundTexture = content.Load<Texture2D>("Platform\\GroundTile");
            groundTTexture = content.Load<Texture2D>("Platform\\GroundTileT");
            groundBTexture = content.Load<Texture2D>("Platform\\GroundTileB");
            groundLTexture = content.Load<Texture2D>("Platform\\GroundTileL");
            groundRTexture = content.Load<Texture2D>("Platform\\GroundTileR");
            groundTLTexture = content.Load<Texture2D>("Platform\\GroundTileTL");
            groundTRTexture = content.Load<Texture2D>("Platform\\GroundTileTR");
            groundLLTexture = content.Load<Texture2D>("Platform\\GroundTileLL");
            groundLRTexture = content.Load<Texture2D>("Platform\\GroundTileLR");
            groundVTexture = content.Load<Texture2D>("Platform\\GroundTileV");
            groundVTTexture = content.Load<Texture2D>("Platform\\GroundTileVT");
            groundVBTexture = content.Load<Texture2D>("Platform\\GroundTileVB");
            groundHTexture = content.Load<Texture2D>("Platform\\GroundTileH");
            groundHLTexture = content.Load<Texture2D>("Platform\\GroundTileHL");
            groundHRTexture = content.Load<Texture2D>("Platform\\GroundTileHR");
            groundATexture = content.Load<Texture2D>("Platform\\GroundTileA");
            rockSpikeTexture = content.Load<Texture2D>("Platform\\RockSpike");
            webTexture = content.Load<Texture2D>("Platform\\web");

            ground3Texture = content.Load<Texture2D>("Platform\\GroundTile3");
            ground3TTexture = content.Load<Texture2D>("Platform\\GroundTile3T");
            ground3BTexture = content.Load<Texture2D>("Platform\\GroundTile3B");
            ground3LTexture = content.Load<Texture2D>("Platform\\GroundTile3L");
            ground3RTexture = content.Load<Texture2D>("Platform\\GroundTile3R");
            ground3TLTexture = content.Load<Texture2D>("Platform\\GroundTile3TL");
            ground3TRTexture = content.Load<Texture2D>("Platform\\GroundTile3TR");
            ground3LLTexture = content.Load<Texture2D>("Platform\\GroundTile3LL");
            ground3LRTexture = content.Load<Texture2D>("Platform\\GroundTile3LR");
            ground3VTexture = content.Load<Texture2D>("Platform\\GroundTile3V");
            ground3VTTexture = content.Load<Texture2D>("Platform\\GroundTile3VT");
            ground3VBTexture = content.Load<Texture2D>("Platform\\GroundTile3VB");
            ground3HTexture = content.Load<Texture2D>("Platform\\GroundTile3H");
            ground3HLTexture = content.Load<Texture2D>("Platform\\GroundTile3HL");
            ground3HRTexture = content.Load<Texture2D>("Platform\\GroundTile3HR");
            ground3ATexture = content.Load<Texture2D>("Platform\\GroundTile3A");
            icicleTexture = content.Load<Texture2D>("Platform\\Icicle");
            weedTexture = content.Load<Texture2D>("Platform\\Weed");

            balloonTexture = content.Load<Texture2D>("Platform\\balloon");
            stringTexture = content.Load<Texture2D>("Platform\\BalloonString");
            popTexture = content.Load<Texture2D>("Platform\\BalloonPop");

            patrollerTexture = content.Load<Texture2D>("Platform\\BoarSprite");
            hopperTexture = content.Load<Texture2D>("Platform\\BerrySprite");
            shooterTexture = content.Load<Texture2D>("Platform\\MonkeySprite");

            patroller2Texture = content.Load<Texture2D>("Platform\\WolfSprite");
            hopper2Texture = content.Load<Texture2D>("Platform\\BobcatSprite");
            shooter2Texture = content.Load<Texture2D>("Platform\\BearSprite");

            patroller3Texture = content.Load<Texture2D>("Platform\\YakSprite");
            hopper3Texture = content.Load<Texture2D>("Platform\\RamSprite");
            shooter3Texture = content.Load<Texture2D>("Platform\\YetiSprite");

            bananaTexture = content.Load<Texture2D>("Platform\\Banana");
            boulderTexture = content.Load<Texture2D>("Platform\\Rock");
            snowballTexture = content.Load<Texture2D>("Platform\\Snowball");
            deathTexture = content.Load<Texture2D>("Platform\\DeathAnimation");
            airBubbleTexture = content.Load<Texture2D>("Platform\\airbubble");
            spikeTexture1 = content.Load<Texture2D>("Platform\\WoodPlank");
            spikeTexture2 = content.Load<Texture2D>("Platform\\WoodPlank");
            spikeTexture3 = content.Load<Texture2D>("Platform\\WoodPlank");
            thornTexture = content.Load<Texture2D>("Platform\\thorn");

            treeTexture = content.Load<Texture2D>("Platform\\tree");
            shrubTexture = content.Load<Texture2D>("Platform\\shrub");
            mushroom1Texture = content.Load<Texture2D>("Platform\\Mushroom1");
            mushroom2Texture = content.Load<Texture2D>("Platform\\Mushroom2");
            flower1Texture = content.Load<Texture2D>("Platform\\flowers1");
            flower2Texture = content.Load<Texture2D>("Platform\\flowers2");
            rock1Texture = content.Load<Texture2D>("Platform\\decorRock1");
            rock2Texture = content.Load<Texture2D>("Platform\\decorRock2");
            dinoTexture = content.Load<Texture2D>("Platform\\dino");
            diamondTexture = content.Load<Texture2D>("Platform\\diamond");
            logTexture = content.Load<Texture2D>("Platform\\log");
            eyesTexture = content.Load<Texture2D>("Platform\\eyes");
            batsTexture = content.Load<Texture2D>("Platform\\bats");
            dino3Texture = content.Load<Texture2D>("Platform\\dino3");
            moleTexture = content.Load<Texture2D>("Platform\\mole");
            mossrockTexture = content.Load<Texture2D>("Platform\\mossrock");
            mossrock2Texture = content.Load<Texture2D>("Platform\\mossrock2");
            mushroom3Texture = content.Load<Texture2D>("Platform\\Mushrooms");
            pinetreeTexture = content.Load<Texture2D>("Platform\\pinetree");
            plantTexture = content.Load<Texture2D>("Platform\\plant");
            plant2Texture = content.Load<Texture2D>("Platform\\plant2");
            poinsettiaTexture = content.Load<Texture2D>("Platform\\poinsettia");
            rockpileTexture = content.Load<Texture2D>("Platform\\rockpile");
            skullTexture = content.Load<Texture2D>("Platform\\skull");
            snowbushTexture = content.Load<Texture2D>("Platform\\snowbush");
            snowbush2Texture = content.Load<Texture2D>("Platform\\snowbush2");
            snowmanTexture = content.Load<Texture2D>("Platform\\snowman");

            vineSpriteTexture = content.Load<Texture2D>("Platform\\VineSprite");
            webSpriteTexture = content.Load<Texture2D>("Platform\\WebSprite");
            weedSpriteTexture = content.Load<Texture2D>("Platform\\WeedSprite");
            flagTexture = content.Load<Texture2D>("Platform\\Flag");
            rightSignTexture = content.Load<Texture2D>("Platform\\rightSign");
            leftSignTexture = content.Load<Texture2D>("Platform\\leftSign");
            sign1Texture = content.Load<Texture2D>("Platform\\tutorial1");
            sign2Texture = content.Load<Texture2D>("Platform\\tutorial2");
            sign3Texture = content.Load<Texture2D>("Platform\\tutorial3");
            sign4Texture = content.Load<Texture2D>("Platform\\tutorial4");
            sign5Texture = content.Load<Texture2D>("Platform\\tutorial5");
            sign6Texture = content.Load<Texture2D>("Platform\\tutorial6");
            sign7Texture = content.Load<Texture2D>("Platform\\tutorial7");
            sign8Texture = content.Load<Texture2D>("Platform\\tutorial8");
            sign9Texture = content.Load<Texture2D>("Platform\\tutorial9");
            sign10Texture = content.Load<Texture2D>("Platform\\tutorial10");
            sign11Texture = content.Load<Texture2D>("Platform\\tutorial11");
            sign12Texture = content.Load<Texture2D>("Platform\\tutorial12");


            // One song for each group of levels. The constructor maps level numbers 0 to 5, 6 to
            // 10 and 11 to 15 onto these three.
            jungle = content.Load<Song>("Sound\\SillyFun");
            cave = content.Load<Song>("Sound\\TheBuilder");
            mountain = content.Load<Song>("Sound\\FrostWaltz");
            fire = content.Load<SoundEffect>("Sound\\fire");
            jump = content.Load<SoundEffect>("Sound\\jump");
            pop = content.Load<SoundEffect>("Sound\\pop");
            ouch = content.Load<SoundEffect>("Sound\\ouch");
            death = content.Load<SoundEffect>("Sound\\death");
            yay = content.Load<SoundEffect>("Sound\\yay");
        }
        /// <summary>
        /// Returns the ouch instance made in the constructor. The backing field is static, so Ouch
        /// and Yay return the instances from the most recently built controller, whichever
        /// controller is asked.
        /// </summary>
        public SoundEffectInstance Ouch {
            get { return ouchi; }
        }
        public SoundEffectInstance Yay {
            get { return yayi; }
        }
        /// <summary>
        /// Releases nothing. The loaded assets stay with the ContentManager that loaded them, and
        /// the static fields keep their references.
        /// </summary>
        public static void UnloadContent() {
        }


        public const float REWARD_PERCENTAGE = 1.7f;

        /** The width of the game world in Box2d units */
        private const float WIDTH = 48.0f;
        /** The height of the game world in Box2d units */
        private const float HEIGHT = 15.0f;
        /** The downward gravity in this world (units are N/kg) */
        private const float GRAVITY = 9.8f;
        /// <summary>
        /// Density for terrain polygons. The ground tiles are also made BodyType.Static, so their
        /// mass does not matter to the simulation.
        /// </summary>
        private const float BASIC_DENSITY = 0.0f;
        /// <summary>
        /// Restitution shared by every terrain polygon, whatever its texture.
        /// </summary>
        private const float BASIC_RESTITION = 0.1f;
        /// <summary>
        /// Density passed to the needles made by ProjectileEnemy.CreateNeedle and to the avatar's
        /// fire bullets from CreateFire.
        /// </summary>
        private const float HEAVY_DENSITY = 10.0f;
        /// <summary>
        /// Used as the X of the dimension vector for every BalloonString, both the starting one and
        /// each level balloon's string.
        /// </summary>
        private const float BRIDGE_WIDTH = 6.0f;
        /// <summary>
        /// Y limit past which the avatar dies and enemies are removed. Gravity points along +Y
        /// here, so a larger Y is lower. The value 15 matches HEIGHT, the bottom of the world
        /// bounds.
        /// </summary>
        private const float DEATH_FALL = 15.0f;
        /// <summary>
        /// Number of consecutive Update calls the avatar may spend more than MAX_DIST from its held
        /// balloon before that balloon is released.
        /// </summary>
        public const int HANGLIMIT = 70;
        /// <summary>
        /// Distance in world units between the avatar and the held balloon beyond which Update
        /// counts the avatar as hanging. At 0.14 past this distance, Update also cancels input that
        /// moves the avatar away from the balloon.
        /// </summary>
        private const float MAX_DIST = 1.4f;
        #region Fields
        /// <summary>
        /// PopulateLevel sets this to the last Flag decoration in the level's list. It stays null
        /// when the level has no Flag.
        /// </summary>
        public DecorationObject currentFlag = null;
        /** The avatar */
        protected AvatarObject avatar;
        /// <summary>
        /// The death decoration. It is null while the avatar lives. Update creates it on the first
        /// frame of death, and while it is non-null Update keeps the avatar in the dead state until
        /// its FadeCount passes 23. NewLevel(true) clears it.
        /// </summary>
        protected DecorationObject deadZep = null;
        /// <summary>
        /// Avatar size recorded by PopulateLevel, always 0.45 by 0.45.
        /// </summary>
        protected Vector2 avatarDim;
        public AvatarObject Avatar {
            get { return avatar; }
        }
        /// <summary>
        /// Consecutive Update calls spent beyond MAX_DIST from the held balloon. It resets when the
        /// avatar comes back in range, when the balloon is released and when a detached balloon
        /// floats away.
        /// </summary>
        protected int hanging = 0;
        public AvatarForceController AvatarForceControl {
            get { return forceController; }
        }
        public List<BulletObject> FadingBullets {
            get { return fadingBullets; }
        }
        /// <summary>
        /// Checkpoint index. This class only stores it and hands it out through CurrentCheckpoint.
        /// </summary>
        protected int currentCheckPt = 0;

        /// <summary>
        /// The serializer and the stream are rebuilt on every NewLevel call, and the stream is
        /// closed before that method goes on.
        /// </summary>
        private XmlSerializer serializer;
        private FileStream fs;
        /// <summary>
        /// Level files sorted by name in the constructor. CurrentLevel indexes into this array, and
        /// LastLevel is its last index.
        /// </summary>
        private FileInfo[] Levels;


        /// <summary>
        /// Goal sensor built from levelData.goal. NewLevel flags the old one for removal before a
        /// rebuild.
        /// </summary>
        protected SensorObject goalDoor;


        /// <summary>
        /// forceController and balloonForceController are created and registered with the world in
        /// PopulateLevel. collisionContr is made in the constructor and receives every
        /// begin-contact event through ContactStarted.
        /// </summary>
        protected AvatarForceController forceController;
        protected BalloonForceController balloonForceController;
        protected CollisionController collisionContr;
        /// <summary>
        /// The range MAX_IMP minus MIN_IMP from AvatarForceController. Update scales
        /// forceController.impy across this range by the held balloon's Cap/MaxCap.
        /// </summary>
        protected float impydiff;
        /// <summary>
        /// Balloons the avatar carries. Index 0 is the balloon joined to the avatar through
        /// currentJoint. Update reads only that entry for jumping, hanging and firing, and it
        /// removes any entry whose Cap reaches zero.
        /// </summary>
        protected List<BalloonObject> currentBalloons;
        /// <summary>
        /// Revolute joint between the avatar body and the last segment of the starting string.
        /// Update rewrites its WorldAnchorA every frame and sets its Breakpoint to zero to let go
        /// of the balloon.
        /// </summary>
        protected Joint currentJoint;
        /// <summary>
        /// Balloons that Update pops and clears in the same way as currentBalloons. PopulateLevel
        /// recreates this list empty on every rebuild.
        /// </summary>
        protected List<BalloonObject> balloonQueue;
        protected InputController avatarInput;
        protected HashSet<Fixture> sensorFixtures;
        /// <summary>
        /// Needles and fire bullets that are still alive. Update counts each one's Fade down to
        /// zero, then flags it for removal and drops it from the list.
        /// </summary>
        protected List<BulletObject> fadingBullets;

        /// <summary>
        /// Living enemies, walked by the per-frame loop in Update. Enemies that fall out of the
        /// world are removed from this list.
        /// </summary>
        protected List<EnemyObject> Enemies;
        /// <summary>
        /// Shooters whose shot has started. Each one releases its needle when its animation reaches
        /// frame 5 and then leaves this list.
        /// </summary>
        protected List<ProjectileEnemy> WaitShot;

        /** A reference to the game canvas */
        private GameCanvas canvas;


        public AvatarForceController ForceController {
            get { return forceController; }
        }

        public SensorObject GoalDoor {
            get { return goalDoor; }
        }



        public List<BalloonObject> CurrentBalloons {
            get { return currentBalloons; }
        }



        public float ImpyDiff {
            get { return impydiff; }
        }

        public DecorationObject DeadZep {
            get { return deadZep; }
        }





        /// <summary>
        /// Reads and writes SoundEffect.MasterVolume, which is global to XNA sound, so it changes
        /// every sound effect in the game and not only this controller's.
        /// </summary>
        public float SoundVolume {
            get { return SoundEffect.MasterVolume; }
            set { SoundEffect.MasterVolume = value; }

        }

        public int Hanging {
            get { return hanging; } set { hanging = value; }
        }


        public LevelData LD {
            get { return levelData; } set { levelData = value; }
        }

        public Joint CurrentJoint {
            get { return currentJoint; } set { currentJoint = value; }
        }

        public BalloonForceController BForceController {
            get { return balloonForceController; } set { balloonForceController = value; }
        }
        public int CurrentCheckpoint
        {
            get { return currentCheckPt; }
            set { currentCheckPt = value; }
        }
        public DecorationObject CurrentFlag
        {
            get { return currentFlag; }
            set { currentFlag = value; }
        }

        #endregion

        /// <summary>
        /// Tiny circle bodies that pin far-off level balloons in place through each balloon's
        /// Holder joint.
        /// </summary>
        public List<Body> invisibleAnchors = new List<Body>();

        /// <summary>
        /// Every BalloonString made by PopulateLevel, with the starting string first.
        /// </summary>
        public List<BalloonString> balloonStrings = new List<BalloonString>();



        /// <summary>
        /// Builds the controller for the given level number, with world bounds from (0, 0) to
        /// (WIDTH, HEIGHT) and gravity of GRAVITY along +Y. A non-null lvlDta rebuilds the level
        /// from that data as a checkpoint restart; otherwise the level file is read fresh.
        /// LoadContent must already have run.
        /// </summary>
        public PlatformWorldController(GameCanvas canv, int level, LevelData lvlDta)
            : base(new Vector4(0, 0, WIDTH, HEIGHT), new Vector2(0, GRAVITY)) {
            firetimer = 0;
            // The level number picks the area song: 0 to 5 get jungle, 6 to 10 cave, and 11 to 15
            // mountain. Any other number leaves newsong at the static value left by the previous
            // controller.
            switch (level) {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    newsong = jungle;
                    break;
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                    newsong = cave;
                    break;
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                    newsong = mountain;
                    break;
            }
            // Playback restarts only when the wanted song differs from the last one or nothing is
            // playing, so moving between levels of the same area keeps the song running.
            if (song != newsong || MediaPlayer.State != MediaState.Playing || levelData == null) {
                song = newsong;
                MediaPlayer.Stop();
                MediaPlayer.Play(song);
            }
            // New sound instances are made on every construction. Ouch and Yay expose the first
            // two.
            yayi = yay.CreateInstance();
            ouchi = ouch.CreateInstance();
            deathi = death.CreateInstance();
            dieonce = true;
            canvas = canv;
            avatarInput = new InputController();
            sensorFixtures = new HashSet<Fixture>();

            // Must be set before NewLevel, which uses it to pick the file from Levels.
            CurrentLevel = level;
            // Level files are every file under Content/Levels, including subfolders. CurrentLevel
            // indexes this array, so it is sorted by file name: Level00, Level01 and on.
            DirectoryInfo d = new DirectoryInfo("Content/Levels");
            this.Levels = d.GetFiles("*", SearchOption.AllDirectories);
            Array.Sort(this.Levels, (a, b) => string.CompareOrdinal(a.Name, b.Name));
            // With 16 level files, for example, LastLevel is 15. NewLevel populates the world only
            // when CurrentLevel is at most this value.
            LastLevel = Levels.Length - 1;
            // Checkpoint path: adopt the supplied LevelData and skip reading the file. Fresh path:
            // clear currentFlag and deserialize the level file.
            if (lvlDta != null) {
                levelData = lvlDta;

                NewLevel(true);
            } else {
                currentFlag = null;
                NewLevel(false);
            }
            // Created after NewLevel has registered ContactStarted, which forwards to this
            // controller, so no contact may be reported until construction has finished.
            collisionContr = new CollisionController(this);
        }

        /// <summary>
        /// Loads or reuses the LevelData for CurrentLevel, marks the current world contents for
        /// removal and rebuilds the level. With checkpt true, levelData is kept and deadZep is
        /// cleared; with checkpt false, levelData is replaced by the file's XML. Old objects are
        /// only flagged with Remove here, while PopulateLevel adds the new ones immediately.
        /// </summary>
        public void NewLevel(bool checkpt) {
            // A new serializer is made on every call. Unknown XML nodes and attributes are routed
            // to the two handlers below instead of stopping the read.
            serializer = new XmlSerializer(typeof(LevelData));
            serializer.UnknownNode
                += new XmlNodeEventHandler(serializer_UnknownNode);
            serializer.UnknownAttribute
                += new XmlAttributeEventHandler(serializer_UnknownAttribute);

            // The level file is opened on both paths. With checkpt true it is closed again without
            // being read. FileMode.Open throws if the file is missing.
            fs = new FileStream(Levels[CurrentLevel].FullName, FileMode.Open);
            fs.Position = 0;

            if (!checkpt) {
                levelData = (LevelData)serializer.Deserialize(fs);
            } else {

                this.deadZep = null;
            }
            fs.Close();

            // Flag all physics objects for removal
            LinkedList<PhysicsObject> allpos = this.AllObjects;
            foreach (PhysicsObject po in allpos) {
                po.Remove = true;
            }
            // The goal sensor is also flagged on its own. It is null only before the first
            // PopulateLevel.
            if (goalDoor != null) {
                goalDoor.Remove = true;
            }


            // Repopulate the world
            if (CurrentLevel <= LastLevel) {
                // PopulateLevel runs only while CurrentLevel is no greater than LastLevel.
                PopulateLevel();
            }

        }

        /// <summary>
        /// Logs the name and text of any XML node that LevelData has no member for. The node itself
        /// is skipped.
        /// </summary>
        protected void serializer_UnknownNode(object sender, XmlNodeEventArgs e) {

            Console.WriteLine("Unknown Node:" + e.Name + "\t" + e.Text);

        }

        /// <summary>
        /// Unknown XML attributes are ignored without any output.
        /// </summary>
        protected void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e) {
        }
        /**
         * Lays out the game geography.
         */
        private void PopulateLevel() {
            // The bullet and balloon lists start empty on each rebuild. Objects are added in this
            // order: decorations marked stacked, terrain, the remaining decorations, enemies, the
            // avatar with its starting string and balloon, thorns, spikes, the goal, the
            // controllers, the contact handlers, and last the level's balloons.
            fadingBullets = new List<BulletObject>();
            balloonQueue = new List<BalloonObject>();
            currentBalloons = new List<BalloonObject>();

            // Decorations whose branch leaves stacked false wait in this list and are added only
            // after all the terrain. Stacked ones are added at once, ahead of the terrain
            // polygons.
            List<DecorationObject> toBeStacked = new List<DecorationObject>();


            PhysicsObject physObj;
            

            foreach (MiniDecoration d in levelData.decorations) {
                // Default for any dtype not matched below: a 1 by 1 object with shrubTexture. It
                // keeps stacked false, so it goes into the world after the terrain.
                DecorationObject o = new DecorationObject(shrubTexture, d.position, 1, 1, d.dtype);
                bool stacked = false;
                // Each branch chooses texture, width and height, and for some types a Y offset.
                // Positive offsets move the object down, since +Y is down in this world; for
                // example, a Log listed at (10, 5) is placed at (10, 5.25).
                if (d.dtype == DecType.Shrub) {
                    o = new DecorationObject(shrubTexture, d.position, 1.5f, 1, d.dtype);
                    stacked = true;
                       
                } else if (d.dtype == DecType.Tree) {
                    o = new DecorationObject(treeTexture, d.position, 4, 4, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.Shroom1) { 

                    o = new DecorationObject(mushroom1Texture, d.position, 0.8f, 1.2f, d.dtype);
                    stacked = true;

                    
                } else if (d.dtype == DecType.Shroom2) {

                    o = new DecorationObject(mushroom2Texture, d.position, 1.5f, 1.2f, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.Flower1) {

                    o = new DecorationObject(flower1Texture, d.position, 1.5f, 1.75f, d.dtype);
                    stacked = true;

                } else if (d.dtype == DecType.Flower2) {
                    o = new DecorationObject(flower2Texture, d.position, 1.5f, 1.75f, d.dtype);
                    stacked = true;
                    
                } else if (d.dtype == DecType.Rock1) {

                    o = new DecorationObject(rock1Texture, d.position, 0.8f, 0.6f, d.dtype);
                } else if (d.dtype == DecType.Rock2) {

                    o = new DecorationObject(rock2Texture, d.position, 0.8f, 0.6f, d.dtype);
                } else if (d.dtype == DecType.Dino) {

                    o = new DecorationObject(dinoTexture, d.position, 4, 2, d.dtype);
                } else if (d.dtype == DecType.Diamond) {

                    o = new DecorationObject(diamondTexture, d.position, 0.75f, 0.75f, d.dtype);
                } else if (d.dtype == DecType.Log) {

                    o = new DecorationObject(logTexture, d.position + new Vector2(0, 0.25f), 3, 1f, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.Eyes) {

                    o = new DecorationObject(eyesTexture, d.position, 5.5f, 0.5f, d.dtype);
                } else if (d.dtype == DecType.Flag) {

                    // A Flag decoration also becomes currentFlag. When a level has several flags,
                    // the last one in the list is kept.
                    o = new DecorationObject(flagTexture, d.position, 0.8f, 1.5f, d.dtype);
                    currentFlag = o;
                } else if (d.dtype == DecType.Bat) {

                    // Bats are the only type shifted upward, by 0.25.
                    o = new DecorationObject(batsTexture, d.position + new Vector2(0, -0.25f), 1, 0.6f, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.Dino2) {

                    o = new DecorationObject(dino3Texture, d.position, 4, 2.5f, d.dtype);
                } else if (d.dtype == DecType.Mole) {

                    o = new DecorationObject(moleTexture, d.position, 0.7f, 0.7f, d.dtype);
                } else if (d.dtype == DecType.MossRock1) {

                    o = new DecorationObject(mossrockTexture, d.position + new Vector2(0, 0.5f), 2.5f, 1.5f, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.MossRock2) {
                    
                    o = new DecorationObject(mossrock2Texture, d.position + new Vector2(0, 0.5f), 2.5f, 1.5f, d.dtype);
                    stacked = true; 
                } else if (d.dtype == DecType.Shroom3) {
                    o = new DecorationObject(mushroom3Texture, d.position + new Vector2(0, 0.25f), 1, 0.75f, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.PineTree) {
                    o = new DecorationObject(pinetreeTexture, d.position + new Vector2(0, 0.15f), 2, 3, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.Plant1) {
                    o = new DecorationObject(plantTexture, d.position + new Vector2(0, 0.5f), 1.25f, 1.75f, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.Plant2) {
                    o = new DecorationObject(plant2Texture, d.position + new Vector2(0, 0.55f), 1.5f, 1f, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.Poinsettia) {
                    o = new DecorationObject(poinsettiaTexture, d.position + new Vector2(0, 0.45f), 1.6f, 1.6f, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.RockPile) {
                    o = new DecorationObject(rockpileTexture, d.position + new Vector2(0, 0.15f), 3, 1.75f, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.Skull) {
                    o = new DecorationObject(skullTexture, d.position, 0.75f, 0.75f, d.dtype);
                } else if (d.dtype == DecType.SnowBush1) {
                    o = new DecorationObject(snowbushTexture, d.position + new Vector2(0, 0.5f), 1.5f, 1.1f, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.SnowBush2) {
                    o = new DecorationObject(snowbush2Texture, d.position + new Vector2(0, 0.2f), 1.4f, 1.75f, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.Snowman) {
                    o = new DecorationObject(snowmanTexture, d.position + new Vector2(0, 0.35f), 1, 1.75f, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.SignR) {
                    o = new DecorationObject(rightSignTexture, d.position + new Vector2(0, 0.2f), 0.5f, 0.75f, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.SignL) {
                    o = new DecorationObject(leftSignTexture, d.position + new Vector2(0, 0.35f), 0.5f, 0.75f, d.dtype);
                    stacked = true;
                } else if (d.dtype == DecType.Sign1) {
                    // Tutorial signs are all 2.5 tall and 2.5 to 3.5 wide, and each is shifted
                    // down by 0.2 or 0.35. None of them is stacked.
                    o = new DecorationObject(sign1Texture, d.position + new Vector2(0, 0.2f), 2.5f, 2.5f, d.dtype);
                } else if (d.dtype == DecType.Sign2) {
                    o = new DecorationObject(sign2Texture, d.position + new Vector2(0, 0.35f), 2.5f, 2.5f, d.dtype);
                } else if (d.dtype == DecType.Sign3) {
                    o = new DecorationObject(sign3Texture, d.position + new Vector2(0, 0.2f), 2.5f, 2.5f, d.dtype);
                } else if (d.dtype == DecType.Sign4) {
                    o = new DecorationObject(sign4Texture, d.position + new Vector2(0, 0.35f), 2.65f, 2.5f, d.dtype);
                } else if (d.dtype == DecType.Sign5) {
                    o = new DecorationObject(sign5Texture, d.position + new Vector2(0, 0.2f), 2.75f, 2.5f, d.dtype);
                } else if (d.dtype == DecType.Sign6) {
                    o = new DecorationObject(sign6Texture, d.position + new Vector2(0, 0.35f), 3.5f, 2.5f, d.dtype);
                } else if (d.dtype == DecType.Sign7) {
                    o = new DecorationObject(sign7Texture, d.position + new Vector2(0, 0.2f), 2.5f, 2.5f, d.dtype);
                } else if (d.dtype == DecType.Sign8) {
                    o = new DecorationObject(sign8Texture, d.position + new Vector2(0, 0.35f), 2.65f, 2.5f, d.dtype);
                } else if (d.dtype == DecType.Sign9) {
                    o = new DecorationObject(sign9Texture, d.position + new Vector2(0, 0.2f), 2.75f, 2.5f, d.dtype);
                } else if (d.dtype == DecType.Sign10) {
                    o = new DecorationObject(sign10Texture, d.position + new Vector2(0, 0.35f), 2.75f, 2.5f, d.dtype);
                } else if (d.dtype == DecType.Sign11) {
                    o = new DecorationObject(sign11Texture, d.position + new Vector2(0, 0.35f), 2.75f, 2.5f, d.dtype);
                } else if (d.dtype == DecType.Sign12) {
                    o = new DecorationObject(sign12Texture, d.position + new Vector2(0, 0.35f), 2.75f, 2.5f, d.dtype);
                }




                if (stacked) {
                    AddObject(o);
                } else {
                    toBeStacked.Add(o);
                }
            }
            // Terrain polygons. o.type picks only the texture, and every case passes o.platform
            // with the same Vector2(200, 200) and sets BASIC_DENSITY and BASIC_RESTITION. A type
            // outside 0 to 60 adds nothing.
            foreach (MiniPolygonObject o in levelData.terrain) {
                switch (o.type) {
                    // Types 0 and 1 are the plain and top tiles of the first ground set. Its
                    // remaining edge and corner tiles are types 17 to 30.
                    case 0:
                        physObj = new PolygonObject(groundTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 1:
                        physObj = new PolygonObject(groundTTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    // Types 2 and 3 are the single ground and grass tiles.
                    case 2:
                        physObj = new PolygonObject(ground1Texture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 3:
                        physObj = new PolygonObject(grass1Texture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    // Types 4 and 5 are the plain and top tiles of the ground2 set. The rest of
                    // that set is types 47 to 60.
                    case 4:
                        physObj = new PolygonObject(ground2Texture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 5:
                        physObj = new PolygonObject(ground2TTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    // Types 6 to 16 use the two rock2 tiles and the ground2 props, such as bone,
                    // can, gem and skull.
                    case 6:
                        physObj = new PolygonObject(rock2tile1Texture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 7:
                        physObj = new PolygonObject(rock2tile2Texture, o.platform, new Vector2(200, 200));
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 8:
                        physObj = new PolygonObject(bone2Texture, o.platform, new Vector2(200, 200));
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 9:
                        physObj = new PolygonObject(can2Texture, o.platform, new Vector2(200, 200));
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 10:
                        physObj = new PolygonObject(diamond2Texture, o.platform, new Vector2(200, 200));
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 11:
                        physObj = new PolygonObject(dino2Texture, o.platform, new Vector2(200, 200));
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 12:
                        physObj = new PolygonObject(gems2Texture, o.platform, new Vector2(200, 200));
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 13:
                        physObj = new PolygonObject(log2Texture, o.platform, new Vector2(200, 200));
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 14:
                        physObj = new PolygonObject(mole2Texture, o.platform, new Vector2(200, 200));
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 15:
                        physObj = new PolygonObject(siameserock2Texture, o.platform, new Vector2(200, 200));
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 16:
                        physObj = new PolygonObject(skull2Texture, o.platform, new Vector2(200, 200));
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    // Types 17 to 30 finish the first ground set: bottom, sides, corners, vertical
                    // and horizontal strips, and the A tile.
                    case 17:
                        physObj = new PolygonObject(groundBTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 18:
                        physObj = new PolygonObject(groundLTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 19:
                        physObj = new PolygonObject(groundRTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 20:
                        physObj = new PolygonObject(groundTLTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 21:
                        physObj = new PolygonObject(groundTRTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 22:
                        physObj = new PolygonObject(groundLLTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 23:
                        physObj = new PolygonObject(groundLRTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 24:
                        physObj = new PolygonObject(groundVTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 25:
                        physObj = new PolygonObject(groundVTTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 26:
                        physObj = new PolygonObject(groundVBTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 27:
                        physObj = new PolygonObject(groundHTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 28:
                        physObj = new PolygonObject(groundHLTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 29:
                        physObj = new PolygonObject(groundHRTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 30:
                        physObj = new PolygonObject(groundATexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    // Types 31 to 46 are the whole ground3 set. Its plain tile is 45 and its top
                    // tile is 46, after the edge pieces.
                    case 31:
                        physObj = new PolygonObject(ground3BTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 32:
                        physObj = new PolygonObject(ground3LTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 33:
                        physObj = new PolygonObject(ground3RTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 34:
                        physObj = new PolygonObject(ground3TLTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 35:
                        physObj = new PolygonObject(ground3TRTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 36:
                        physObj = new PolygonObject(ground3LLTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 37:
                        physObj = new PolygonObject(ground3LRTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 38:
                        physObj = new PolygonObject(ground3VTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 39:
                        physObj = new PolygonObject(ground3VTTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 40:
                        physObj = new PolygonObject(ground3VBTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 41:
                        physObj = new PolygonObject(ground3HTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 42:
                        physObj = new PolygonObject(ground3HLTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 43:
                        physObj = new PolygonObject(ground3HRTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 44:
                        physObj = new PolygonObject(ground3ATexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 45:
                        physObj = new PolygonObject(ground3Texture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 46:
                        physObj = new PolygonObject(ground3TTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    // Types 47 to 60 finish the ground2 set in the same piece order as types 17 to
                    // 30.
                    case 47:
                        physObj = new PolygonObject(ground2BTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 48:
                        physObj = new PolygonObject(ground2LTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 49:
                        physObj = new PolygonObject(ground2RTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 50:
                        physObj = new PolygonObject(ground2TLTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 51:
                        physObj = new PolygonObject(ground2TRTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 52:
                        physObj = new PolygonObject(ground2LLTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 53:
                        physObj = new PolygonObject(ground2LRTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 54:
                        physObj = new PolygonObject(ground2VTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 55:
                        physObj = new PolygonObject(ground2VTTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 56:
                        physObj = new PolygonObject(ground2VBTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 57:
                        physObj = new PolygonObject(ground2HTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 58:
                        physObj = new PolygonObject(ground2HLTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 59:
                        physObj = new PolygonObject(ground2HRTexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                    case 60:
                        physObj = new PolygonObject(ground2ATexture, o.platform, new Vector2(200, 200));
                        physObj.BodyType = BodyType.Static;
                        physObj.Density = BASIC_DENSITY;
                        physObj.Restitution = BASIC_RESTITION;

                        AddObject(physObj);
                        break;
                }
            }
            // Unstacked decorations go in now, after every terrain polygon.
            foreach (DecorationObject d in toBeStacked) {
                AddObject(d);
            }


            // Both enemy lists are recreated on each rebuild, so WaitShot never holds a shooter
            // from the previous layout.
            Enemies = new List<EnemyObject>();
            WaitShot = new List<ProjectileEnemy>();
            foreach (MiniEnemy e in levelData.enemies) {

                // The enemy type picks class, texture and size. Types 0 to 5 are PatrollingEnemy,
                // 6 to 8 are ProjectileEnemy, and any other type adds nothing. Each enemy goes
                // both into the world and into Enemies.
                switch (e.type) {
                    case 0:
                        Vector2 dimHopper = new Vector2();
                        dimHopper.X = 0.45f;
                        dimHopper.Y = 0.45f;
                        // A patroller gets e.position.X and e.position2.X as its two X limits.
                        // Update compares its body's X with RightBoundary and LeftBoundary to turn
                        // it around. The values 3f and 15f are the same for every patrolling type.
                        PatrollingEnemy hopper = new PatrollingEnemy(hopperTexture, e.position,
                            dimHopper, e.HP, e.position.X, e.position2.X, e.patrollerType, 3f, 15f);
                        
                        AddObject(hopper);
                        Enemies.Add(hopper);
                        break;
                    case 1:
                        Vector2 dimHopper2 = new Vector2();
                        dimHopper2.X = 0.95f;
                        dimHopper2.Y = 0.5f;
                        PatrollingEnemy hopper2 = new PatrollingEnemy(hopper2Texture, e.position, dimHopper2,
                            e.HP, e.position.X, e.position2.X, e.patrollerType, 3f, 15f);
                        // Types 1 and 2 are 0.95 by 0.5, and their density is cut to 40% of the
                        // value the constructor gave; a density of 1, for example, becomes 0.4.
                        hopper2.Density = hopper2.Density * 0.4f;
                        AddObject(hopper2);
                        Enemies.Add(hopper2);
                        break;

                    case 2:
                        Vector2 dimHopper3 = new Vector2();
                        dimHopper3.X = 0.95f;
                        dimHopper3.Y = 0.5f;
                        PatrollingEnemy hopper3 = new PatrollingEnemy(hopper3Texture, e.position, dimHopper3,
                            e.HP, e.position.X, e.position2.X, e.patrollerType, 3f, 15f);
                        hopper3.Density = hopper3.Density * 0.4f;
                        AddObject(hopper3);
                        Enemies.Add(hopper3);
                        break;
                    case 3:
                        Vector2 dimPat = new Vector2();
                        dimPat.X = 0.65f;
                        dimPat.Y = 0.45f;
                        PatrollingEnemy patroller = new PatrollingEnemy(patrollerTexture, e.position, dimPat,
                            e.HP, e.position.X, e.position2.X, e.patrollerType, 3f, 15f);
                        AddObject(patroller);
                        Enemies.Add(patroller);
                        break;
                    case 4:
                        Vector2 dimPat2 = new Vector2();
                        dimPat2.X = 0.65f;
                        dimPat2.Y = 0.45f;
                        PatrollingEnemy patroller2 = new PatrollingEnemy(patroller2Texture, e.position, dimPat2,
                            e.HP, e.position.X, e.position2.X, e.patrollerType, 3f, 15f);
                        AddObject(patroller2);
                        Enemies.Add(patroller2);
                        break;
                    case 5:
                        Vector2 dimPat3 = new Vector2();
                        dimPat3.X = 0.65f;
                        dimPat3.Y = 0.45f;
                        // Type 5 adds 0.15 to the width, making the patroller 0.8 by 0.45.
                        PatrollingEnemy patroller3 = new PatrollingEnemy(patroller3Texture, e.position, dimPat3 + new Vector2(0.15f, 0),
                            e.HP, e.position.X, e.position2.X, e.patrollerType, 3f, 15f);
                        AddObject(patroller3);
                        Enemies.Add(patroller3);
                        break;

                    case 6:
                        Vector2 dimShoot = new Vector2();
                        dimShoot.X = 0.4f;
                        dimShoot.Y = 0.75f;
                        // A shooter takes shootDir and shootType from the level data. 2f * 60f is
                        // 120 and 7 * 6 is 42, and both are the same for every shooter type.
                        ProjectileEnemy shooter = new ProjectileEnemy(shooterTexture, e.position, dimShoot,
                             e.HP, 2f * 60f, 7 * 6, e.shootDir, e.shootType);
                        
                        AddObject(shooter);
                        Enemies.Add(shooter);
                        break;

                    case 7:
                        Vector2 dimShoot2 = new Vector2();
                        dimShoot2.X = 0.35f;
                        dimShoot2.Y = 0.9f;
                        ProjectileEnemy shooter2 = new ProjectileEnemy(shooter2Texture, e.position, dimShoot2,
                            e.HP, 2f * 60f, 7 * 6, e.shootDir, e.shootType);
                        AddObject(shooter2);
                        Enemies.Add(shooter2);
                        break;
                    case 8:
                        Vector2 dimShoot3 = new Vector2();
                        dimShoot3.X = 0.65f;
                        dimShoot3.Y = 0.45f;
                        // Type 8 adds 0.5 to the height, making the shooter 0.65 by 0.95.
                        ProjectileEnemy shooter3 = new ProjectileEnemy(shooter3Texture, e.position, dimShoot3 + new Vector2(0, 0.5f),
                            e.HP, 2f * 60f, 7 * 6, e.shootDir, e.shootType);
                        AddObject(shooter3);
                        Enemies.Add(shooter3);
                        break;

                }
            }
            
            // One empty list instance is passed to both the avatar constructor and the starting
            // string constructor.
            List<PhysicsObject> empty2 = new List<PhysicsObject>();

            // AVATAR
            Vector2 dimAvatar = new Vector2();
            // The avatar is 0.45 by 0.45 and starts at levelData.zep.avatarPosition. The starting
            // string is built at that same point.
            dimAvatar.X = 0.45f;
            dimAvatar.Y = 0.45f;
            avatarDim = dimAvatar;
            avatar = new AvatarObject(avatarTexture, levelData.zep.avatarPosition, dimAvatar, livesTexture, empty2);
            
            AddObject(avatar);
            // The density is raised by 9% after the avatar has been added; a density of 1.0
            // becomes 1.09.
            avatar.Density *= 1.09f;
            Vector2 sstringDim = new Vector2();
            sstringDim.X = BRIDGE_WIDTH;
            // The string's height is its texture height divided by SY, and its width is
            // BRIDGE_WIDTH.
            sstringDim.Y = stringTexture.Height / SY;
            float sstringWidth = (stringTexture.Width / SX) ;
            // The string is given sstringWidth / 1.6, while both joints below use half of the full
            // sstringWidth as the end offset on the string.
            BalloonString sstring = new BalloonString(stringTexture, levelData.zep.avatarPosition, sstringWidth / 1.6f, sstringDim,
                8, empty2, this);
            AddObject(sstring);
            // Integer division happens first: a texture 65 pixels high gives 32 before the
            // division by SY, not 32.5.
            float balloonRadius = balloonTexture.Height / 2 / SY;
            BalloonObject sballoon = new BalloonObject(balloonTexture,
                new Vector2(avatar.X, avatar.Y - sstringWidth * 10), balloonRadius);
            // 0.25 is the same Upwards value given to level balloons near the start. This balloon
            // is not collectable, and Avatar links it to the avatar.
            sballoon.Upwards = 0.25f;
            sballoon.Density = BalloonObject.DEFAULT_DENSITY;
            sballoon.Avatar = avatar;
            sballoon.Collectable = false;
            AddObject(sballoon);
            // The balloon and its string point at each other. Update and the pop loops reach the
            // string through BalloonString to flag it for removal.
            sballoon.BalloonString = sstring;
            sstring.Balloon = sballoon;

            currentBalloons.Add(sballoon);
            balloonStrings.Add(sstring);
            // Joins the balloon, at a third of its radius along local Y, to the string body at
            // minus half a string width along X. B2S keeps this joint so that Update can replace
            // it when the balloon shrinks.
            Joint balloonStringJoint = JointFactory.CreateRevoluteJoint(world, sballoon.Body, sstring.Body,
                    new Vector2(0, balloonRadius / 3), new Vector2(-sstringWidth / 2, 0), false);
            sballoon.B2S = balloonStringJoint;

            // Joins the avatar, at a small offset from its centre, to the last string segment at
            // plus half a string width. This is the joint whose anchor Update moves and whose
            // breakpoint lets the balloon go.
            Joint revolute = JointFactory.CreateRevoluteJoint(world, avatar.Body, sstring.getLast(),
                new Vector2((0.02f), -0.01f), new Vector2(sstringWidth / 2, 0), false);

            currentJoint = revolute;

            // Thorn type 1 becomes a web and type 2 a weed; any other type keeps thornTexture. The
            // size comes from the level data.
            foreach (MiniThorn t in levelData.thorns) {
                ThornObject thorn = new ThornObject(thornTexture, t.position, t.width, t.height, 1);
                if (t.type == 1) {
                    thorn.Texture = webTexture;
                } else if (t.type == 2) {
                    thorn.Texture = weedTexture;
                }
                AddObject(thorn);

            }
            // Spikes are all 0.5 by 1, with their orientation taken from the level. Type 3 uses
            // rockSpikeTexture, type 4 icicleTexture, and every other type the plank texture.
            foreach (MiniSpike s in levelData.spikes) {
                SpikeObject spike = new SpikeObject(spikeTexture2, s.position, 0.5f, 1f, s.orientation);
                if (s.type == 3) {
                    spike.Texture = rockSpikeTexture;
                } else if (s.type == 4) {
                    spike.Texture = icicleTexture;
                }
                AddObject(spike);
            }
            // Goal door
            Vector2 sensorDim = new Vector2(goalTexture.Width / SX, goalTexture.Height / SY);
            // The goal sensor takes its texture's size: width divided by SX and height divided by
            // SY.
            goalDoor = new SensorObject(goalTexture, levelData.goal.position, sensorDim);
            AddObject(goalDoor);
            
            // The avatar force controller is registered with the world. Update sets its impy
            // field.
            this.forceController = new AvatarForceController(avatar);
            this.World.AddController(forceController);

            // The balloon force controller receives currentBalloons, and the starting balloon is
            // also added to the controller's BalloonQueue.
            balloonForceController = new BalloonForceController(currentBalloons);
            this.world.AddController(balloonForceController);
            balloonForceController.BalloonQueue.Add(sballoon);
            

            // Each patrolling enemy gets its own PatrollingForceController. Shooters get none.
            foreach (EnemyObject ee in Enemies) {
                if (ee is PatrollingEnemy) {
                    PatrollingEnemy pe = (PatrollingEnemy)ee;
                    PatrollingForceController fc = new PatrollingForceController(pe);
                    this.world.AddController(fc);
                }
            }

            // Begin-contact and end-contact events from the world are routed to ContactStarted and
            // ContactEnded.
            World.ContactManager.BeginContact +=
                    new BeginContactDelegate(this.ContactStarted);
            World.ContactManager.EndContact +=
                    new EndContactDelegate(this.ContactEnded);
            // Computed once per rebuild from the AvatarForceController constants.
            impydiff = AvatarForceController.MAX_IMP - AvatarForceController.MIN_IMP;
            // Final starting spot of the first balloon: 1.3 above the avatar.
            sballoon.Position = new Vector2(avatar.X, avatar.Y - 1.3f);
            // Each level balloon gets its own string and its own balloon-to-string joint, built
            // like the starting one. MiniMe ties it to its MiniBalloonObject, and Order holds that
            // object's order.
            foreach (MiniBalloonObject mbo in levelData.balloons) {

                // The balloon sits 0.5 below the listed position, and its string starts 1 below
                // it.
                BalloonObject balloon = new BalloonObject(balloonTexture, mbo.position + new Vector2(0, 0.5f),
                    balloonTexture.Height / 2 / SY);

                balloon.MiniMe = mbo;
                balloon.Order = mbo.order;
                Vector2 stringDim = new Vector2();
                stringDim.X = BRIDGE_WIDTH;
                stringDim.Y = stringTexture.Height / SY;
                float stringWidth = (stringTexture.Width / SX);
                BalloonString string1 = new BalloonString(stringTexture, mbo.position + new Vector2(0, 1), stringWidth / 1.6f,
                    stringDim, 8, new List<PhysicsObject>(), this);


                string1.Balloon = balloon;

                AddObject(string1);

                AddObject(balloon);

                balloon.BalloonString = string1;

                balloonStrings.Add(string1);
                // Uses the same anchors as the starting balloon: a third of the radius on the
                // balloon and minus half a string width on the string.
                Joint balloonStringJoint2 = JointFactory.CreateRevoluteJoint(world, balloon.Body, string1.Body,
                    new Vector2(0, balloonTexture.Height / 2 / SY / 3), new Vector2(-stringWidth / 2, 0), false);

                balloon.B2S = balloonStringJoint2;
                // A balloon more than 1 unit horizontally from the avatar's start (the 0.5 offset
                // above is vertical) is pinned to an invisible tiny circle body through Holder. It
                // stays in place until that joint is dealt with elsewhere. Balloons within 1 unit
                // get the starting balloon's float settings and are not pinned.
                if (Math.Abs(balloon.Position.X - avatar.Position.X) > 1) {
                    Vector2 pos = new Vector2();
                    Body b = BodyFactory.CreateCircle(world, 0.00005f, 1, this);
                    b.Position = balloon.Position;
                    Joint j = JointFactory.CreateRevoluteJoint(world, balloon.Body, b, pos);
                    balloon.Holder = j;
                    this.invisibleAnchors.Add(b);
                } else {
                    balloon.Density = BalloonObject.DEFAULT_DENSITY;
                    balloon.Upwards = 0.25f;
                }
            }
        }


        /// <summary>
        /// Forwards each new contact to CollisionController and hands its boolean result back to
        /// the world's contact manager.
        /// </summary>
        private Boolean ContactStarted(Contact contact) {

            return collisionContr.ContactStarted(contact);
        }

        /// <summary>
        /// End-contact handling does nothing.
        /// </summary>
        private void ContactEnded(Contact contact) {
    }
        #region Update

        /// <summary>
        /// Per-frame step. Input, joint anchoring, hanging, death flags, enemies, firing and
        /// balloon clean-up all run before base.Update. The death sequence, bullet fading and the
        /// impy reset for an empty balloon list run after it.
        /// </summary>
        public override void Update(float dt) {
            if (!Failed && !Succeeded) {
                // Centres the camera on the avatar in screen pixels. With a scale of 32, the
                // avatar at (10, 5) and an 800 by 480 canvas, pos is (320, 160) minus (400, 240),
                // which is (-80, -80). The camera stops following once the level is failed or won.
                Vector2 pos = (avatar.Position * canvas.Scale) - new Vector2(canvas.Width / 2, canvas.Height / 2);
                canvas.Camera.LookAt(pos, new Rectangle(0, 0, canvas.Width, canvas.Height));
            }
            // Input is read once per frame and copied onto the avatar. Movement is the input
            // direction times avatar.Force.
            avatarInput.ReadInput();

            avatar.Movement = avatarInput.Movement * avatar.Force;
            avatar.IsJumping = avatarInput.Jumping;
            avatar.IsShooting = avatarInput.Firing;
            avatar.IsMoving = avatarInput.Moving;
            // Movement is halved in the air, so 1 × Force on the ground becomes 0.5 × Force while
            // airborne.
            if (!avatar.IsGrounded) {
                avatar.Movement = avatar.Movement * 0.5f;
            }
            // WHEN THE AVATAR JUMPS
            if (avatar.IsJumping && currentBalloons.Count > 0 && Math.Abs(avatar.Position.X - currentJoint.WorldAnchorA.X) < 0.001f) {
                // A jump while the anchor's X is within 0.001 of the avatar's X flags the held
                // balloon and shifts the anchor 0.1 to the left.
                currentBalloons[0].PlayerJump = true;
                currentJoint.WorldAnchorA = new Vector2(currentJoint.WorldAnchorA.X - 0.1f,
                    currentJoint.WorldAnchorA.Y);

            } else if (currentBalloons.Count > 0 && avatar.IsGrounded && Math.Abs(avatar.Position.X - currentJoint.WorldAnchorA.X) > 0.001f) {
                // Back on the ground with the anchor more than 0.001 off, the anchor returns to
                // the avatar's X and the jump flag is cleared.
                currentBalloons[0].PlayerJump = false;
                currentJoint.WorldAnchorA = new Vector2(avatar.Position.X, currentJoint.WorldAnchorA.Y);
            } else if (currentBalloons.Count > 0) {
                currentBalloons[0].PlayerJump = false;
            }

            // In the air, out of cooldown, and holding an attached balloon that is not popped: the
            // anchor trails the avatar by 0.1 on the side it faces away from, for example 0.1 to
            // the left when facing right.
            if (!avatar.IsGrounded && currentBalloons.Count > 0 && avatar.CoolDown == 0 && !currentBalloons[0].Detached && !currentBalloons[0].IsPopped) {
                if (avatar.FacingRight) {
                    currentJoint.WorldAnchorA = new Vector2(avatar.Position.X - 0.1f,
                        currentJoint.WorldAnchorA.Y);
                } else if (!avatar.FacingRight) {
                    currentJoint.WorldAnchorA = new Vector2(avatar.Position.X + 0.1f,
                        currentJoint.WorldAnchorA.Y);
                }

            } else if (!avatar.IsGrounded && currentBalloons.Count > 0 && avatar.CoolDown > 0 && (Math.Abs(avatar.Position.X - currentJoint.WorldAnchorA.X) > 0.01f) && !currentBalloons[0].Detached && !currentBalloons[0].IsPopped) {
                // During cooldown in the air, an anchor that is more than 0.01 off is pulled back
                // to the avatar's X.
                currentJoint.WorldAnchorA = new Vector2(avatar.Position.X,
                    currentJoint.WorldAnchorA.Y);
            }
            // Each frame with jump input spawns a dust decoration just below the avatar.
            if (avatar.IsJumping) {
                DecorationObject d = new DecorationObject(jumpDust, new Vector2(avatar.Position.X, avatar.Position.Y + 0.09f), 1.5f, 0.5f, DecType.JumpDust);
                Vector2 scale;
                if (currentBalloons.Count > 0) {
                    // Dust size follows how full the held balloon is: ratio = Cap/MaxCap + 0.3,
                    // clamped to the range 0.5 to 1. At Cap/MaxCap 0.5 the ratio is 0.8, so the
                    // dust is 80% size and moves down a further 0.09 × 0.2 = 0.018. At 0.1 the
                    // ratio clamps to 0.5, and at 0.9 it clamps to 1.
                    float ratio = currentBalloons[0].Cap / currentBalloons[0].MaxCap;
                    ratio = ratio + 0.3f;
                    ratio = MathHelper.Clamp(ratio, 0.5f, 1f);
                    scale = d.Scale * ratio;
                    d.Position = new Vector2(d.Position.X, d.Position.Y + 0.09f * (1 - ratio));
                } else {
                    // With no balloon, the dust is half size and moves down a full extra 0.09.
                    scale = d.Scale * 0.5f;
                    d.Position = new Vector2(d.Position.X, d.Position.Y + 0.09f);
                }
                d.Scale = scale;

                AddObject(d);
                // A new SoundEffectInstance is made on every jump frame, and jumpi keeps only the
                // latest one.
                jumpi = jump.CreateInstance();
                jumpi.Play();
            }

            // dist stays 0 when no balloon is held or its string is flagged for removal. So a dist
            // above MAX_DIST also means currentBalloons has an entry, which the first branch below
            // relies on when it reads index 0.
            float dist = 0;
            if (currentBalloons.Count > 0 && !currentBalloons[0].BalloonString.Remove) {
                // Straight-line distance to the held balloon. dx 0.6 and dy 1.3 give sqrt(0.36 +
                // 1.69) ≈ 1.43, just over MAX_DIST.
                dist = (float)Math.Sqrt((avatar.Position.X - currentBalloons[0].Position.X) * (avatar.Position.X - currentBalloons[0].Position.X) + (avatar.Position.Y - currentBalloons[0].Position.Y) * (avatar.Position.Y - currentBalloons[0].Position.Y));

            }
            // Hanging too long releases the balloon. The avatar joint's Breakpoint drops to zero,
            // the balloon is marked detached with a smaller Upwards, impy goes to its minimum, and
            // the count starts again.
            if (dist > MAX_DIST && hanging >= HANGLIMIT) {
                
                currentJoint.Breakpoint = 0.0f;
                currentBalloons[0].Detached = true;
                currentBalloons[0].Upwards = 0.125f;
                forceController.impy = AvatarForceController.MIN_IMP;
                hanging = 0;

            } else if (dist > MAX_DIST && currentBalloons.Count > 0 && !currentBalloons[0].Detached) {
                // Still under the limit: count one more hanging update.
                hanging++;
                // More than 1.54 away, horizontal input that carries the avatar further from the
                // balloon is cancelled. With the balloon to the right, a negative Movement becomes
                // 0, while movement toward the balloon is kept.
                if (dist > (MAX_DIST + 0.14f) &&
                    (((avatar.Movement < 0) &&
                    ((currentBalloons[0].Position.X - avatar.Position.X) > 0))
                    ||
                    ((avatar.Movement > 0) &&
                    ((currentBalloons[0].Position.X - avatar.Position.X) < 0)))) {
                    avatar.Movement = 0;
                }
            } else if (currentBalloons.Count > 0 && !currentBalloons[0].Detached) {
                // In range of an attached balloon the count resets, so HANGLIMIT only counts an
                // unbroken run.
                hanging = 0;
            }
            // Death condition: no health left, below DEATH_FALL, or a death decoration already
            // running. On every such frame the avatar's density is set to 100 and its movement is
            // stopped; the sound plays only the first time.
            if (avatar.Health <= 0 || avatar.Body.Position.Y > DEATH_FALL || deadZep != null) {
                avatar.Density = 100;
                avatar.Movement = 0;
                avatar.Invincibility = 1;
                if (dieonce) {
                    deathi.Play();
                    dieonce = false;
                }
            }
            // Invincibility counts down by one per Update call until it reaches zero.
            if (avatar.Invincibility > 0) {
                avatar.Invincibility--;
            }

            // Enemies that fall out are collected here and taken out of Enemies after the loop,
            // because a List cannot change while foreach walks it.
            List<EnemyObject> remove = new List<EnemyObject>();

            foreach (EnemyObject eo in Enemies) {

                // A living shooter whose shot has started is queued in WaitShot, and every living
                // shooter turns toward the avatar.
                if (eo is ProjectileEnemy && !eo.IsDead) {
                    ProjectileEnemy p = (ProjectileEnemy)eo;

                    if (p.IsShooting) {
                        WaitShot.Add(p);

                    }
                    p.ChangeDirection(avatar.Position);

                    // Add Needles


                    List<ProjectileEnemy> remove2 = new List<ProjectileEnemy>();
                    // WaitShot is scanned inside the enemy loop, once for each living shooter. A
                    // shooter at animation frame 5 releases one needle with HEAVY_DENSITY, added
                    // through AddQueuedObject and tracked in fadingBullets. Dead shooters are
                    // dropped without firing.
                    foreach (ProjectileEnemy doneshooting in WaitShot) {
                        if (doneshooting.Frame == 5 && !doneshooting.IsDead) {
                            BulletObject needle = doneshooting.CreateNeedle(SY, HEAVY_DENSITY);
                            fadingBullets.Add(needle);
                            AddQueuedObject(needle);
                            remove2.Add(doneshooting);

                        } else if (doneshooting.IsDead) {
                            remove2.Add(doneshooting);
                        }
                    }
                    // Removals are applied after the scan, since the list cannot change while it
                    // is being enumerated.
                    foreach (ProjectileEnemy removeele in remove2) {
                        WaitShot.Remove(removeele);
                    }



                } else if (eo is PatrollingEnemy && !eo.IsDead) {
                    PatrollingEnemy p = (PatrollingEnemy)eo;

                    if (p.Body != null) {
                        // A living patroller turns only when it is past a limit and still facing
                        // it, so one that has already turned is not flipped back on the next
                        // frame.
                        if (((p.Body.Position.X >= p.RightBoundary) && p.FacingRight) ||
                            ((p.Body.Position.X <= p.LeftBoundary) && !p.FacingRight)) {
                            p.ChangeDirection();
                        }
                    }

                    // Patrollers react to the avatar only while it has health left.
                    if (avatar.Health > 0) {
                        p.SpeedUp(avatar.Position, avatar.Invincibility);
                    }

                }
                // Any enemy, dead or alive, that falls below DEATH_FALL is flagged for removal and
                // dropped from Enemies.
                if (eo.Body != null) {
                    if (eo.Body.Position.Y > DEATH_FALL) {
                        remove.Add(eo);
                        eo.Remove = true;
                    }

                }
            }
            foreach (EnemyObject eoo in remove) {
                Enemies.Remove(eoo);
            }

            // Placeholder balloon, used only when recurse becomes true.
            BalloonObject temp = new BalloonObject(balloonTexture);
            bool recurse = false;
            foreach (BalloonObject b in currentBalloons) {
                // A detached balloon that has drifted above Y -5 is popped and emptied.
                if (b.Detached && b.Position.Y < -5) {
                    b.IsPopped = true;
                    b.Cap = 0;
                    hanging = 0;
                    temp = b;
                    recurse = true;
                }
            }
            // If several detached balloons float above Y -5 in one frame, only the last one found
            // leaves the list here. The others already have Cap 0 and are cleared by the cap loop
            // below.
            if (recurse) {
                // It leaves the list before the removal loop below, so its string is released here.
                temp.BalloonString.Remove = true;
                currentBalloons.Remove(temp);
            }
            // Firing needs an attached balloon with Cap above MinCap + 1. With a MinCap of 2, for
            // instance, firing stops once Cap is 3 or less.
            if (avatar.IsShooting && currentBalloons.Count >= 1 && currentBalloons[0].Cap > currentBalloons[0].MinCap + 1 && !currentBalloons[0].Detached) {
                firetimer++;
                if (firetimer > firecd) {
                    firetimer = 0;
                    firei?.Dispose();
                    firei = fire.CreateInstance();
                    firei.Play();
                }
                // Every firing frame shrinks the held balloon.
                currentBalloons[0].Shrink();
                // If shrinking flagged the balloon for removal, it is let go together with its
                // string, and impy falls to its minimum.
                if (currentBalloons[0].Remove) {

                    currentBalloons[0].BalloonString.Remove = true;
                    currentBalloons.RemoveAt(0);



                    forceController.impy = AvatarForceController.MIN_IMP;
                } else {
                    float stringWidth = (stringTexture.Width / SX);
                    // After each shrink a new revolute joint, in place of the old one in B2S, ties
                    // the balloon to its string at a third of the new radius, matching the smaller
                    // balloon.
                    world.RemoveJoint(currentBalloons[0].B2S);
                    // The joint is rebuilt after every shrink so that it tracks the current
                    // Radius.
                    currentBalloons[0].B2S = JointFactory.CreateRevoluteJoint(world, currentBalloons[0].Body, currentBalloons[0].BalloonString.Body,
                        new Vector2(0, currentBalloons[0].Radius / 3), new Vector2(-stringWidth / 2, 0), false);
                    // impy scales between MIN_IMP and MAX_IMP by Cap/MaxCap. With MIN_IMP 2,
                    // MAX_IMP 10 and a half-full balloon, it is 8 × 0.5 + 2 = 6.
                    forceController.impy = impydiff * (currentBalloons[0].Cap / currentBalloons[0].MaxCap) + AvatarForceController.MIN_IMP;
                    // Bullets from CreateFire are queued into the world and tracked for fading in
                    // the same way as needles.
                    List<BulletObject> bullets = avatar.CreateFire(bulletTexture, SX, HEAVY_DENSITY);
                    for (int i = 0; i < bullets.Count; i++) {
                        fadingBullets.Add(bullets[i]);
                        AddQueuedObject(bullets[i]);
                    }
                }
            }

            // A popped balloon gets the pop texture every frame and the pop sound only once,
            // tracked by playedSound.
            for (int i = 0; i < currentBalloons.Count; i++) {
                if (currentBalloons[i].IsPopped) {

                    if (!currentBalloons[i].playedSound) {
                        popi = pop.CreateInstance();
                        popi.Play();
                        currentBalloons[i].playedSound = true;
                    }
                    currentBalloons[i].Pop(popTexture);
                }
                // An emptied balloon that has a string gets the string flagged and leaves the
                // list.
                if (currentBalloons[i].Cap == 0 && currentBalloons[i].BalloonString != null) {
                    currentBalloons[i].BalloonString.Remove = true;

                    currentBalloons.RemoveAt(i);
                    // Steps back so the balloon that moved into slot i is checked too.
                    i--;
                }
            }

            // balloonQueue gets the same pop and removal handling as currentBalloons.
            for (int i = 0; i < balloonQueue.Count; i++) {
                if (balloonQueue[i].IsPopped) {

                    if (!balloonQueue[i].playedSound) {
                        popi = pop.CreateInstance();
                        popi.Play();
                        balloonQueue[i].playedSound = true;
                    }
                    balloonQueue[i].Pop(popTexture);
                }
                if (balloonQueue[i].Cap == 0 && balloonQueue[i].BalloonString != null) {
                    balloonQueue[i].BalloonString.Remove = true;

                    balloonQueue.RemoveAt(i);
                    i--;


                }
            }



            // Runs the base controller's update after all of the changes above.
            base.Update(dt);
            // Death sequence, skipped once the level is won. On the first frame, the death
            // decoration is placed 0.25 above the avatar and any held balloon is let go with
            // Upwards 0.1. Later frames advance it with UpdateDeath.
            if (avatar.Body.Position.Y > DEATH_FALL || avatar.Health <= 0) {
                if (!Succeeded) {
                    if (deadZep == null) {
                        deadZep = new DecorationObject(deadZepTexture, avatar.Body.Position + new Vector2(0, -0.25f), 0.55f, 0.55f, DecType.Death);
                        AddObject(deadZep);
                        if (currentBalloons.Count > 0) {
                            currentJoint.Breakpoint = 0.0f;
                            currentBalloons[0].Detached = true;
                            currentBalloons[0].Upwards = 0.1f;
                        }
                    } else if (deadZep.FadeCount > 23) {
                        // On the first frame that FadeCount is 24 or more, the decoration is
                        // removed and the level is marked Failed.
                        deadZep.Remove = true;
                        this.Failed = true;
                    } else {
                        deadZep.UpdateDeath();
                    }
                }
            }

            // Each bullet survives as many more frames as its Fade. A Fade of 3 counts down to 0
            // over three updates, and the bullet is flagged for removal on the fourth. The list is
            // rebuilt rather than edited in place.
            if (fadingBullets.Count > 0) {
                List<BulletObject> next = new List<BulletObject>();

                foreach (BulletObject b in fadingBullets) {
                    if (b.Fade != 0) {
                        b.Fade--;
                        next.Add(b);
                    } else {
                        b.Remove = true;
                    }
                }
                fadingBullets = next;
            }
            // With no balloon left, impy stays at its minimum.
            if (currentBalloons.Count == 0) {
                forceController.impy = AvatarForceController.MIN_IMP;
            }
        }

        #endregion
    }
}
