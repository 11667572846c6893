// Stand-in for C5.IntervalHeap<T> (C5 generic collection library): only the priority-queue part the
// TileSlide A* solver uses (Add, DeleteMin, Count), kept as a binary min-heap ordered by the given
// comparer. Among items the comparer ranks equal, DeleteMin returns the one added first.
// No other C5 type is declared, so C5's HashSet<T> cannot clash with System.Collections.Generic.HashSet<T>.
using System;
using System.Collections.Generic;

namespace C5
{
    public class IntervalHeap<T>
    {
        private struct Entry
        {
            public T Item;
            public long Sequence;
        }

        private readonly IComparer<T> comparer;
        private Entry[] heap;
        private int count;
        private long nextSequence;

        public IntervalHeap(int capacity, IComparer<T> comparer)
        {
            if (comparer == null)
            {
                throw new ArgumentNullException(nameof(comparer));
            }

            this.comparer = comparer;
            heap = new Entry[Math.Max(capacity, 1)];
        }

        public int Count
        {
            get { return count; }
        }

        public bool Add(T item)
        {
            if (count == heap.Length)
            {
                Array.Resize(ref heap, heap.Length * 2);
            }

            heap[count] = new Entry { Item = item, Sequence = nextSequence++ };
            SiftUp(count);
            count++;
            return true;
        }

        public T DeleteMin()
        {
            if (count == 0)
            {
                throw new InvalidOperationException("Heap is empty");
            }

            T min = heap[0].Item;
            count--;
            heap[0] = heap[count];
            heap[count] = default(Entry);
            if (count > 0)
            {
                SiftDown(0);
            }

            return min;
        }

        private bool Less(int a, int b)
        {
            int order = comparer.Compare(heap[a].Item, heap[b].Item);
            if (order != 0)
            {
                return order < 0;
            }

            return heap[a].Sequence < heap[b].Sequence;
        }

        private void SiftUp(int index)
        {
            while (index > 0)
            {
                int parent = (index - 1) / 2;
                if (!Less(index, parent))
                {
                    break;
                }

                Swap(index, parent);
                index = parent;
            }
        }

        private void SiftDown(int index)
        {
            while (true)
            {
                int left = 2 * index + 1;
                if (left >= count)
                {
                    break;
                }

                int smallest = left;
                int right = left + 1;
                if (right < count && Less(right, left))
                {
                    smallest = right;
                }

                if (!Less(smallest, index))
                {
                    break;
                }

                Swap(index, smallest);
                index = smallest;
            }
        }

        private void Swap(int a, int b)
        {
            Entry temp = heap[a];
            heap[a] = heap[b];
            heap[b] = temp;
        }
    }
}
