/*
 * Checks the piece generator, landing, row clearing and the camera. Each test starts the player
 * and presses Play, then either feeds the generator made-up towers or drops pieces with arrow-key
 * commands. Columns and FullRow use the same grid as the game: 3.1 units between cells and the
 * bottom row centred at height 1.8. FullRow builds a landed block by hand and registers it with
 * the tower, so a clear can be forced without playing up to it. Private state is reached through
 * Play.Get and Play.Call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    /// <summary>The rules that play rests on: the generator's pieces and speeds, landing, clearing, combos and the camera.</summary>
    public class TowerTests
    {
        static TetrisGenerator Generator => Find<TetrisGenerator>();

        /// <summary>The tower's cube positions, as MainBlock gives them, for columns of these heights.</summary>
        static List<Vector3> Columns(int[,] heights)
        {
            var cubes = new List<Vector3>();
            // Index 0 maps to +3.1 and index 2 to -3.1 on both x and z, so [1,1] is the centre
            // column. For example, heights[0,2] = 1 adds one cube at (3.1, 1.8, -3.1).
            for (int x = 0; x < 3; x++)
                for (int y = 0; y < 3; y++)
                    for (int z = 0; z < heights[x, y]; z++) cubes.Add(new Vector3(3.1f - 3.1f * x, 1.8f + 3.1f * z, 3.1f - 3.1f * y));
            return cubes;
        }

        [Fact]
        public void PiecesGrowFromTheLowestFreeCellsByFaceNeighboursNeverOverAGap()
        {
            Start();
            Run("click Play", "wait 1.5");
            var heights = new[,] { { 2, 0, 1 }, { 0, 3, 0 }, { 1, 1, 0 } };
            // Every one of 200 draws on the uneven tower must pass these checks: one to four
            // distinct cells, at least one on its column's top, and at most three levels tall.
            // Each cell must rest on its column or on a cell of the piece and touch another cell
            // by a face.
            for (int run = 0; run < 200; run++)
            {
                var piece = Generator.GetTetrisItem(Columns(heights));
                Assert.InRange(piece.Count, 1, 4);
                Assert.Equal(piece.Count, piece.Distinct().Count());
                Assert.Contains(piece, c => c.z == heights[c.x, c.y]);
                Assert.InRange(piece.Max(c => c.z) - piece.Min(c => c.z), 0, 2);
                foreach (var c in piece)
                {
                    Assert.True(c.z == heights[c.x, c.y] || piece.Contains(new XYZ(c.x, c.y, c.z - 1)), "over a gap");
                    Assert.True(piece.Count == 1 || piece.Any(o => Mathf.Abs(o.x - c.x) + Mathf.Abs(o.y - c.y) + Mathf.Abs(o.z - c.z) == 1), "not a face neighbour");
                }
            }
            // On an empty tower, 300 draws must include a piece starting at (2,2,0) and a piece
            // whose second cell is one step along x from its first.
            var pieces = Enumerable.Range(0, 300).Select(_ => Generator.GetTetrisItem(new List<Vector3>())).ToList();
            Assert.Contains(pieces, p => p[0].Equals(new XYZ(2, 2, 0)));
            Assert.Contains(pieces, p => p[1].Equals(new XYZ(p[0].x + 1, p[0].y, 0)));
        }

        [Fact]
        public void YawFollowsTheLeanAndSpeedsFollowDifficulty()
        {
            Start();
            // The private angle method is called by reflection. A lone centre cell gives 180, the
            // same as corner (2,0), and the other corner and edge cases give 0, 90 or 270 by the
            // side they lean to.
            float Yaw(params XYZ[] cells) => (float)Call(Generator, "GetBlockMassCenterAngle", cells.ToList());
            Assert.Equal(90, Yaw(new XYZ(0, 0, 0), new XYZ(0, 1, 0)));
            Assert.Equal(0, Yaw(new XYZ(0, 2, 0)));
            Assert.Equal(270, Yaw(new XYZ(2, 2, 0)));
            Assert.Equal(180, Yaw(new XYZ(2, 0, 0)));
            Assert.Equal(180, Yaw(new XYZ(1, 1, 0)));
            // At difficulty 0.5 the fall speed is 22 and the fast fall is 125. While the
            // left-swipe tutorial shows, the fast fall drops to the normal 22.
            Generator.difficulty = 0.5f;
            Assert.Equal(22, Generator.GetFallSpeed());
            Assert.Equal(125, Generator.GetFastFallSpeed());
            ((GameObject)Get(Gameplay.Instance, "tutorialSwipeLeft")).SetActive(true);
            Assert.Equal(22, Generator.GetFastFallSpeed());
        }

        [Fact]
        public void APieceShowsItsMarkerThenLandsOnARowAndScoresOnce()
        {
            Start();
            Run("click Play", "wait 1.5");
            var piece = Falling;
            int cells = piece.GetComponentsInChildren<Cell>().Length;
            Run("wait 0.1");
            // After 0.1 seconds each cell has its own Showcase(Clone) marker at height 0.4.
            var markers = piece.GetComponentsInChildren<Transform>().Where(t => t.name == "Showcase(Clone)").ToList();
            Assert.Equal(cells, markers.Count);
            Assert.All(markers, m => Assert.Equal(0.4f, m.position.y, 2));
            // The landed piece is kinematic, scored and parented to parentBlock. Each cell sits at
            // 1.8 plus a whole number of 3.1 steps, within 0.01. The 0.05 shift keeps a value just
            // below a row, such as -0.001, from wrapping to 3.099. The score equals the cell count
            // and stays there half a second later.
            Run("key DownArrow", "wait 0.8");
            Assert.True(piece.isKinematic && piece.ScoreEarned);
            Assert.Same(Tower.parentBlock.transform, piece.transform.parent);
            Assert.All(piece.GetComponentsInChildren<Cell>(), c => Assert.Equal(0, Mathf.Repeat(c.transform.position.y - 1.8f + 0.05f, 3.1f) - 0.05f, 2));
            Assert.Equal(cells, Score);
            Run("wait 0.5");
            Assert.Equal(cells, Score);
        }

        /// <summary>Puts a landed block with a full row of 9 cells at that row.</summary>
        static void FullRow(int row)
        {
            // Nine cells at x and z offsets of -3.1, 0 and 3.1 fill the row at height 1.8 plus 3.1
            // times row. The layer, flags and Blocks entry make the tower treat the block as
            // already landed.
            var block = Object.Instantiate((GameObject)Get(Generator, "block"), new Vector3(0, 1.8f + 3.1f * row, 0), Quaternion.identity);
            for (int x = -1; x <= 1; x++)
                for (int z = -1; z <= 1; z++)
                    Object.Instantiate(Generator.cell, block.transform, false).transform.localPosition = new Vector3(3.1f * x, 0, 3.1f * z);
            Block.SetLayerRecursively(block, 8);
            block.transform.SetParent(Tower.parentBlock.transform);
            var b = block.GetComponent<Block>();
            b.isKinematic = true;
            b.ScoreEarned = true;
            b.mainBlock = Tower;
            Tower.Blocks.Add(b);
        }

        [Fact]
        public void AFullRowClearsLowersTheStackAndTheSixthClearOfAPiecePlaysG6()
        {
            Start();
            Run("click Play", "wait 1.5");
            FullRow(0);
            // span is the falling piece's height in rows above its lowest cell; once the cleared
            // row lowers the stack, the stack level must equal it.
            int span = Mathf.RoundToInt(Falling.GetComponentsInChildren<Cell>().Max(c => c.transform.localPosition.y) / 3.1f);
            // Five combo steps beforehand make this landing's clear the sixth, which plays goodG6
            // in place of goodSound.
            for (int i = 0; i < 5; i++) Generator.IterateComboCounter();
            Said();
            Run("key DownArrow", "wait 1.5");
            var said = Said();
            Assert.Contains("[sound] goodG6", said);
            Assert.DoesNotContain("[sound] goodSound", said);
            // Clearing nine cells adds at least 9 to the score and leaves fewer than nine cells in
            // the tower.
            Assert.True(Score >= 9);
            Assert.True(Tower.GetComponentsInChildren<Cell>().Length < 9);
            Assert.Equal(span, Tower.currentStackLevel);
        }

        [Fact]
        public void TheCameraFollowsTheHeightAndTheBorderTutorialShowsOnceNearTheTop()
        {
            // Only the border tutorial is left unseen. Up to 40 drops build the tower until that
            // tutorial appears and pauses play. By then the top cell is above row 6.5 and the
            // camera is higher than 58 plus the stack level.
            Start(false, ("isTutorialSwipeLeftShown", 1), ("isTutorialSwipeRightShown", 1), ("isTutorialTapShown", 1));
            Run("click Play", "wait 1.5");
            for (int i = 0; i < 40 && Active("TutorialBorder") == null; i++) Run("key DownArrow", "wait 0.5");
            Assert.NotNull(Active("TutorialBorder"));
            Assert.True(Gameplay.Instance.IsPaused());
            Assert.True(Tower.GetComponentsInChildren<Cell>().Max(c => c.transform.position.y) > 1.8f + 3.1f * (10 - 3.5f));
            Assert.True(Tower.camera.transform.localPosition.y > 58 + Tower.currentStackLevel);
            // The pause ends after about 3 seconds and the tutorial hides after 3 more; the save
            // then records it as shown.
            Run("wait 3.1");
            Assert.False(Gameplay.Instance.IsPaused());
            Run("wait 3");
            Assert.Null(Active("TutorialBorder"));
            Assert.True(SaveManager.GetInstance().GetTutorialBorderShown());
        }
    }
}
