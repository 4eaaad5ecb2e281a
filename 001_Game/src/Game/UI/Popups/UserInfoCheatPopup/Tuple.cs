/*
 * A pair of values, as the cheat pattern strategies keep their touches (position, accepted). Its own
 * type here, apart from System.Tuple, because the pattern files do not import System.
 */
using System.Collections.Generic;

namespace Game.UI.Popups.UserInfoCheatPopup
{
    public class Tuple<T1, T2>
    {
        public Tuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public T1 Item1 { get; private set; }

        public T2 Item2 { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as Tuple<T1, T2>;
            return other != null && EqualityComparer<T1>.Default.Equals(Item1, other.Item1) && EqualityComparer<T2>.Default.Equals(Item2, other.Item2);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T1>.Default.GetHashCode(Item1) * 31 + EqualityComparer<T2>.Default.GetHashCode(Item2);
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", Item1, Item2);
        }
    }
}
