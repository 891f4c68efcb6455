/*
 * Declares adding, listing per local user and deleting binding records.
 */
using System.Collections.Generic;

using ZenvaNia.Common.Entity;

namespace ZenvaNia.Db
{
    public interface IBinding
    {
        void AddBinding(TNDataBinding binding);

        List<TNDataBinding> GetBindingList(long userLocalId);

        void DelBinding(TNDataBinding binding);
    }
}
