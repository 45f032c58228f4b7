/*
 * A growable object pool. Items are built up front by the supplied constructor and handed out by
 * index. FreeSpace is a linked free list stored in an array. Cursor is the head of that list, and
 * each entry holds the next free index, or -1 while its item is out. Create pops the head and
 * Return pushes the item's Pooldex back onto it.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace Gravity
{
	public class Factory<T> where T : IFactoryItem
	{
		public delegate Ty ConstructorDelegate<Ty>();

		private List<T> Pool;
		private List<int> FreeSpace;
		private int Cursor;
		private int OldCursor;
		private int OlderCursor;
		private int OldestCursor;
		private ConstructorDelegate<T> Constructor;
		/// <summary>
		/// Appends new items from Cursor up to size, linking each slot a to a+1. The last slot
		/// therefore points at Pool.Count, and reaching that index makes Create grow the pool
		/// again.
		/// </summary>
		private void Resize(int size)
		{
			Pool.Capacity = size;
			FreeSpace.Capacity = size;

			for(var a = Cursor; a < size; a++)
			{
				Pool.Add(Constructor());
				FreeSpace.Add(a + 1);
			}
		}

		public Factory(int size, ConstructorDelegate<T> constructor)
		{
			this.Pool = new List<T>(size);
			this.FreeSpace = new List<int>(size);
			this.Cursor = 0;
			this.OldCursor = -1;
			this.OlderCursor = -2;
			this.OldestCursor = -3;
			this.Constructor = constructor;
			Resize(size);
		}

		public T Create()
		{
			if(Cursor >= Pool.Count)
			{
				// Math.Max keeps a pool built with size 0 from doubling to 0. Example: with size
				// 2, after two Creates Cursor is 2, so Resize(4) adds slots 2 and 3, linked to 3
				// and 4.
				Resize(Math.Max(1, Pool.Capacity * 2));
			}

			var res = Pool[Cursor];
			res.Pooldex = Cursor;
			OldestCursor = OlderCursor;
			OlderCursor = OldCursor;
			OldCursor = Cursor;
			Cursor = FreeSpace[Cursor];
			this.FreeSpace[res.Pooldex] = -1;
			return res;
		}

		public void Return(T item)
		{
			// A slot holding anything but -1 is already on the free list, so returning it twice
			// would corrupt the chain.
			if(FreeSpace[item.Pooldex] != -1)
			{
				throw new Exception("Double-freed memory");
			}

			FreeSpace[item.Pooldex] = Cursor;
			OldestCursor = OlderCursor;
			OlderCursor = OldCursor;
			OldCursor = Cursor;
			Cursor = item.Pooldex;
		}
	}
}
