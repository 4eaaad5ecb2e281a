/*
 * Mutable paging cursor: the next-page token and a last-page flag.
 */
namespace Game.Pagination
{
    public class PaginationController
    {
        public bool IsLast { get; set; }
        public string NextToken { get; set; }
    }
}
