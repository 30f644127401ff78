/*
 * Holds one pathfinding node per field cell, built from FieldCreator's size and tiles, and answers
 * neighbour and position-to-node queries. createGrid must run after FieldCreator has enlarged W
 * and H and allocated tiles. FieldCreator then sets walkable on the nodes directly, and each node
 * stores its row negated to match the downward world layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridOfNodes : MonoBehaviour
{
    public GridsNode[,] nodes;
    private FieldCreator fc;
    public bool nodeIsCreated = false;

    private byte W, H;

    /// <summary>
    /// Equals the total number of nodes.
    /// </summary>
    public int MaxSize { get { return W * H; } }

    public void createGrid()
    {
        fc = GetComponent<FieldCreator>();
        W = fc.W;
        H = fc.H;
        nodes = new GridsNode[W, H];

        // Byte counters are wide enough because W and H are bytes; j is reset by hand after each
        // column.
        for (byte i = 0, j = 0; i < W;)
        {
            for (; j < H; j++)
            {
                nodes[i, j] = new GridsNode();
                nodes[i, j].x = i;
                nodes[i, j].y = -j;
                nodes[i, j].walkable = isWalkable(i, j);
            }
            i++;
            j = 0;
        }
        nodeIsCreated = true;
    }
    public bool isWalkable(byte x, byte y)
    {
        return fc.tiles[x, y] == 0;
    }

    /// <summary>
    /// Returns up to four orthogonal neighbours inside the field, whether walkable or not.
    /// </summary>
    public List<GridsNode> GetNeighboursOf(GridsNode node)
    {
        List<GridsNode> neighbours = new List<GridsNode>();


        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                int absI = i;
                int absJ = j;
                // Mapping -1 to 1 makes absI == absJ true for the centre and all four diagonals,
                // so only the up, down, left and right offsets survive.
                if (absI < 0) absI = 1;
                if (absJ < 0) absJ = 1;
                if (absI == absJ) continue;

                int x = node.x + i;
                // node.y holds a negated row, so negating it again recovers the array row.
                int y = -node.y - j;

                if (x >= 0 && x < W && y >= 0 && y < H)
                {
                    neighbours.Add(nodes[x, y]);
                }
            }
        }
        return neighbours;
    }

    public GridsNode GetNodeByPos(Vector2 pos)
    {
        // World position to cell: (10, -14) gives column 10 / 4 = 2 and row 14 / 4 = 3.
        return nodes[(int)pos.x / 4, -(int)pos.y / 4];
    }

    //Draw activate all nodes
    private void OnDrawGizmos()
    {
        if (nodeIsCreated)
        {
            for (int x = 0; x < W; x++)
            {
                for (int y = 0; y < H; y++)
                {

                    // Editor gizmos draw blocked nodes red and walkable nodes blue at the cell
                    // centres.
                    if (!nodes[x, y].walkable)
                    {
                        Gizmos.color = Color.red;
                        Gizmos.DrawCube(new Vector3(nodes[x, y].x * 4 + 2, nodes[x, y].y * 4 - 2, 0), new Vector3(1, 1, 1));
                    }
                    if (nodes[x, y].walkable)
                    {
                        Gizmos.color = Color.blue;
                        Gizmos.DrawCube(new Vector3(nodes[x, y].x * 4 + 2, nodes[x, y].y * 4 - 2, 0), new Vector3(1, 1, 1));
                    }

                }
            }
        }

    }


}
