#region Using Directives

#region System

using System;

#endregion

#region Microsoft.Xna.Framework

using Microsoft.Xna.Framework;

#endregion

#region Microsoft.Xna.Framework.Audio

using Microsoft.Xna.Framework.Audio;

#endregion

#region Microsoft.Xna.Framework.Graphics

using Microsoft.Xna.Framework.Graphics;

#endregion

#region PiratesAttack

using PiratesAttack.Screens;

using PiratesAttackLibs;

#endregion
#endregion

namespace PiratesAttack
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class PiratesAttackGame : Microsoft.Xna.Framework.Game
    {
        public GraphicsDeviceManager graphics;

        private ScreenManager screenManager;
        private GameManager gameManager;
        public CameraManager camaraManager;

        // Audio objects.
        AudioEngine audioEngine;
        WaveBank waveBankAmbiente;
        WaveBank waveBankStreaming;
        WaveBank waveBankMenu;
        WaveBank waveBankWeapons;


        /// <summary>
        /// The audio sound bank.
        /// </summary>
        SoundBank soundBank;

        /// <summary>
        /// The category name for game gears sounds.
        /// </summary>
        AudioCategory gearsCategory;
        /// <summary>
        /// Window width over height; 1280 by 720 gives about 1.78.
        /// </summary>
        public float AspectRate { get { return (float)Window.ClientBounds.Width / Window.ClientBounds.Height; } }

        public PiratesAttackGame()
        {
            graphics = new GraphicsDeviceManager(this);
            // Vsync and fixed time step are off, so frames run at variable length and movement
            // must scale by the elapsed time.
            graphics.SynchronizeWithVerticalRetrace = false;
            graphics.PreferMultiSampling = false;
            IsFixedTimeStep = false;
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.IsFullScreen = true ;
            graphics.ApplyChanges();
            // Audio files load in the constructor, before any screen asks for sounds. The
            // streaming wave bank is never created here.
            audioEngine = new AudioEngine(GameAssetsPath.SOUNDS_PATH+"SoundsBattleField.xgs");
            waveBankAmbiente = new WaveBank(audioEngine, GameAssetsPath.SOUNDS_PATH +"Wave Bank Ambiente.xwb");
            waveBankMenu = new WaveBank(audioEngine, GameAssetsPath.SOUNDS_PATH +"Wave Bank Menu.xwb");
            waveBankWeapons = new WaveBank(audioEngine, GameAssetsPath.SOUNDS_PATH +"Wave Bank Weapons.xwb");

            soundBank = new SoundBank(audioEngine, GameAssetsPath.SOUNDS_PATH + "Sound Bank.xsb");
            // One engine update right after the banks load, before GameManager takes the sound
            // bank.
            audioEngine.Update();
            screenManager = new ScreenManager(this);
            Components.Add(screenManager);
            // gearsCategory is still unassigned here, so GameManager receives a default category.
            gameManager = new GameManager(soundBank, gearsCategory);
            FrameRateCounter frameRateCounter = new FrameRateCounter(this)
            {
                DrawOrder = 1
            };
            Components.Add(frameRateCounter);
 
 
            ThirdPersonCamera thirdpersonCamera = new ThirdPersonCamera(gameManager);
            // All cameras share a 60 field of view, the startup aspect ratio and a 0.1 to 100000
            // depth range; that range gives coarse depth precision far away.
            thirdpersonCamera.SetPerspectiveFov(60.0f, AspectRate, 0.1f, 100000.0f);
            FirstPersonCamera firstpersonCamera = new FirstPersonCamera(gameManager);
            firstpersonCamera.SetPerspectiveFov(60.0f, AspectRate, 0.1f, 100000.0f);
            FirstPersonCamera reflectionCamera = new FirstPersonCamera(gameManager);
            reflectionCamera.SetPerspectiveFov(60.0f, AspectRate, 0.1f, 100000.0f);
           
            camaraManager = new CameraManager();
            camaraManager.Add("followCamera", thirdpersonCamera);
            camaraManager.Add("fpCamera", firstpersonCamera);
            camaraManager.Add("reflectionCamera", reflectionCamera);
            // followCamera must be registered under this name because the player switches to it by
            // that string.
            camaraManager.SetActiveCamera("followCamera");
            screenManager.AddScreen(new WelcomeScreen(gameManager, camaraManager), PlayerIndex.One);
        }

 
        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
 
        }
        /// <summary>
        /// Starts at 0.001 so code reading it before the first Update never gets zero.
        /// </summary>
        static float elapsedTimeThisFrameInSeconds = 0.001f;
        public static float ElapsedTimeThisFrameInSeconds
        {
            get
            {
                return elapsedTimeThisFrameInSeconds;
            }

        }
        public static float MoveFactorPerSecond
        {
            get
            {
                return elapsedTimeThisFrameInSeconds;
            }
        }
        protected override void Update(GameTime gameTime)
        {
            // A 16.7 ms frame stores about 0.0167, which MoveFactorPerSecond hands on as it is.
            elapsedTimeThisFrameInSeconds = gameTime.ElapsedGameTime.Ticks / (float)TimeSpan.TicksPerSecond;
            //Inside a game loop , this will be used for updating the time elapsed while rendering the current frame.
            if (elapsedTimeThisFrameInSeconds <= 0) elapsedTimeThisFrameInSeconds = 0.001f;

            // The sound engine and the game's own cues are refreshed every frame.
            audioEngine.Update();
            gameManager.Update(gameTime);
            base.Update(gameTime);

        }

        protected override void Draw(GameTime gameTime)
        {
            // Sprite batches leave blend, depth and sampler states changed; resetting them each
            // frame keeps 3D drawing consistent.
            RestoreRenderState();
            GraphicsDevice.Clear(Color.CornflowerBlue);
            base.Draw(gameTime);
        }

        public void RestoreRenderState()
        {
            screenManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
            screenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            screenManager.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

        }
    }
}
