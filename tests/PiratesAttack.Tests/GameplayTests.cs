using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PiratesAttack.Particle3D;
using PiratesAttack.PhysicObjects;
using PiratesAttack.Screens;
using PiratesAttackLibs;
using PiratesAttackLibs.Bases;
using Xunit;

namespace PiratesAttack.Tests
{
    /// <summary>
    /// Level 1 plays. Play steps the game's own Update at a fixed 1/60 s without drawing, so
    /// minutes of play take a moment and the frame time that aiming and walking read is the same
    /// every run; keys go to the top screen's HandleInput as ScreenManager hands them on.
    /// </summary>
    [Collection("Game")]
    public class GameplayTests
    {
        static void Send(GameDriver d, params Keys[] keys)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(keys);
            d.Top.HandleInput(input);
        }

        /// <summary>
        /// The keys held down for the game seconds given.
        /// </summary>
        static void Hold(GameDriver d, double seconds, params Keys[] keys)
        {
            for (int i = 0; i < seconds * 60; i++)
            {
                Send(d, keys);
                d.Play(1 / 60.0);
            }
        }

        /// <summary>
        /// Level 1 added straight to the screen manager, as in LevelTests; it opens on the terrain's camera.
        /// </summary>
        static GameplayScreen Level1(GameDriver d)
        {
            GameplayScreen level = new GameplayScreen(d.Manager, d.Top.Camera_Manager);
            foreach (GameScreen screen in d.Screens.GetScreens())
                d.Screens.RemoveScreen(screen);
            d.Screens.AddScreen(level, PlayerIndex.One);
            d.Play(0.1);
            return level;
        }

        /// <summary>
        /// The velocities of a particle system's live particles.
        /// </summary>
        static Vector3[] Velocities(ParticleSystem system)
        {
            const BindingFlags hidden = BindingFlags.Instance | BindingFlags.NonPublic;
            Array live = (Array)typeof(ParticleSystem).GetField("particles", hidden).GetValue(system);
            FieldInfo velocity = live.GetType().GetElementType().GetField("Velocity");
            return Enumerable.Range(0, (int)typeof(ParticleSystem).GetField("count", hidden).GetValue(system))
                .Select(i => (Vector3)velocity.GetValue(live.GetValue(i))).ToArray();
        }

        static int Vida(Barco ship)
        {
            return (int)typeof(Barco).GetProperty("Vida", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ship);
        }

        static int Flying(GameManager gm)
        {
            return gm.BallCannonsProyectiles.Count(b => b.State == ReusableObjectStates.Activo);
        }

        [Fact]
        public void PlayThenAStartsLevelOneWhoseShipsSailInTurnBroadsideAndShellTheIsland()
        {
            using (GameDriver d = new GameDriver())
            {
                d.ToMainMenu();
                d.Press(Keys.Enter);
                d.RunUntil(() => GameDriver.Entries(d.Top).OfType<PadsInfo>().Any(), 60);
                d.Press(Buttons.A);
                GameplayScreen level = Assert.IsType<GameplayScreen>(d.Top);
                GameManager gm = level.Game_Manager;
                Assert.Equal(1, gm.GameLevelSettings.Level);
                Assert.True(level.terreno.HasCamera);

                // A ship every 5 s, two of the level's four at a time (BarcosSession).
                d.Play(6, () => gm.BarcosCreados == 1);
                d.Play(5.1);
                Assert.Equal(1, gm.BarcosCreados);
                d.Play(0.2);
                Assert.Equal(2, gm.BarcosCreados);
                d.Play(10);
                Assert.Equal(2, gm.BarcosCreados);

                // The spawn angles are random: the first ship starts again 200 east, ahead of the other.
                Barco ship = gm.Barcos[0];
                ship.PonerenEstadoInicial(new Vector3(200, 0, 0));
                d.Play(20, () => gm.screenSprites.PiratesAlert);
                Vector3 at = ship.PhysicsBody.Position;
                Assert.InRange(new Vector2(at.X, at.Z).Length(), gm.DistBarcosAtaque - 2, gm.DistBarcosAtaque);
                // It sails bow first (its Left) at the island; the alert gives the cannon the view.
                Assert.True(Vector3.Dot(ship.PhysicsBody.Orientation.Left, -Vector3.UnitX) > 0.99f);
                Assert.True(level.Cannons[0].HasCamera);

                // It fires, 5 off the island's health a hit, and comes round broadside.
                d.Play(40, () => gm.VidaIsla < 100);
                Assert.Equal(95, gm.VidaIsla);
                d.Play(40, () => Math.Abs(Vector3.Dot(ship.PhysicsBody.Orientation.Forward,
                    Vector3.Normalize(ship.PhysicsBody.Position * new Vector3(1, 0, 1)))) > 0.98f);
            }
        }

