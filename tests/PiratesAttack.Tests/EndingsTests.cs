/*
 * Starts the game through GameDriver, goes from the main menu into a chosen level, then forces
 * GameManager values close to one ending: the island's lives, the clock, the ship counts or a
 * boss's health. From there the screens' own Update and input are left to reach the outcome.
 * StartLevel is the shared way in, and the static helpers each play on for a set amount of
 * simulated time and assert one step. They work on whatever d.Top and d.Manager hold when called,
 * so each one assumes the screen the previous step left on top. Outcomes are checked through the
 * screen types on the stack, GameManager fields and sampled pixels.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using JigLibX.Geometry;
using PiratesAttack.PhysicObjects;
using PiratesAttack.Screens;
using PiratesAttackLibs.Bases;
using Xunit;

namespace PiratesAttack.Tests
{
    /// <summary>
    /// Every level plays to its end. Each test starts the game, goes to the level through
    /// the main menu and its loading screen, sets the game's state just before the ending, then
    /// plays on through the screens' own Update and input.
    /// </summary>
    [Collection("Game")]
    public class EndingsTests
    {
        /// <summary>
        /// Colour expected by AssertPixel on the life-lost, game-lost, level-resume and won
        /// screens; every one of them is checked against this same value.
        /// </summary>
        static readonly Color Board = new Color(90, 70, 40);

        /// <summary>
        /// NivelActual has to be set before the first Enter, which leaves the main menu for a
        /// LoadingScreen. The second Enter is pressed only once that loading screen lists a
        /// PadsInfo entry, with 60 as RunUntil's limit. The last assert ties GameLevelSettings to
        /// the requested level, so a wrong load fails here rather than in a later step.
        /// </summary>
        static GameplayScreen StartLevel(GameDriver d, ushort level)
        {
            d.ToMainMenu();
            d.Manager.NivelActual = level;
            d.Press(Keys.Enter);
            LoadingScreen loading = Assert.IsType<LoadingScreen>(d.Top);
            d.RunUntil(() => GameDriver.Entries(loading).OfType<PadsInfo>().Any(), 60);
            d.Press(Keys.Enter);
            GameplayScreen gameplay = Assert.IsType<GameplayScreen>(d.Top);
            Assert.Equal(level, d.Manager.GameLevelSettings.Level);
            return gameplay;
        }

        /// <summary>
        /// A ship's ball flies into the island's shore from the sea.
        /// </summary>
        static void ShipBallHitsTheIsland(GameDriver d)
        {
            // A ball from the manager's pool is reset at (80, 8, 0) and thrown with velocity (-60,
            // 0, 0). At that speed it covers the 80 units of X in about 1.33 s, well inside the 3
            // s allowed below.
            BallProjectile ball = d.Manager.GetInactiveBallBarcosProyectilObject();
            ball.PonerenEstadoInicial(new Vector3(80, 8, 0));
            ball.Lanzar(new Vector3(-60, 0, 0));
            // The life count is read first so the stop condition of Play can end the wait, at most
            // 3 s, once it changes. The further 0.3 s gives the resulting screen time to come up
            // before the caller asserts.
            int vidas = d.Manager.CantidadVidasIsla;
            d.Play(3, () => d.Manager.CantidadVidasIsla != vidas);
            d.Play(0.3);
        }

        [Fact]
        public void IslandHealthAtZeroCostsALifeAndLifeLostScreenContinuesOnTheCannonOrGoesToTheMenu()
        {
            using (GameDriver d = new GameDriver())
            {
                GameplayScreen level = StartLevel(d, 1);
                GameManager gm = d.Manager;
                Cannon selected = level.CannonSelected;
                Assert.True(level.terreno.HasCamera);

                // A VidaIsla of 5 lets one ball empty it. Afterwards VidaIsla is expected back at
                // 100 and CantidadVidasIsla down from 3 to 2.
                gm.VidaIsla = 5;
                ShipBallHitsTheIsland(d);
                Assert.IsType<LifeLostScreen>(d.Top);
                Assert.Equal(2, gm.CantidadVidasIsla);
                Assert.Equal(100, gm.VidaIsla);
                // The logo over the level.
                d.AssertPixel(Board, 640, 130);

                // A on the LifeLostScreen is expected to resume the same GameplayScreen instance.
                // The camera should move off terreno onto the cannon selected before the hit,
                // ending within 10 units of it, and the level clock should run again during 1 s of
                // play.
                d.Press(Buttons.A);
                Assert.Same(level, d.Top);
                Assert.False(level.terreno.HasCamera);
                Assert.True(selected.HasCamera);
                Assert.True(Vector3.Distance(level.Camera_Manager.ActiveCamera.Position, selected.Position) < 10);
                TimeSpan left = gm.TiempoNivel;
                d.Play(1);
                Assert.True(gm.TiempoNivel < left);

                // The second hit leaves one life. B then leaves the level for the menu, with only
                // the background and main menu on the stack, and CantidadVidasIsla reset to 3.
                gm.VidaIsla = 5;
                ShipBallHitsTheIsland(d);
                Assert.IsType<LifeLostScreen>(d.Top);
                Assert.Equal(1, gm.CantidadVidasIsla);
                d.Press(Buttons.B);
                Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen) },
                    d.Screens.GetScreens().Select(s => s.GetType()));
                Assert.Equal(3, gm.CantidadVidasIsla);
            }
        }

        [Fact]
        public void TheLastLifeLostShowsGameLostScreenAndAExits()
        {
            using (GameDriver d = new GameDriver())
            {
                // Exiting is hooked before play, because A on the GameLostScreen is expected to
                // end the game rather than push another screen.
                bool exited = false;
                d.Game.Exiting += (s, e) => exited = true;
                StartLevel(d, 1);
                // With CantidadVidasIsla at 1 the hit takes the last life, so GameLostScreen is
                // expected alone on the stack instead of LifeLostScreen over the level.
                d.Manager.CantidadVidasIsla = 1;
                d.Manager.VidaIsla = 5;
                ShipBallHitsTheIsland(d);

                Assert.IsType<GameLostScreen>(d.Screens.GetScreens().Single());
                d.AssertPixel(Board, 640, 220);
                d.Press(Buttons.A);
                Assert.True(exited);
            }
        }

        [Fact]
        public void TheClockRunningOutLosesTheGameAndPlayRestartsFromLevelOne()
        {
            using (GameDriver d = new GameDriver())
            {
                // Level 4 and a score of 50 are used so that both NivelActual, back to 1, and
                // Score, back to 0, show the reset. With 1 s on the clock, 0.9 s of play must
                // still be in the level and 0.2 s more must pass zero.
                StartLevel(d, 4);
                GameManager gm = d.Manager;
                gm.Score = 50;
                gm.TiempoNivel = TimeSpan.FromSeconds(1);
                d.Play(0.9);
                Assert.IsType<GameplayScreen>(d.Top);
                d.Play(0.2);

                Assert.IsType<GameLostScreen>(d.Screens.GetScreens().Single());
                Assert.Equal(1, gm.NivelActual);
                Assert.Equal(0, gm.Score);
            }
        }

        [Fact]
        public void EveryShipDestroyedShowsLevelResumeScreenWhereYOpensTheStoreAndALoadsTheNextLevel()
        {
            using (GameDriver d = new GameDriver())
            {
                StartLevel(d, 1);
                GameManager gm = d.Manager;
                // Counting every ship of the level as both created and destroyed is the state just
                // before a win. Within 0.5 s the LevelResumeScreen is expected alone on the stack,
                // with NivelActual already advanced to 2.
                gm.BarcosCreados = gm.BarcosDestruidos = (int)gm.BarcosTotalNivel;
                d.Play(0.5);

                LevelResumeScreen resume = Assert.IsType<LevelResumeScreen>(d.Screens.GetScreens().Single());
                Assert.Equal(2, gm.NivelActual);
                d.AssertPixel(Board, 640, 220);

                // Y opens CannonStoreScreen on top of the resume screen, which stays on the stack,
                // and Escape returns to that same instance.
                d.Press(Keys.Y);
                Assert.IsType<CannonStoreScreen>(d.Top);
                Assert.Contains(resume, d.Screens.GetScreens());
                d.Press(Keys.Escape);
                Assert.Same(resume, d.Top);

                // A loads the next level. The loading screen's first Image must be level 2's
                // picture, checked by texture name and by one pixel 280 right and 150 down from
                // the image's position, with the screen's TransitionAlpha passed to AssertPixel.
                // Then the usual PadsInfo wait and Enter lead into level 2.
                d.Press(Buttons.A);
                LoadingScreen loading = Assert.IsType<LoadingScreen>(d.Top);
                Image picture = GameDriver.Entries(loading).OfType<Image>().First();
                Assert.EndsWith("picturelevel_2", picture.Imagen.Name);
                d.AssertPixel(new Color(80, 90, 140), (int)picture.Position.X + 280, (int)picture.Position.Y + 150, loading.TransitionAlpha);
                d.RunUntil(() => GameDriver.Entries(loading).OfType<PadsInfo>().Any(), 60);
                d.Press(Keys.Enter);
                Assert.IsType<GameplayScreen>(d.Top);
                Assert.Equal(2, gm.GameLevelSettings.Level);
            }
        }

        /// <summary>
        /// The boss of levels 2, 5, 7 and 9 sails in once the regular ships are destroyed.
        /// </summary>
        static Barco BossSailsIn(GameDriver d)
        {
            // The level must hold exactly one boss ship, and its BossSetting must name the current
            // level as SalidaNivel. Once the other ships are counted as created and destroyed, the
            // boss must still be Inactivo at 1.9 s and be Activo by 2.1 s, which brackets a 2 s
            // delay.
            GameManager gm = d.Manager;
            Barco boss = gm.Barcos.Single(b => b.IsBoss);
            Assert.Equal(gm.NivelActual, boss.BossSetting.SalidaNivel);
            gm.BarcosCreados = gm.BarcosDestruidos = (int)gm.BarcosTotalNivel;
            d.Play(1.9);
            Assert.Equal(ReusableObjectStates.Inactivo, boss.State);
            d.Play(0.2);
            Assert.Equal(ReusableObjectStates.Activo, boss.State);
            return boss;
        }

        /// <summary>
        /// The ship is moved in front of the selected cannon, in its line of fire.
        /// </summary>
        static void InFrontOfTheCannon(GameDriver d, Barco ship)
        {
            // Only the selected cannon, which must hold the camera, is used. The target is 28
            // units along its forward direction and 4 units towards -Z. Only X and Z are set, so
            // the body keeps its current height, and a 0.02 s step lets the move take effect.
            Cannon cannon = ((GameplayScreen)d.Top).CannonSelected;
            Assert.True(cannon.HasCamera);
            Vector3 target = cannon.Position + cannon.Orientation.Forward * 28 - new Vector3(0, 0, 4);
            ship.PhysicsBody.Position = new Vector3(target.X, ship.PhysicsBody.Position.Y, target.Z);
            d.Play(0.02);
        }

        static void OneShotSinks(GameDriver d, Barco ship)
        {
            // Space fires, and up to 1 s is played until ModoDestruccion turns true. The assert
            // fails the test if that single shot did not set it.
            d.Press(Keys.Space);
            d.Play(1, () => ship.ModoDestruccion);
            Assert.True(ship.ModoDestruccion);
        }

        [Fact]
        public void BossSailsIn2sAfterTheShipsWithItsFlagAndCaptainAndSinkingItWinsTheLevel()
        {
            using (GameDriver d = new GameDriver())
            {
                StartLevel(d, 2);
                GameManager gm = d.Manager;
                // One hit will sink this boss.
                gm.BarcosBossSettings.Single(b => b.SalidaNivel == 2).Vida = 10;
                Barco boss = BossSailsIn(d);
                // Up to 60 s is played until PiratesAlert is raised, so the flag pixel below is
                // sampled while the alert is up.
                d.Play(60, () => gm.screenSprites.PiratesAlert);
                // The boss flag (a dark sheet) instead of the red alert.
                Assert.Equal(new Color(30, 30, 30), d.Pixel(200, 260));

                // Its captain's name above it, within 180 units of the island and in view.
                InFrontOfTheCannon(d, boss);
                // The anchor for the captain's name is the body position raised by the Y side
                // length of its first Box primitive divided by 1.5. It is projected to screen
                // coordinates with the active camera's view and projection.
                BaseCamera camera = d.Top.Camera_Manager.ActiveCamera;
                Vector3 top = d.Game.GraphicsDevice.Viewport.Project(boss.PhysicsBody.Position
                    + Vector3.UnitY * (boss.PhysicsBody.CollisionSkin.GetPrimitiveLocal(0) as Box).SideLengths.Y / 1.5f,
                    camera.Projection, camera.View, Matrix.Identity);
                // The frame is drawn twice, with and without the captain's name, and the name is
                // restored straight away so later draws use it again. Pixels that differ inside
                // the name's measured size, starting 30 above and 10 left of the projected point,
                // count as the drawn name.
                Color[] named = d.Draw();
                string captain = boss.BossSetting.NombreCapitan;
                boss.BossSetting.NombreCapitan = "";
                Color[] unnamed = d.Draw();
                boss.BossSetting.NombreCapitan = captain;
                Vector2 size = d.Screens.Font.MeasureString(captain);
                int differ = 0;
                // Frames are read as 1280 pixels wide, indexed y * 1280 + x, so x is capped at
                // 1280. y is not capped, so the projected point must lie far enough inside the
                // frame.
                for (int y = (int)top.Y - 30; y < top.Y - 30 + size.Y; y++)
                    for (int x = (int)top.X - 10; x < Math.Min(1280, top.X - 10 + size.X); x++)
                        if (named[y * 1280 + x] != unnamed[y * 1280 + x])
                            differ++;
                // More than 50 differing pixels counts as the name being drawn; the count goes
                // into the failure message.
                Assert.True(differ > 50, differ + " pixels of the name");

                // Sinking the boss is expected to end the level within 15 s, with
                // LevelResumeScreen on top and NivelActual at 3. B from there returns to the menu,
                // leaving only the background and main menu screens.
                OneShotSinks(d, boss);
                d.Play(15, () => !(d.Top is GameplayScreen));
                Assert.IsType<LevelResumeScreen>(d.Top);
                Assert.Equal(3, gm.NivelActual);

                d.Press(Buttons.B);
                Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen) },
                    d.Screens.GetScreens().Select(s => s.GetType()));
            }
        }

        [Fact]
        public void TheBossReusedOnLevel9FliesItsOwnFlagAndSinkingItWinsTheGameWhereAExits()
        {
            using (GameDriver d = new GameDriver())
            {
                bool exited = false;
                d.Game.Exiting += (s, e) => exited = true;
                // After the level-2 screen is removed and NivelActual is set to 9, the new
                // GameplayScreen reuses the old screen's camera manager.
                GameplayScreen level = StartLevel(d, 2);
                GameManager gm = d.Manager;
                // Level 9 follows with the boss built on level 2.
                d.Screens.RemoveScreen(level);
                gm.NivelActual = 9;
                d.Screens.AddScreen(new GameplayScreen(gm, level.Camera_Manager), PlayerIndex.One);
                // A Vida of 10 lets one shot sink the level-9 boss, as the level-2 test does.
                gm.BarcosBossSettings.Single(b => b.SalidaNivel == 9).Vida = 10;
                Barco boss = BossSailsIn(d);
                Assert.Equal("Commodore Taylor-Wong", boss.BossSetting.NombreCapitan);
                d.Play(60, () => gm.screenSprites.PiratesAlert);
                // The flag texture is read by reflection from the private BanderaCapitan field of
                // ScreenSprites. A name ending in Boss4 shows that the level-9 setting's flag is
                // in use.
                Texture2D flag = (Texture2D)typeof(ScreenSprites).GetField("BanderaCapitan",
                    BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gm.screenSprites);
                Assert.EndsWith("Boss4", flag.Name);

                InFrontOfTheCannon(d, boss);
                OneShotSinks(d, boss);
                // Winning the last level leaves the GameplayScreen under a WonGameScreen. 0.3 s of
                // Run lets it draw before the pixel check, and A is then expected to exit the
                // game.
                d.Play(15, () => !(d.Top is GameplayScreen));
                Assert.Equal(new[] { typeof(GameplayScreen), typeof(WonGameScreen) },
                    d.Screens.GetScreens().Select(s => s.GetType()));
                d.Run(0.3);
                d.AssertPixel(Board, 640, 220);
                d.Press(Buttons.A);
                Assert.True(exited);
            }
        }

        [Fact]
        public void BonusLevelCounts123GoThenShipsCrossAndSinkAtOneHitUntilTheClockEndsWithAllSent()
        {
            using (GameDriver d = new GameDriver())
            {
                GameplayScreen level = StartLevel(d, 3);
                GameManager gm = d.Manager;
                // On level 3 the first cannon is expected to hold the camera from the start.
                Assert.True(level.Cannons[0].HasCamera);
                // Each number gets a colour of its own.
                Color[] colours = { Color.Red, Color.Lime, Color.Blue, Color.White };
                // Solid 256×256 textures replace the four count-down sprites, so the centre pixel
                // (640, 360) shows which one is on screen.
                Texture2D[] numbers = colours.Select(c =>
                {
                    Texture2D t = new Texture2D(d.Game.GraphicsDevice, 256, 256);
                    t.SetData(Enumerable.Repeat(c, 256 * 256).ToArray());
                    return t;
                }).ToArray();
                gm.screenSprites.bonustext1 = numbers[0];
                gm.screenSprites.bonustext2 = numbers[1];
                gm.screenSprites.bonustext3 = numbers[2];
                gm.screenSprites.bonustextGo = numbers[3];
                foreach (Color number in colours)
                {
                    // Each sprite must be showing after a further 2.1 s, while TiempoNivel stays
                    // at a full 80 s, so the clock does not run during the count.
                    d.Play(2.1);
                    Assert.Equal(number, d.Pixel(640, 360));
                    Assert.Equal(TimeSpan.FromSeconds(80), gm.TiempoNivel);
                }
                // Then the 80-second clock starts.
                d.Play(2.5);
                // After 2.5 s more, StartTiempo is set and TiempoNivel must lie between 79 and
                // 79.9 s, with the Go sprite no longer at the centre.
                Assert.True(gm.StartTiempo);
                Assert.InRange(gm.TiempoNivel.TotalSeconds, 79, 79.9);
                Assert.NotEqual(colours[3], d.Pixel(640, 360));

                // Three positions are taken 2 s apart. The cross product of the two displacements
                // must be small next to the squared distance covered, so the path is a straight
                // line. Over the 4 s the ship must also gain more than 50 in Z.
                Barco ship = gm.Barcos.First(b => b.State == ReusableObjectStates.Activo);
                Vector3 p0 = ship.PhysicsBody.Position;
                d.Play(2);
                Vector3 p1 = ship.PhysicsBody.Position;
                d.Play(2);
                Vector3 p2 = ship.PhysicsBody.Position;
                Assert.True(Vector3.Cross(p1 - p0, p2 - p0).Length() < 0.01f * (p2 - p0).LengthSquared());
                Assert.True(p2.Z - p0.Z > 50);

                InFrontOfTheCannon(d, ship);
                OneShotSinks(d, ship);
                // After the hit the ship is expected back to Inactivo within 10 s.
                d.Play(10, () => ship.State == ReusableObjectStates.Inactivo);
                Assert.Equal(ReusableObjectStates.Inactivo, ship.State);

                // The clock ends before the last ship is sent: neither lost nor won yet.
                gm.BarcosCreados = (int)gm.BarcosTotalNivel - 1;
                gm.TiempoNivel = TimeSpan.FromSeconds(0.5);
                d.Play(1);
                Assert.IsType<GameplayScreen>(d.Top);
                d.Play(10, () => !(d.Top is GameplayScreen));
                Assert.IsType<LevelResumeScreen>(d.Top);
                Assert.Equal(4, gm.NivelActual);
            }
        }

        [Fact]
        public void ANewLevelRefillsTheIslandWithoutCostingALifeAndBossesSailOnLevels2579()
        {
            // A GameManager built from null and default is enough to check these rules with no
            // game running. Setting NivelActual to 2 must refill VidaIsla from 30 to 100 and leave
            // CantidadVidasIsla at 3 and VidaQuitada false.
            GameManager gm = new GameManager(null, default);
            gm.VidaIsla = 30;
            gm.NivelActual = 2;
            Assert.Equal(100, gm.VidaIsla);
            Assert.Equal(3, gm.CantidadVidasIsla);
            Assert.False(gm.VidaQuitada);

            // Levels 1 to 9 are set in turn, and only those where GetBarcoBossSettingNivelActual
            // returns a setting are kept. That list must be exactly 2, 5, 7 and 9.
            Assert.Equal(new[] { 2, 5, 7, 9 }, Enumerable.Range(1, 9).Where(n =>
            {
                gm.NivelActual = (ushort)n;
                return gm.GetBarcoBossSettingNivelActual() != null;
            }));
        }
    }
}
