/*
 * Calls AI.setDestination between the world centres of two cells and checks the path it returns.
 * The path holds grid coordinates: x is the column and y is the negated row. cell converts a
 * column and row into the world centre of a 4-unit cell. assertSteps checks that the path starts
 * at the end cell and that each later point is one orthogonal step from the one before, on a node
 * marked walkable. Nodes are indexed [column, row], so each y is negated back into a row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>AI.setDestination on the grid that FieldCreator and GridOfNodes.createGrid make.</summary>
public class PathTests
{
    private static Vector2 cell(int col, int row)
    {
        return new Vector2(col * 4 + 2, -(row * 4 + 2));
    }

    private static void assertSteps(List<Vector2> path, Vector2 end, GridOfNodes gon)
    {
        Assert.Equal(end, path[0]);
        for (int i = 1; i < path.Count; i++)
        {
            Assert.Equal(1, Math.Abs(path[i].x - path[i - 1].x) + Math.Abs(path[i].y - path[i - 1].y));
            Assert.True(gon.nodes[(int)path[i].x, -(int)path[i].y].walkable);
        }
    }

    [Fact]
    public void freePlayFindsTheShortestWayRoundBlockedCells()
    {
        Game.start("click Free", "wait 0.1");
        AI ai = UnityEngine.Object.FindObjectOfType<FieldCreator>().GetComponent<AI>();
        GridOfNodes gon = UnityEngine.Object.FindObjectOfType<GridOfNodes>();

        List<Vector2> straight = new List<Vector2>(ai.setDestination(cell(0, 3), cell(20, 8)));
        // From spawn (0, 3) to end (20, 8) the shortest path is 20 steps across and 5 down, 25
        // points, with the spawn left out.
        Assert.Equal(20 + 5, straight.Count);
        assertSteps(straight, new Vector2(20, -8), gon);

        // Closing column 10 from row 1 to row 10 leaves row 11 as its only opening. Path length:
        // 10 across + 8 down + 10 across + 3 up = 31.
        for (int row = 1; row <= 10; row++)
        {
            gon.nodes[10, row].walkable = false;
        }
        List<Vector2> detour = ai.setDestination(cell(0, 3), cell(20, 8));
        // Down to the gap at row 11, through it, and back up to the end.
        Assert.Equal(10 + 8 + 10 + 3, detour.Count);
        assertSteps(detour, new Vector2(20, -8), gon);
        Assert.Contains(new Vector2(10, -11), detour);

        gon.nodes[10, 11].walkable = false;
        // Once row 11 is closed too, no way through column 10 remains, and the result is null.
        Assert.Null(ai.setDestination(cell(0, 3), cell(20, 8)));
    }

    [Fact]
    public void campaignKeepsToTheRoad()
    {
        Game.start("click Map1", "wait 0.1");
        FieldCreator fc = UnityEngine.Object.FindObjectOfType<FieldCreator>();
        List<Vector2> path = fc.GetComponent<AI>().setDestination(cell(0, 3), cell(12, 3));
        // The road's first entry is the spawn itself, which the path leaves out.
        Assert.Equal(fc.globalPath.Count - 1, path.Count);
        foreach (Vector2 p in path)
        {
            Assert.Contains(new Vector2(p.x, -p.y), fc.globalPath);
        }
    }
}
