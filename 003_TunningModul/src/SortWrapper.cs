/*
 * Pairs a list item with a column index so items can be sorted by that column's text; SortComparer
 * compares the texts with String.Compare and negates the result for descending order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace TunningModul
{
	/// <summary>
	/// Элемент списка для сортировки по тексту одной колонки
	/// </summary>
	public class SortWrapper
	{
		public ListViewItem sortItem;
		public int sortColumn;

		public SortWrapper(ListViewItem item, int column)
		{
			this.sortItem = item;
			this.sortColumn = column;
		}

		public string Text
		{
			get { return this.sortItem.SubItems[this.sortColumn].Text; }
		}

		public class SortComparer : IComparer
		{
			private bool ascending;

			public SortComparer(bool ascending)
			{
				this.ascending = ascending;
			}

			public int Compare(object x, object y)
			{
				// Both arguments must be SortWrapper; anything else throws InvalidCastException.
				int result = String.Compare(((SortWrapper)x).Text, ((SortWrapper)y).Text);
				return this.ascending ? result : -result;
			}
		}
	}
}