        [Fact]
        public void TheCannonAimsFiresWithATrailReloadsAndSinksAShipForGoldAndScore()
        {
            using (GameDriver d = new GameDriver())
            {
                GameplayScreen level = Level1(d);
                GameManager gm = level.Game_Manager;
                gm.BarcosCreados = 4;
                gm.GameLevelSettings.VidaBarcosNivelTipo1 = 20;
                Func<bool> ready = () => { Color c = d.Pixel(170, 444); return c.G > 150 && c.R < 120 && c.B < 120; };
                Send(d, Keys.Space);
                Cannon cannon = level.Cannons[0];
                Assert.True(cannon.HasCamera);
                Assert.True(ready());

                // 0.4 rad to the left (0.8 rad/s), and a ship 60 ahead along the aim.
                Hold(d, 0.5, Keys.A);
                Vector3 aim = cannon.Orientation.Forward;
                Assert.Equal(Math.Cos(0.4), aim.X, 3);
                Barco ship = gm.Barcos[0];
                ship.PonerenEstadoInicial(cannon.Position * new Vector3(1, 0, 1) + aim * 60);

                Send(d, Keys.Space);
                d.Play(0.1);
                // The smoke trail leaves the muzzle with the ball, no puff from where a ball was last.
                Assert.NotEmpty(Velocities(gm.projectileTrailParticles));
                Assert.All(Velocities(gm.projectileTrailParticles), v => Assert.InRange(v.Length(), 0, 7));
                Assert.False(ready());
                d.Play(2, () => Vida(ship) < 20);
                Assert.Equal(20 - gm.CannonSetBuyiedActual.Destruccion, Vida(ship));
                Assert.False(ship.ModoDestruccion);

                d.Play(4.9);
                Assert.True(ready());
                Send(d, Keys.Space);
                d.Play(2, () => ship.ModoDestruccion);
                // At 0 it breaks into its three pieces, the explosion flies and the sinking ship
                // takes the camera; gold and score go up by 10 with the chest.
                Assert.Equal(3, ship.bodys.Count(b => b.IsBodyEnabled));
                Assert.NotEmpty(Velocities(gm.explosionParticles));
                Assert.True(ship.HasCamera && !cannon.HasCamera);
                Assert.True(gm.screenSprites.PlayAnimCofre);
                d.Play(0.9);
                Assert.All(ship.bodys, b => Assert.True(b.IsBodyEnabled && b.Position.Y > -2));
                Assert.NotEmpty(Velocities(gm.smokePlumeParticles));
                d.Play(10, () => ship.State == ReusableObjectStates.Inactivo);
                Assert.All(ship.bodys, b => Assert.True(!b.IsBodyEnabled && b.Position.Y <= -7));
                Assert.Equal(1, gm.BarcosDestruidos);
                Assert.True(cannon.HasCamera);
                d.Play(1);
                Assert.Equal(10, gm.Oro);
                Assert.Equal(10, gm.Score);

                // Gold and score that come while the last still count up are added to it.
                gm.screenSprites.EntrarOro(10);
                gm.screenSprites.EntrarScore(10);
                d.Play(0.3);
                gm.screenSprites.EntrarOro(10);
                gm.screenSprites.EntrarScore(10);
                d.Play(3);
                Assert.Equal(30, gm.Oro);
                Assert.Equal(30, gm.Score);
            }
        }

