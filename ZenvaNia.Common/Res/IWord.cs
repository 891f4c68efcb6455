/*
 * Exposes a read-only Words dictionary from integer keys to strings.
 */
using System.Collections.Generic;

namespace ZenvaNia.Common.Res
{
    public interface IWord
    {
        Dictionary<int, string> Words { get; }
    }
}
