/*
 * Checks three parts of the library: where the grid puts its vertices, what the angle helpers
 * return for directions that are not unit length, and which waypoints GrafoCannons.GetShortWay
 * returns. The route tests build a graph with Grafo and pass one cannon position per row. They
 * expect the list of waypoints between cannons, and null when no route exists.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using PiratesAttackLibs;
using PiratesAttackLibs.Bases;
using Xunit;

namespace PiratesAttack.Tests
{
    /// <summary>
    /// The library's grid, angle helpers and the cannon route search, the graph built
    /// from Rutas rows as the level settings build it.
    /// </summary>
    public class LibsTests
    {
        static GrafoCannons Grafo(params string[] rutas)
        {
            // The rows go into Rutas in the order given, so row k belongs to the cannon at index k
            // of the positions list.
            return new GrafoCannons { Rutas = new List<string>(rutas) };
        }

        [Fact]
        public void GridPutsEveryVertexOnItsRowAndColumn()
        {
            // A third of 1000 is not exact in float.
            const float size = 1000;
            const short segs = 3;
            Malla malla = new Malla(size, size, segs, segs);
            // A grid of 3 segments per side has 4 vertices on each side, so 4 * 4 = 16.
            Assert.Equal((segs + 1) * (segs + 1), malla.NumVertices);
            for (int j = 0; j <= segs; j++)
                for (int i = 0; i <= segs; i++)
                {
                    // Vertex index i + j * 4 sits at column i along x and row j along z, with the
                    // grid centred on the origin; for example i = 3, j = 0 gives (1000, 0, 0) -
                    // (500, 0, 500) = (500, 0, -500).
                    Vector3 expected = new Vector3(i * size / segs, 0, j * size / segs) - new Vector3(size / 2, 0, size / 2);
                    // The tolerance is 1000 * 1e-5 = 0.01 units.
                    Assert.True(Vector3.Distance(expected, malla.GetVertexPosition(i + j * (segs + 1))) < size * 1e-5f);
                }
        }

        [Fact]
        public void AnglesBetweenShortDirectionsDoNotDependOnTheirLength()
        {
            // The vector has length 0.5, so the results must come out right without unit-length
            // input.
            Vector3 half = new Vector3(0.5f, 0, 0);
            Assert.Equal(0, Utils.GetAngle(half, half), 4);
            Assert.Equal(0, Utils.TurnToFace_xDot(half, half, 0, 0.1f), 4);
            // (0.5, 0) and (0.5, 0.5) have lengths 0.5 and about 0.707 but are 45 degrees apart.
            Assert.Equal(MathHelper.PiOver4, Utils.GetAngle(new Vector2(0.5f, 0), new Vector2(0.5f, 0.5f)), 4);
        }

        [Fact]
        public void ShortWayComparesRoutesThatLeaveThroughTheSameCannon()
        {
            // 0-1 then either 1-3 straight or 1-2-3 round; the round way is found first.
            GrafoCannons grafo = Grafo("|null|;5_0_0|null|null",
                                       "|null|null|;15_0_5|;15_0_0",
                                       "|null|null|null|;20_0_5",
                                       "|null|null|null|null");
            // Cannon 1 at (10, 0, 0) lies 10 units from cannon 3 at (20, 0, 0), while cannon 2 at
            // (20, 0, 10) is off that line, so the detour is longer.
            List<Vector3> cannons = new List<Vector3> { Vector3.Zero, new Vector3(10, 0, 0), new Vector3(20, 0, 10), new Vector3(20, 0, 0) };
            // The result holds only the waypoints between cannons, not the cannons' own positions.
            Assert.Equal(new[] { new Vector3(5, 0, 0), new Vector3(15, 0, 0) }, grafo.GetShortWay(0, 3, cannons));
        }

        [Fact]
        public void ShortWayLeavesOutDeadEndsAndIsNullWhenTheCannonCannotBeReached()
        {
            // Cannon 1 is a near dead end, cannon 3 has no route at all.
            GrafoCannons grafo = Grafo("|null|;0_0_1|;5_0_0|null",
                                       "|null|null|null|null",
                                       "|null|null|null|null",
                                       "|null|null|null|null");
            // Cannon 1 at (0, 0, 2) sits right next to cannon 0.
            List<Vector3> cannons = new List<Vector3> { Vector3.Zero, new Vector3(0, 0, 2), new Vector3(10, 0, 0), new Vector3(20, 0, 0) };
            // Only the waypoint toward cannon 2 is returned; the branch to cannon 1 is left out.
            Assert.Equal(new[] { new Vector3(5, 0, 0) }, grafo.GetShortWay(0, 2, cannons));
            // An unreachable cannon gives null, not an empty list.
            Assert.Null(grafo.GetShortWay(0, 3, cannons));
        }
    }
}
