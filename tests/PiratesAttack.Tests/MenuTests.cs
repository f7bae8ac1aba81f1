/*
 * Drives the real game through GameDriver. It presses keys and pad buttons, runs frames, and then
 * checks the screen stack, GameManager's sound and music state, and pixel colours at set
 * positions. Each test builds a new driver inside a using block, so every test starts from the
 * welcome screen and disposes the game at the end. The Collection attribute puts these tests in
 * the same xUnit collection, so they never run in parallel with each other.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PiratesAttack.Screens;
using Xunit;

namespace PiratesAttack.Tests
{
    /// <summary>
    /// The menus, through the real game, its ScreenManager and its screens.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        /// <summary>
        /// Name of the menu music cue, checked both through IsPlayingMusic and in cueStreamSongs.
        /// </summary>
        const string MenuSong = "GameMenus Failing Defense";
        /// <summary>
        /// A selected button shows the sword colour 40 pixels left of and 25 below its position; an
        /// unselected one shows the background colour there.
        /// </summary>
        static readonly Color Sword = new Color(200, 200, 210), Background = new Color(40, 60, 90);

        [Fact]
        public void StartShowsTheWelcomeScreenAndAGoesToTheMainMenu()
        {
            using (GameDriver d = new GameDriver())
            {
                d.Run(0.3);
                // The window is 1280 by 720, so x 640 is the horizontal centre used by the pixel
                // probes.
                Assert.Equal(new Rectangle(0, 0, 1280, 720), d.Game.Window.ClientBounds);
                Assert.IsType<WelcomeScreen>(d.Top);
                // The logo, centred from y 150; the banks loaded, so the menu music plays.
                Assert.Equal(new Color(90, 70, 40), d.Pixel(640, 250));
                Assert.True(d.Manager.IsPlayingMusic(MenuSong));

                d.Press(Buttons.A);

                // The screens are checked in stack order, with the background below the main menu.
                Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen) },
                    d.Screens.GetScreens().Select(s => s.GetType()));
            }
        }

        [Fact]
        public void UpAndDownMoveTheSwordThroughTheFourButtons()
        {
            using (GameDriver d = new GameDriver())
            {
                d.ToMainMenu();
                Assert.True(d.Manager.IsPlayingMusic(MenuSong));
                // The four image buttons' positions, in menu order; index 0 is Play and 3 is Quit.
                Vector2[] buttons = GameDriver.Entries(d.Top).OfType<ImageButton>().Select(b => b.Position).ToArray();
                Assert.Equal(4, buttons.Length);

                // Down from Play, then Up twice wraps past Play to Quit, and Down wraps back.
                foreach (var (key, selected) in new[] { (Keys.Down, 1), (Keys.Up, 0), (Keys.Up, 3), (Keys.Down, 0) })
                {
                    d.Press(key);
                    // After each press, only the button at the expected index may show the sword
                    // colour.
                    for (int i = 0; i < 4; i++)
                        Assert.Equal(i == selected ? Sword : Background,
                            d.Pixel((int)buttons[i].X - 40, (int)buttons[i].Y + 25));
                }
            }
        }

        [Fact]
        public void OptionsToggleSoundAndMusicOpenControlsAndReturn()
        {
            using (GameDriver d = new GameDriver())
            {
                d.ToMainMenu();
                // Kept so the flags can be read after the options screen has changed them.
                GameManager gm = d.Manager;
                // The second button opens the options menu.
                d.Press(Keys.Down);
                d.Press(Keys.Enter);
                Assert.IsType<OptionsMenuScreen>(d.Top);

                // Y toggles the highlighted option; the first one is sound, and music must stay
                // on.
                d.Press(Keys.Y);
                Assert.False(gm.SonidoOn);
                Assert.True(gm.MusicOn);

                d.Press(Keys.Down);
                d.Press(Keys.Y);
                Assert.False(gm.MusicOn);
                // Turning music off pauses the menu cue, and turning it back on makes it play
                // again.
                Assert.True(gm.cueStreamSongs.Single(c => c.Name == MenuSong).IsPaused);
                d.Press(Keys.Y);
                Assert.True(gm.MusicOn);
                Assert.True(gm.IsPlayingMusic(MenuSong));

                // The third options entry opens the controls screen, whose centre pixel is
                // checked.
                d.Press(Keys.Down);
                d.Press(Keys.Enter);
                Assert.IsType<ControlesScreen>(d.Top);
                Assert.Equal(new Color(50, 50, 60), d.Pixel(640, 360));

                // Escape on the keyboard and Back on the pad each go back exactly one screen.
                d.Press(Keys.Escape);
                Assert.IsType<OptionsMenuScreen>(d.Top);
                d.Press(Buttons.Back);
                Assert.IsType<MainMenuScreen>(d.Top);
            }
        }

        [Fact]
        public void CreditsOpenAndBReturns()
        {
            using (GameDriver d = new GameDriver())
            {
                d.ToMainMenu();
                // Two Downs from Play select the third button, Credits.
                d.Press(Keys.Down);
                d.Press(Keys.Down);
                d.Press(Keys.Enter);
                Assert.IsType<CreditsScreen>(d.Top);
                Assert.Equal(new Color(90, 70, 40), d.Pixel(640, 320));

                d.Press(Buttons.B);
                Assert.IsType<MainMenuScreen>(d.Top);
            }
        }

        [Fact]
        public void QuitAsksFirstThenExits()
        {
            using (GameDriver d = new GameDriver())
            {
                bool exited = false;
                // The flag records whether the game raised Exiting.
                d.Game.Exiting += (s, e) => exited = true;
                d.ToMainMenu();
                // Up from Play wraps around to Quit.
                d.Press(Keys.Up);
                d.Press(Keys.Enter);
                Assert.IsType<MessageBoxScreen>(d.Top);

                // Escape dismisses the question without exiting.
                d.Press(Keys.Escape);
                Assert.IsType<MainMenuScreen>(d.Top);
                Assert.False(exited);

                // Escape on the menu asks the same question.
                d.Press(Keys.Escape);
                Assert.IsType<MessageBoxScreen>(d.Top);
                // Enter confirms, which raises Exiting.
                d.Press(Keys.Enter);
                Assert.True(exited);
            }
        }

        [Fact]
        public void PlayShowsLevelOnesLoadingScreenAndLoadsTheLevelBehindIt()
        {
            using (GameDriver d = new GameDriver())
            {
                d.ToMainMenu();
                // Play is selected when the menu opens, so Enter starts level one.
                d.Press(Keys.Enter);
                LoadingScreen loading = Assert.IsType<LoadingScreen>(d.Top);
                var entries = GameDriver.Entries(loading);
                Image picture = entries.OfType<Image>().First();
                ImageAnim anim = entries.OfType<ImageAnim>().Single();
                Assert.EndsWith("picturelevel_1", picture.Imagen.Name);
                // The probes sit inside the picture and inside the animation, and the helper also
                // gets the screen's TransitionAlpha.
                d.AssertPixel(new Color(60, 90, 140), (int)picture.Position.X + 280, (int)picture.Position.Y + 150, loading.TransitionAlpha);
                d.AssertPixel(new Color(220, 220, 220), (int)anim.Position.X + 38, (int)anim.Position.Y + 38, loading.TransitionAlpha);

                // When the background load ends, the "A continue" hint replaces the animation.
                d.RunUntil(() => entries.OfType<PadsInfo>().Any(), 60);
                // entries is read again after RunUntil, so it reflects the screen's current items
                // rather than those from before loading ended.
                Assert.DoesNotContain(anim, entries);
                Assert.NotNull(d.Manager.GameLevelSettings);
            }
        }
    }
}
