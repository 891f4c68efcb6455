/*
 * Typed collection of CHMNode items on top of CollectionBase. Each member passes straight through
 * to the base List view, so callers index, add, insert, remove and search with CHMNode instead of
 * object.
 */
using System;
using System.Collections;

namespace Synotec.Common.CHM
{
    public class CHMNodeList : CollectionBase
    {
        public CHMNode this[int index]
        {
            get { return (CHMNode) List[index]; }
        }

        public int Add(CHMNode node)
        {
            return List.Add(node);
        }

        public void Clear()
        {
            List.Clear();
        }

        public void Insert(int index, CHMNode node)
        {
            List.Insert(index, node);
        }

        public void Remove(CHMNode node)
        {
            List.Remove(node);
        }

        public void RemoveAt(int index)
        {
            List.RemoveAt(index);
        }

        public bool Contains(CHMNode node)
        {
            return List.Contains(node);
        }

        public void AddRange(CHMNodeList nodes)
        {
            // Appends through InnerList, not List, so the whole batch goes in with one ArrayList
            // call and skips the CollectionBase validate and insert hooks that List runs for each
            // item.
            InnerList.AddRange(nodes);
        }

        public int IndexOf(CHMNode node)
        {
            return List.IndexOf(node);
        }
    }
}
