/*
 * Orders Pair values by V1 and then by V2, using each type's default comparer.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Shared.Core.Common
{
    public class PairComparer<T> : PairComparer<T, T> {

    }
    public class PairComparer<T1, T2> : IComparer<Pair<T1,T2>>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int Compare(Pair<T1, T2> x, Pair<T1,T2> y)
    {
            int compSource = Comparer<T1>.Default.Compare(x.V1, y.V1);
            // V2 decides only a V1 tie, so (1, 9) sorts before (2, 0).
            if ( compSource == 0 ) compSource = Comparer<T2>.Default.Compare(x.V2, y.V2);
            return compSource;
        }
}
}
