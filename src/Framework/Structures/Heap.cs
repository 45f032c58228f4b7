/*
 * Binary max-heap stored in a list, where each entry is a Node handle that knows its heap and its
 * current index. Insert appends a node, sifts it up and returns the handle. Maximum reads the
 * root. Setting a node's Priority restores order by sifting up when the value grows and down
 * otherwise. Swap keeps every node's _ix equal to its list position, so those sifts start at the
 * right slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Framework.Structures
{
    class Heap<K, V> where K : IComparable<K>
    {
        List<Node> tree;

        public Heap()
        {
            tree = new List<Node>();
        }

        #region indexing methods

        /// <summary>
        /// Children of ix sit at 2ix+1 and 2ix+2, so the parent is (ix-1)/2 rounded down:
        /// ParentIx(5) and ParentIx(6) are both 2.
        /// </summary>
        int ParentIx(int ix)
        {
            // rounds down
            return (ix - 1) >> 1;
        }

        int LeftIx(int ix)
        {
            return (ix << 1) + 1;
        }

        int RightIx(int ix)
        {
            return (ix << 1) + 2;
        }

        #endregion

        public Node Insert(K priority, V value)
        {
            int ix = tree.Count;
            Node node = new Node(this, ix, priority, value);
            tree.Add(node);
            HeapifyUpward(ix);
            return node;
        }

        /// <summary>
        /// Root of the heap, which holds the highest priority; on an empty heap the list indexer
        /// throws.
        /// </summary>
        public Node Maximum { get { return tree[0]; } }

        void HeapifyUpward(int ix)
        {
            // Termination: it terminates becuase the tree has a maximum depth!
            while (ix != 0)
            {
                int parix = ParentIx(ix);

                // A node equal to its parent stops here; only strictly greater priorities move up.
                if (tree[ix].Priority.CompareTo(tree[parix].Priority) > 0)
                    Swap(ix, parix);
                else
                    break;

                ix = parix;
            }
        }

        void HeapifyDownward(int ix)
        {
            // Termination: it terminates becuase the tree has a maximum depth!
            while (true)
            {
                if (LeftIx(ix) >= tree.Count)
                    break;
                int lix = LeftIx(ix);
                int rix = RightIx(ix);
                K ixk = tree[ix].Priority;

                // Swaps with the larger child: the right child only when it exists and beats the
                // left, otherwise the left. A node that is not below its left child still moves
                // down when it is below an existing right child.
                if (ixk.CompareTo(tree[lix].Priority) < 0)
                {
                    if (rix < tree.Count)
                    {
                        K lixk = tree[lix].Priority;

                        if (lixk.CompareTo(tree[rix].Priority) < 0)
                        {
                            Swap(ix, rix);
                            ix = rix;
                            continue;
                        }
                    }

                    Swap(ix, lix);
                    ix = lix;
                }
                else if (rix < tree.Count)
                {
                    if (tree[ix].Priority.CompareTo(tree[rix].Priority) < 0)
                    {
                        Swap(ix, rix);
                        ix = rix;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                    break;
            }
        }

        private void Swap(int ix1, int ix2)
        {
            Node saved = tree[ix1];

            tree[ix1] = tree[ix2];
            tree[ix2] = saved;

            // Indices are rewritten after the swap so that later Priority changes sift from the
            // node's real position.
            tree[ix1]._ix = ix1;
            tree[ix2]._ix = ix2;
        }

        public class Node
        {
            public Heap<K, V> _pq;
            public int _ix;

            K priority;
            public V Value;

            public Node(Heap<K, V> pq, int ix, K pri, V value)
            {
                this._pq = pq;
                this._ix = ix;
                this.priority = pri;
                this.Value = value;
            }

            public K Priority
            {
                get { return this.priority; }
                set
                {
                    // Equal values take the downward path, which leaves the node in place when it
                    // is not below its children.
                    if (value.CompareTo(priority) > 0)
                    {
                        priority = value;
                        this._pq.HeapifyUpward(this._ix);
                    }
                    else
                    {
                        priority = value;
                        this._pq.HeapifyDownward(this._ix);
                    }
                }
            }
        }
    }
}
