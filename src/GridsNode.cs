/*
 * A heap-ordered pathfinding node: CompareTo ranks by F = G + H, then by H, and negates the
 * result, so cheaper nodes compare as greater. cameFrom links back along a path, and HeapIndex
 * holds the node's heap slot.
 */
using UnityEngine;

public class GridsNode : IHeapItem<GridsNode>
{

    public int x;
    public int y;
    public bool walkable;
    public GridsNode cameFrom;
    private int heapIndex;

    public int CompareTo(GridsNode nodeToCompare)
    {
        int compare = F.CompareTo(nodeToCompare.F);
        if (compare == 0)
        {
            compare = H.CompareTo(nodeToCompare.H);
        }
        return -compare;
    }
    public int H;
    public int F
    {
        get { return H + G; }
    }
    public int G;
    public int HeapIndex
    {
        get
        {
            return heapIndex;
        }
        set
        {
            heapIndex = value;
        }
    }
}
