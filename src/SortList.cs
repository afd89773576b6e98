/*
 * A List that keeps items ordered by the given comparer by placing each Add with a binary search.
 * Only this Add keeps the order; Insert, the indexer, and Add called through a List<T> reference
 * bypass it.
 */
using System.Collections;
using System.Collections.Generic;

public class SortList<T> : List<T>
{
    protected IComparer<T> m_pobjComparer;

    public SortList(IComparer<T> comparer)
    {
        m_pobjComparer = comparer;
    }

    public IComparer<T> Comparer
    {
        get { return m_pobjComparer; }
    }

    public void Add(T item)
    {
        if (Count == 0)
        {
            base.Add(item);
        }
        else
        {
            AddTo(item, 0, Count);
        }
    }

    /// <summary>
    /// Searches the half-open range from n32Start to n32End. Example: adding 4 to [1,3,5] probes 3,
    /// then 5, and inserts at index 2. An equal item goes right after the element probed, not
    /// necessarily after every equal one.
    /// </summary>
    private void AddTo(T item, int n32Start, int n32End)
    {
        if (n32End == n32Start)
        {
            if (n32Start >= Count)
            {
                base.Add(item);
            }
            else
            {
                this.Insert(n32Start, item);
            }
        }
        else
        {
            int n32Mid = (n32Start + n32End) / 2;
            T tMid = this[n32Mid];
            int n32Compare = m_pobjComparer.Compare(item, tMid);
            if (n32Compare > 0)
            {
                // >
                AddTo(item, n32Mid + 1, n32End);
            }
            else if (n32Compare < 0)
            {
                // <
                AddTo(item, n32Start, n32Mid);
            }
            else
            {
                // =
                AddTo(item, n32Mid + 1, n32Mid + 1);
            }
        }
    }
}
