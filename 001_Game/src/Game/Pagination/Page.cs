/*
 * One page of results: the items, the token for fetching the next page and a last-page flag.
 * GetTotalItems counts only this page.
 */
using System.Collections.Generic;

namespace Game.Pagination
{
    public class Page<T>
    {
        public readonly List<T> Items;
        public readonly string NextToken;
        public readonly bool IsLast;

        public Page(List<T> items, string nextToken, bool isLast)
        {
            Items = items;
            IsLast = isLast;
            NextToken = nextToken;
        }

        public int GetTotalItems()
        {
            return Items.Count;
        }
    }
}
