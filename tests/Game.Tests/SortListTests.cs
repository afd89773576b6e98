/*
 * Checks that SortList, given a comparer, places each added item in the comparer's order. ByKey
 * compares only the int key, so items with equal keys count as equal; the test leaves their
 * relative order unchecked.
 */
using System.Collections.Generic;
using Xunit;

public class SortListTests : GameTest
{
    class ByKey : IComparer<KeyValuePair<int, string>>
    {
        public int Compare(KeyValuePair<int, string> a, KeyValuePair<int, string> b)
        {
            return a.Key.CompareTo(b.Key);
        }
    }

    [Fact]
    public void AddKeepsTheItemsInKeyOrder()
    {
        SortList<KeyValuePair<int, string>> list = new SortList<KeyValuePair<int, string>>(new ByKey());
        foreach (string item in new[] { "5a", "1a", "4a", "1b", "3a", "5b", "0a", "1c" })
        {
            // The key is the first character's digit, e.g. "5a"[0] - '0' = 5.
            list.Add(new KeyValuePair<int, string>(item[0] - '0', item));
        }
        Assert.Equal(new[] { 0, 1, 1, 1, 3, 4, 5, 5 }, list.ConvertAll(p => p.Key));
        Assert.Equal("0a", list[0].Value);
        // Index 4 holds key 3, after the 0 and the three 1s.
        Assert.Equal("3a", list[4].Value);
    }
}
