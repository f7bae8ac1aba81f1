using System.Linq;
using Microsoft.Xna.Framework;
using PiratesAttack.Screens;
using PiratesAttackLibs;
using Xunit;

namespace PiratesAttack.Tests
{
    /// <summary>
    /// Issue 4: every level's content loads through GameplayScreen.LoadContent with the game's own
    /// IEContentManager, one after another in one game as the levels follow each other.
    /// </summary>
    [Collection("Game")]
    public class LevelTests
    {
        [Fact]
        public void EveryLevelLoadsAndItsFirstFrameDraws()
        {
            using (GameDriver d = new GameDriver())
            {
                GameManager gm = d.Manager;
                CameraManager cameras = d.Top.Camera_Manager;
                foreach (GameScreen screen in d.Screens.GetScreens())
                    d.Screens.RemoveScreen(screen);

                for (ushort n = 1; n <= gm.Niveles; n++)
                {
                    gm.NivelActual = n;
                    GameplayScreen level = new GameplayScreen(gm, cameras);
                    d.Screens.AddScreen(level, PlayerIndex.One);

                    LevelSettings settings = gm.GameLevelSettings;
                    Assert.Equal(n, settings.Level);
                    Assert.Equal(n == 3, settings.Bonus);
                    Assert.Equal(settings.DefensaPositions.Count, level.Cannons.Count);
                    Assert.Equal(settings.DefensaPositions.Count, settings.DefensaOrientations.Count);
                    // The minimap can send the player from any cannon to any other.
                    for (int i = 0; i < level.Cannons.Count; i++)
                        for (int j = 0; j < level.Cannons.Count; j++)
                            if (i != j)
                                Assert.NotNull(settings.GrafoCaminosXcannons.GetShortWay(i, j, settings.DefensaPositions));

                    d.Frame();
                    // A shaded 3D scene under the HUD, not a flat fill.
                    Assert.True(d.Draw().Distinct().Count() > 1000);
                    d.Screens.RemoveScreen(level);
                }
            }
        }
    }
}
