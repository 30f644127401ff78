/// <summary>
/// Comparable item that also exposes a settable integer index named for its heap slot.
/// </summary>
public interface IHeapItem<T> : System.IComparable<T>
{
    int HeapIndex { get; set; }
}