        [Fact]
        public void CannonAimStopsAtItsLimitsReloadCountsOnceAFrameAndADoubleCannonFiresTwo()
        {
            using (GameDriver d = new GameDriver())
            {
                GameplayScreen level = Level1(d);
                GameManager gm = level.Game_Manager;
                Cannon cannon = level.Cannons[0];
                Vector3 front = cannon.Orientation.Forward;
                Send(d, Keys.Space);
                // The ball leaves at 60 along the aim: turned and raised by the degrees given.
                Action<float, float> fire = (turn, rise) =>
                {
                    Send(d, Keys.Space);
                    Vector3 v = gm.BallCannonsProyectiles.Last(b => b.State == ReusableObjectStates.Activo).PhysicsBody.Velocity;
                    Assert.Equal(60, v.Length(), 3);
                    Assert.Equal(Math.Sin(MathHelper.ToRadians(rise)), v.Y / 60, 3);
                    Assert.Equal(1, Vector3.Dot(Vector3.Normalize(v * new Vector3(1, 0, 1)),
                        Vector3.Transform(front, Matrix.CreateRotationY(MathHelper.ToRadians(turn)))), 3);
                };

                Hold(d, 2, Keys.A, Keys.W);
                fire(75, 30);
                // GameplayScreen updates each cannon once a frame: the 5 s reload takes 5 s.
                d.Play(4.9);
                Assert.Equal(1 / 60f, PiratesAttackGame.MoveFactorPerSecond, 4);
                int flying = Flying(gm);
                Send(d, Keys.Space);
                Assert.Equal(flying, Flying(gm));
                d.Play(0.2);
                Hold(d, 4, Keys.D, Keys.S);
                fire(-75, -5);

                gm.CannonSetBuyiedActual = gm.CannonsSettings[2];
                d.Play(5.1);
                flying = Flying(gm);
                Send(d, Keys.Space);
                Assert.Equal(flying + 2, Flying(gm));

                // Two double shots land within one explosion's life, and all four explosions show.
                gm.CannonSetBuyiedActual.TiempoCarga = 1;
                d.Play(1.1);
                Send(d, Keys.Space);
                Cue shot = ((List<Cue>)typeof(GameManager).GetField("cueSounds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gm)).Last();
                d.Play(4, () => Flying(gm) == 0);
                Assert.InRange(Velocities(gm.explosionParticles).Length, 4 * 30, 1000);
                // The sound engine runs every frame: the shot's sound ends and the game lets it go.
                d.Run(1);
                Assert.True(shot.IsDisposed);
            }
        }

        [Fact]
        public void CamerasTerrainOrbitSpaceOrTriggerToTheCannonCSpectatorVFollow()
        {
            using (GameDriver d = new GameDriver())
            {
                GameplayScreen level = Level1(d);
                GameManager gm = level.Game_Manager;
                CameraManager cameras = level.Camera_Manager;
                Cannon cannon = level.Cannons[0];
                Vector3 front = cannon.Orientation.Forward;

                // The level opens on the terrain's camera, going round the island.
                Assert.True(level.terreno.HasCamera);
                Vector3 from = cameras.ActiveCamera.Position;
                d.Play(1);
                Assert.NotEqual(from, cameras.ActiveCamera.Position);
                Assert.Equal(Math.Sqrt(30 * 30 + 80 * 80), (cameras.ActiveCamera.Position - cameras.ActiveCamera.Target).Length(), 2);

                // Space: the selected cannon's camera, behind and over it, looking along its aim.
                Send(d, Keys.Space);
                d.Play(0.1);
                Assert.True(cannon.HasCamera && !level.terreno.HasCamera);
                Assert.True(Vector3.Distance(cannon.Position - front * 5 + Vector3.Up * 3.6f, cameras.ActiveCamera.Position) < 0.01f);
                Assert.True(Vector3.Dot(Vector3.Normalize(cameras.ActiveCamera.Target - cameras.ActiveCamera.Position), front) > 0.99f);

                // C: the spectator's free camera; W/A/S/D no longer reach the cannon.
                Send(d, Keys.C);
                Assert.True(gm.espectador.HasCamera && !cannon.HasCamera);
                Hold(d, 0.5, Keys.A);
                Assert.Equal(front, cannon.Orientation.Forward);
                // V: the follow camera, with the cannon at the controls again.
                Send(d, Keys.V);
                Assert.Equal("followCamera", cameras.ActiveCameraKey);
                Assert.True(!gm.espectador.HasCamera && cannon.HasCamera);

                // Back on the terrain's camera (as after a lost life), the right trigger returns too.
                level.terreno.SetCamara();
                Assert.True(level.terreno.HasCamera && !cannon.HasCamera);
                InputState pad = new InputState();
                pad.CurrentGamePadStates[0] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 1, Buttons.RightTrigger);
                d.Top.HandleInput(pad);
                Assert.True(cannon.HasCamera && !level.terreno.HasCamera);
                Assert.Equal("fpCamera", cameras.ActiveCameraKey);
            }
        }

        /// <summary>
        /// The middle of the minimap's pixels of one marker's colour, or null.
        /// </summary>
        static Vector2? Mark(Color[] frame, Func<Color, bool> colour)
        {
            List<Vector2> found = new List<Vector2>();
            for (int y = 360; y < 712; y++)
                for (int x = 896; x < 1232; x++)
                    if (colour(frame[y * 1280 + x]))
                        found.Add(new Vector2(x, y));
            return found.Count < 8 ? (Vector2?)null : found.Aggregate((a, b) => a + b) / found.Count;
        }

        static readonly Func<Color, bool> CannonMark = c => c.B > 150 && c.R < 60 && c.G < 60,
            SelectedMark = c => c.B > 200 && c.G > 150 && c.R < 100,
            PreselectedMark = c => c.R > 200 && c.G > 90 && c.G < 170 && c.B < 60,
            ShipMark = c => c.R > 150 && c.G < 60 && c.B < 60,
            PlayerMark = c => c.R > 230 && c.G > 230 && c.B > 230;

        [Fact]
        public void MinimapShowsItsMarkersAndEnterWalksThePlayerAlongTheShortestWayToTheChosenCannon()
        {
            using (GameDriver d = new GameDriver())
            {
                GameplayScreen level = Level1(d);
                GameManager gm = level.Game_Manager;
                LevelSettings settings = gm.GameLevelSettings;
                gm.BarcosCreados = 4;
                gm.Barcos[0].PonerenEstadoInicial(new Vector3(150, 0, 0));
                Send(d, Keys.Space);
                d.Play(0.1);
                Color[] frame = d.Draw();
                Assert.NotNull(Mark(frame, CannonMark));
                Assert.NotNull(Mark(frame, ShipMark));
                Assert.NotNull(Mark(frame, PlayerMark));
                Vector2 selected = Mark(frame, SelectedMark).Value;
                Assert.Null(Mark(frame, PreselectedMark));

                // Right preselects the previous cannon in the ring, from 0 round to 2.
                Send(d, Keys.Right);
                d.Play(0.1);
                Vector2 preselected = Mark(d.Draw(), PreselectedMark).Value;
                Assert.True(preselected.X < selected.X && preselected.Y > selected.Y);

                // Enter: the player walks GrafoCannons' shortest way behind the follow camera,
                // then cannon 2 takes the camera.
                List<Vector3> way = settings.GrafoCaminosXcannons.GetShortWay(0, 2, settings.DefensaPositions);
                float[] nearest = way.Select(p => float.MaxValue).ToArray();
                Send(d, Keys.Enter);
                d.Play(30, () =>
                {
                    if (!gm.jugador.HasCamera)
                        return true;
                    Assert.Equal("followCamera", level.Camera_Manager.ActiveCameraKey);
                    for (int i = 0; i < way.Count; i++)
                        nearest[i] = Math.Min(nearest[i], Vector3.Distance(way[i] + Vector3.Up * 2.5f, gm.jugador.PosicionActual));
                    return false;
                });
                Assert.All(nearest, n => Assert.InRange(n, 0, 2.5f));
                Assert.True(level.Cannons[2].HasCamera && !level.Cannons[0].HasCamera);
                d.Play(0.1);
                Assert.True(Vector2.Distance(Mark(d.Draw(), SelectedMark).Value, preselected) < 16);
            }
        }

        [Fact]
        public void PauseContinuesOpensOptionsAndTheStoreWhoseChoiceRearmsTheCannonsAndBQuitsToTheMenu()
        {
            using (GameDriver d = new GameDriver())
            {
                GameplayScreen level = Level1(d);
                GameManager gm = level.Game_Manager;
                d.Press(Keys.Escape);
                Assert.IsType<PauseMenuScreen>(d.Top);
                d.Press(Buttons.A);
                Assert.Same(level, d.Top);

                d.Press(Buttons.Start);
                d.Press(Buttons.X);
                Assert.IsType<OptionsMenuScreen>(d.Top);
                d.Press(Buttons.B);
                Assert.IsType<PauseMenuScreen>(d.Top);

                // Y: the store, where A on a bought cannon (the double one) arms every cannon with it.
                gm.CannonsSettings[2].Comprado = true;
                d.Press(Buttons.Y);
                Assert.IsType<CannonStoreScreen>(d.Top);
                d.Press(Keys.Down);
                d.Press(Keys.Down);
                d.Press(Buttons.A);
                Assert.IsType<PauseMenuScreen>(d.Top);
                Assert.Same(gm.CannonsSettings[2], gm.CannonSetBuyiedActual);
                Model model = gm.Content.LoadCannon<Model>(GameAssetsPath.MODELS_PATH + "Cannons/cannonIII");
                FieldInfo modelField = typeof(PhysicObject).GetField("model", BindingFlags.Instance | BindingFlags.NonPublic);
                Assert.All(level.Cannons, c => Assert.Same(model, modelField.GetValue(c)));

                // B asks; yes ends the game: the main menu, with the progress gone.
                gm.NivelActual = 2;
                gm.Oro = 70;
                gm.Score = 40;
                gm.BarcosCreados = 3;
                d.Press(Buttons.B);
                Assert.IsType<MessageBoxScreen>(d.Top);
                d.Press(Buttons.A);
                d.RunUntil(() => d.Top is MainMenuScreen, 10);
                Assert.Equal(new object[] { 1, 0, 0, 0, gm.CannonsSettings[0] },
                    new object[] { (int)gm.NivelActual, gm.Oro, gm.Score, gm.BarcosCreados, gm.CannonSetBuyiedActual });
            }
        }

        [Fact]
        public void StoreListsTheNineCannonsAndYBuysOnlyAnUnlockedAffordableNewOne()
        {
            using (GameDriver d = new GameDriver())
            {
                GameManager gm = Level1(d).Game_Manager;
                d.Press(Keys.Escape);
                d.Press(Keys.Y);
                Texto[] info = GameDriver.Entries(d.Top).OfType<Texto>().Take(4).ToArray();
                Func<string> shown = () => string.Join("|", info.Select(t => t.Text));

                // Down goes through the nine and round; on level 1 only the first two are unlocked.
                for (int i = 0; i < 9; i++)
                {
                    CannonSetting c = gm.CannonsSettings[i];
                    Assert.Equal("LOADING TIME:" + c.TiempoCarga + " SEC|DAMAGE:" + c.Destruccion * (c.Doble ? 2 : 1) + "|PRICE:" + c.Costo
                        + "|STATE:" + (i > 1 ? "LOCKED" : i == 0 ? "BOUGHT" : "AVAILABLE"), shown());
                    d.Press(Keys.Down);
                }
                Assert.Equal("LOADING TIME:5 SEC|DAMAGE:10|PRICE:0|STATE:BOUGHT", shown());
                d.Press(Keys.Up);
                Assert.Equal("LOADING TIME:5 SEC|DAMAGE:24|PRICE:120|STATE:LOCKED", shown());
                d.Press(Keys.Up);
                d.Press(Keys.Up);
                d.Press(Keys.Up);
                d.Press(Keys.Up);
                d.Press(Keys.Up);
                d.Press(Keys.Up);
                Assert.Equal("LOADING TIME:5 SEC|DAMAGE:12|PRICE:50|STATE:LOCKED", shown());

                // Y on the locked one, then on the second with 40 and with 60 gold, then again.
                gm.Oro = 60;
                d.Press(Keys.Y);
                d.Press(Keys.Up);
                gm.Oro = 40;
                d.Press(Keys.Y);
                Assert.Equal(40, gm.Oro);
                gm.Oro = 60;
                d.Press(Keys.Y);
                Assert.Equal(10, gm.Oro);
                Assert.EndsWith("STATE:BOUGHT", shown());
                gm.Oro = 60;
                d.Press(Keys.Y);
                Assert.Equal(60, gm.Oro);
                Assert.Equal(new[] { true, true, false }, gm.CannonsSettings.Take(3).Select(c => c.Comprado));
            }
        }
    }
}
