/*
 * Declares the contract for adding, listing by local user, and deleting stored account bindings.
 */
using System.Collections.Generic;
using ZenvaNia.Base.Entity;
using System.Data.SQLite;

namespace ZenvaNia.Local
{
    public interface IBinding
    {
        void AddBinding(TNDataBinding binding);

        List<TNDataBinding> GetBindingList(long userLocalId);

        void DelBinding(TNDataBinding binding);
    }
}
