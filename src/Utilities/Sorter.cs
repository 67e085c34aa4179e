/*
 * Keeps ObservableCollection instances ordered and checks them for repeats. The Sort overloads
 * reorder by clearing and re-adding, so the caller's collection object is kept and returned.
 * Insert expects an already sorted list and places a node by CompareTo. The Refresh overloads
 * re-add items unchanged so observers see every item again.
 */
using SeltaRex.Models;
using SeltaRex.Wrappers;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SeltaRex.Utilities
{
    public static class Sorter
    {
        public static ObservableCollection<ChoiceNode> Sort(ObservableCollection<ChoiceNode> nodes)
        {
            // Items are copied out before Clear because OrderBy is lazy and would otherwise
            // enumerate the emptied collection.
            ChoiceNode[] nodesArray = new ChoiceNode[nodes.Count];
            nodes.CopyTo(nodesArray, 0);
            // Nodes with equal Id are ordered by Title.
            IOrderedEnumerable<ChoiceNode> order = nodesArray.OrderBy(node => node.Id).ThenBy(node => node.Title);
            nodes.Clear();
            foreach (ChoiceNode node in order) nodes.Add(node);
            return nodes;
        }

        public static ObservableCollection<FileName> Sort(ObservableCollection<FileName> fileNames)
        {
            // ToArray has the same purpose as the copy in the ChoiceNode overload: it takes a
            // snapshot before Clear.
            IOrderedEnumerable<FileName> order = fileNames.ToArray().OrderBy(fileName => fileName.DisplayName);
            fileNames.Clear();
            foreach (FileName fileName in order) fileNames.Add(fileName);
            return fileNames;
        }

        public static void Insert(ObservableCollection<ChoiceNode> nodes, ChoiceNode nodeToInsert)
        {
            if (nodes.Count == 0)
            {
                nodes.Add(nodeToInsert);
                return;
            }
            int i = 0;
            // Stops at the first node that the new one is not greater than, so the new node goes
            // before any equal nodes. The result is only ordered if the list already was.
            for (; i < nodes.Count && nodeToInsert.CompareTo(nodes[i]) > 0; i++) ;
            nodes.Insert(i, nodeToInsert);
        }

        public static bool Contains(ObservableCollection<ChoiceNode> nodes, ChoiceNode nodeToAdd)
        {
            foreach (ChoiceNode node in nodes)
            {
                if (nodeToAdd.Equals(node)) return true;
            }
            return false;
        }

        public static bool Contains<T>(ObservableCollection<T> collection, T item)
        {
            foreach (T t in collection)
            {
                // Null entries in the collection are skipped.
                if (t != null && t.Equals(item)) return true;
            }
            return false;
        }

        public static bool HasDuplicate(ObservableCollection<ChoiceNode> nodes)
        {
            // Every Id goes into a set, so a repeated Id makes the set smaller. For example, Ids
            // 1, 2, 2 give 2 entries against 3 nodes, which returns true.
            SortedSet<int> ids = new SortedSet<int>();
            foreach (ChoiceNode node in nodes) ids.Add(node.Id);
            return ids.Count != nodes.Count;
        }

        public static void Refresh(ObservableCollection<Dialog> dialogs)
        {
            // Removing and re-adding every item in its original order raises Reset and then Add
            // notifications, so bound views read each item again.
            Dialog[] dialogsArray = dialogs.ToArray();
            dialogs.Clear();
            foreach (Dialog dialog in dialogsArray) dialogs.Add(dialog);
        }

        public static void Refresh<T>(ObservableCollection<T> items)
        {
            // Works the same as the Dialog overload for any element type.
            T[] itemsArray = items.ToArray();
            items.Clear();
            foreach (T t in itemsArray) items.Add(t);
        }
    }
}
