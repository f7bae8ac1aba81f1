using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PiratesAttack.Screens;
using Xunit;

// SDL holds one game window at a time, and the physics tests share PhysicsSystem.CurrentPhysicsSystem.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PiratesAttack.Tests
{
    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection { }

    /// <summary>
    /// The real game, one per test, stepped frame by frame under Xvfb. Input goes
    /// through an InputState handed to the screen that has the focus, as ScreenManager does.
    /// </summary>
    sealed class GameDriver : IDisposable
    {
        public readonly PiratesAttackGame Game = new PiratesAttackGame();
        public readonly ScreenManager Screens;

        public GameDriver()
        {
            Frame();
            Screens = Game.Components.OfType<ScreenManager>().Single();
        }

        public GameManager Manager { get { return Screens.GetScreens()[0].Game_Manager; } }

        /// <summary>
        /// The screen that gets the input: the top one that is on or coming on.
        /// </summary>
        public GameScreen Top
        {
            get
            {
                return Screens.GetScreens().Last(s => s.ScreenState == ScreenState.TransitionOn
                    || s.ScreenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// What SDL's run loop does after each Tick: runs the GPU work that loads on other threads
        /// (the background load) queued for the game thread.
        /// </summary>
        static readonly MethodInfo threadingRun = typeof(Game).Assembly
            .GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

        public void Frame()
        {
            Game.RunOneFrame();
            threadingRun.Invoke(null, null);
        }

        public void Run(double seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            do
                Frame();
            while (clock.Elapsed.TotalSeconds < seconds);
        }

        static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        static readonly MethodInfo update = typeof(Game).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);
        TimeSpan clock;

        /// <summary>
        /// Game seconds of play in 60 Hz steps of the game's Update, without drawing; with a
        /// condition, until it holds, failing after those seconds.
        /// </summary>
        public void Play(double seconds, Func<bool> until = null)
        {
            for (int i = 0; until == null ? i < seconds * 60 : !until(); i++)
            {
                Assert.True(i < seconds * 60, "timed out");
                clock += Step;
                update.Invoke(Game, new object[] { new GameTime(clock, Step) });
            }
        }

        /// <summary>
        /// Runs frames until the condition holds, or fails after the time limit.
        /// </summary>
        public void RunUntil(Func<bool> done, double seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
                Frame();
            }
        }

        /// <summary>
        /// One press (down now, up before) of the key into the focused screen, then the screens
        /// settle for a third of a second.
        /// </summary>
        public void Press(Keys key)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(key);
            Top.HandleInput(input);
            Run(0.3);
        }

        public void Press(Buttons button)
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[0] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, button);
            Top.HandleInput(input);
            Run(0.3);
        }

        public void ToMainMenu()
        {
            Press(Keys.Enter);
            Assert.IsType<MainMenuScreen>(Top);
        }

        /// <summary>
        /// Draws the screens as the game's Draw does and reads the picture back.
        /// </summary>
        public Color[] Draw()
        {
            Game.RestoreRenderState();
            Game.GraphicsDevice.Clear(Color.Black);
            Screens.Draw(new GameTime());
            Color[] frame = new Color[1280 * 720];
            Game.GraphicsDevice.GetBackBufferData(frame);
            return frame;
        }

        public Color Pixel(int x, int y)
        {
            return Draw()[y * 1280 + x];
        }

        /// <summary>
        /// The pixel shows the colour faded by the screen's transition alpha (within rounding).
        /// </summary>
        public void AssertPixel(Color expected, int x, int y, float alpha = 1)
        {
            Color pixel = Pixel(x, y);
            Assert.True((pixel.ToVector3() - expected.ToVector3() * alpha).Length() < 0.02f,
                "pixel " + pixel + " is not " + expected + " * " + alpha);
        }

        public static List<Control> Entries(GameScreen menu)
        {
            return (List<Control>)typeof(MenuScreen).GetField("menuEntries",
                BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
