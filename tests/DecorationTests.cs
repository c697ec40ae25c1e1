/*
 * Checks that each decorated planet's scripts change the objects they own: the gear's turn, the
 * fog and piece materials, ocean and water heights, spline riders, projector frames, thrown cubes,
 * an orbiting moon, and the extras bound to a planet. Each test loads a planet through Planet,
 * advances time with Run scripts such as "wait 0.5", and compares transforms, meshes or materials
 * before and after.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    /// <summary>Job 9: each planet's decorations move as their scripts say, on the planet the game instantiates.</summary>
    public class DecorationTests
    {
        /// <summary>
        /// Starts with the setting preference set to n and settingsUnlocked set to 0, then returns
        /// the active object named Planet{n}(Clone).
        /// </summary>
        static GameObject Planet(int n)
        {
            Start(true, ("setting", n), ("settingsUnlocked", 0));
            return Active($"Planet{n}(Clone)");
        }

        [Fact]
        public void GearTurnsWithTheTower()
        {
            var gear = Child(Planet(0).transform, "Gear");
            Run("click Play", "wait 1.5", "key LeftArrow", "wait 0.5");
            Assert.Equal(90, gear.localRotation.eulerAngles.y, 1);
            gear.GetComponent<Gear>().velocity = 0.5f;
            Run("key RightArrow", "wait 0.5", "key RightArrow", "wait 0.5");
            // After velocity is set to 0.5, two right turns must bring the gear back to 0.
            // DeltaAngle maps an angle such as 359.95 to -0.05, so a result just under 360 also
            // passes.
            Assert.Equal(0, Mathf.DeltaAngle(0, gear.localRotation.eulerAngles.y), 1);
        }

        [Fact]
        public void RandomColorsFadeTheFogAndGiveThePiecesTheirMaterials()
        {
            Planet(2);
            Run("wait 1");
            var fog = RenderSettings.fogColor;
            Assert.Contains(new[] { 0.5f, 0.2f }, r => Mathf.Abs(r - fog.r) < 1e-4f);
            Assert.Equal(new[] { "Sand", "Stone" }, Find<TetrisGenerator>().materials.Select(m => m.name));
        }

        [Fact]
        public void OceanPlaneWaves()
        {
            Planet(3);
            var tile = Active("Wave(Clone)").transform;
            float y = tile.position.y;
            Run("wait 0.5");
            Assert.NotEqual(y, tile.position.y);
        }

        [Fact]
        public void FacedWaterMovesItsVertices()
        {
            var mesh = Child(Planet(4).transform, "Water").GetComponent<MeshFilter>().mesh;
            var before = mesh.vertices.Select(v => v.y).ToArray();
            // The triangle list must be exactly 0, 1, 2 and so on, so no vertex is shared and
            // every triangle owns its three vertices.
            Assert.Equal(Enumerable.Range(0, mesh.triangles.Length), mesh.triangles);
            Run("wait 0.5");
            Assert.NotEqual(before, mesh.vertices.Select(v => v.y).ToArray());
        }

        [Fact]
        public void SplineAnimatorsFollowTheCurve()
        {
            var planet = Planet(5);
            var spline = Child(planet, "Spline").GetComponent<Spline>();
            Transform rider = Child(planet, "Rider"), follower = Child(planet, "Follower"), glow = Child(planet, "Glow"), satellite = Child(planet, "Satellite"), shark = Child(planet, "Shark");
            Vector3 start = rider.position, satelliteStart = satellite.position, sharkStart = shark.position;
            Run("wait 1");
            Assert.Equal(spline.GetPositionOnSpline(Mathf.Repeat(rider.GetComponent<SplineAnimator>().passedTime, 1)), rider.position);
            Assert.True((follower.position - rider.position).magnitude < 0.5f);
            // new Color(1, 0, 0).b is 0, so this only asserts that the glow's blue channel has
            // moved away from 0.
            Assert.NotEqual(new Color(1, 0, 0).b, glow.GetComponent<Renderer>().material.color.b);
            Assert.NotEqual(satelliteStart, satellite.position);
            Assert.NotEqual(start, rider.position);
            Assert.True((shark.position - sharkStart).magnitude > 10);
            // The shark must have travelled more than 10 units yet stay within 1 unit of the
            // spline point nearest to it.
            Assert.True((spline.GetPositionOnSpline(spline.GetClosestPointParam(shark.position, 8)) - shark.position).magnitude < 1);
        }

        [Fact]
        public void AnimatedProjectorCyclesItsFrames()
        {
            var projector = Planet(6).GetComponentInChildren<Projector>();
            // Select and Distinct are lazy, so the six 0.02 second waits run only when Count
            // enumerates seen below. A second enumeration would wait six more times.
            var seen = Enumerable.Range(0, 6).Select(_ => { Run("wait 0.02"); return projector.material.GetTexture("_ShadowTex").name; }).Distinct();
            Assert.Equal(3, seen.Count());
        }

        [Fact]
        public void GenerateCubesThrowsCubesThatFallAndAreCleared()
        {
            var cubes = Child(Planet(7).transform, "Cubes");
            Run("wait 0.5");
            var first = cubes.GetChild(0);
            float y = first.position.y;
            Run("wait 0.5");
            Assert.True(first.position.y < y);
            Run("wait 12");
            Assert.InRange(cubes.childCount, 1, 5);
        }

        [Fact]
        public void MoveAroundCircles()
        {
            var moon = Child(Planet(8).transform, "Moon");
            Vector3 start = moon.localPosition;
            Run("wait 1");
            Assert.NotEqual(start, moon.localPosition);
            // z - 8 + 8 is just z, so this checks that the moon stays 8 units from the local y
            // axis, compared after rounding to a whole number.
            Assert.Equal(8, new Vector3(moon.localPosition.x, 0, moon.localPosition.z - 8 + 8).magnitude, 0);
        }

        [Fact]
        public void AdditionalItemAndPostProcessLiveAndDieWithThePlanet()
        {
            Planet(9);
            Assert.NotNull(Active("Cloud(Clone)"));
            Run("click Shop", "wait 1", "click NextPlanet", "wait 1");
            Assert.Null(Active("Cloud(Clone)"));
            Start(true, ("setting", 10), ("settingsUnlocked", 0));
            Assert.True(Camera.main.hdr && Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled);
        }
    }
}
