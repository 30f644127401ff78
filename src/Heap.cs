/// <summary>
/// Binary heap over items that keep their own index; the item that CompareTo ranks highest comes
/// out first.
/// </summary>
public class Heap<T> where T : IHeapItem<T>
{
    /// <summary>
    /// Slot i holds the item whose HeapIndex is i, for i below count; capacity is fixed by the
    /// constructor.
    /// </summary>
    private T[] items;
    private int count;

    public Heap(int maxHeapSize)
    {
        items = new T[maxHeapSize];
    }

    public int Count
    {
        get { return count; }
    }

    /// <summary>
    /// A new item goes in the last slot and rises while it outranks its parent.
    /// </summary>
    public void add(T item)
    {
        item.HeapIndex = count;
        items[count] = item;
        count++;
        sortUp(item);
    }

    /// <summary>
    /// Needs count above zero: the last item takes the root slot and sinks; the removed item keeps
    /// HeapIndex 0.
    /// </summary>
    public T removeFirst()
    {
        T first = items[0];
        count--;
        items[0] = items[count];
        items[0].HeapIndex = 0;
        sortDown(items[0]);
        return first;
    }

    // Called when an item's cost has dropped, so it can only move up.
    public void updateItem(T item)
    {
        sortUp(item);
    }

    public bool contains(T item)
    {
        // The slot check is needed because a removed item keeps its old HeapIndex, which another
        // item may now hold.
        return item.HeapIndex < count && Equals(items[item.HeapIndex], item);
    }

    private void sortDown(T item)
    {
        while (true)
        {
            int left = item.HeapIndex * 2 + 1;
            int right = left + 1;
            if (left >= count)
            {
                return;
            }
            int swapIndex = left;
            // Sinks toward the higher-ranked child.
            if (right < count && items[left].CompareTo(items[right]) < 0)
            {
                swapIndex = right;
            }
            if (item.CompareTo(items[swapIndex]) >= 0)
            {
                return;
            }
            swap(item, items[swapIndex]);
        }
    }

    private void sortUp(T item)
    {
        while (item.HeapIndex > 0)
        {
            // The parent of slot i is (i - 1) / 2, e.g. slots 3 and 4 both have parent 1.
            T parent = items[(item.HeapIndex - 1) / 2];
            if (item.CompareTo(parent) <= 0)
            {
                return;
            }
            swap(item, parent);
        }
    }

    private void swap(T a, T b)
    {
        items[a.HeapIndex] = b;
        items[b.HeapIndex] = a;
        int index = a.HeapIndex;
        a.HeapIndex = b.HeapIndex;
        b.HeapIndex = index;
    }
}
