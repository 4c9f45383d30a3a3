#region

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

#endregion

namespace MelnoLia.Forms;

/// <summary>
///     ObservableCollection used to fire item change property
/// </summary>
/// <typeparam name="T"></typeparam>
public class TrulyObservableCollection<T> : ObservableCollection<T> where T : class, INotifyPropertyChanged
{
	#region event handler

	public event EventHandler<ItemChangedEventArgs> ItemChanged;

	#endregion

	#region private method

	/// <summary>
	///     handle change in item properties
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void onItemPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Skips building event args when no handler is attached.
		if (ItemChanged != null)
		{
			// Sender is cast with "as", so a sender not of type T yields a null Item.
			var itemChangedEventArgs = new ItemChangedEventArgs(this, sender as T, e.PropertyName);
			ItemChanged(this, itemChangedEventArgs);
		}
	}

	#endregion

	#region Collection Change Overridden Methods

	protected override void ClearItems()
	{
		// Unhook every item before clearing, otherwise cleared items would keep the collection
		// alive and still raise ItemChanged.
		foreach (T item in Items)
		{
			item.PropertyChanged -= onItemPropertyChanged;
		}
		base.ClearItems();
	}
	protected override void SetItem(int index, T item)
	{
		// The replaced item is unhooked before the swap and the new item at the same index is
		// hooked after it.
		Items[index].PropertyChanged -= onItemPropertyChanged;
		base.SetItem(index, item);
		Items[index].PropertyChanged += onItemPropertyChanged;
	}

	protected override void RemoveItem(int index)
	{
		Items[index].PropertyChanged -= onItemPropertyChanged;
		base.RemoveItem(index);
	}

	protected override void InsertItem(int index, T item)
	{
		// Hooked after insertion, so a duplicate reference is subscribed once per insert.
		base.InsertItem(index, item);
		item.PropertyChanged += onItemPropertyChanged;
	}

	#endregion

	#region inner class

	/// <summary>
	///     class to bundle item changed event args
	/// </summary>
	public class ItemChangedEventArgs : EventArgs
	{
		/// <summary>
		///     initialize item changed event
		/// </summary>
		/// <param name="collection"> collection having the item </param>
		/// <param name="changedItem"> changed item </param>
		/// <param name="propertyName"> changed proerty </param>
		public ItemChangedEventArgs(TrulyObservableCollection<T> collection, T changedItem, string propertyName)
		{
			Item = changedItem;
			PropertyName = propertyName;
			Collection = collection;
		}

		/// <summary>
		///     Truly observable collection
		/// </summary>
		public TrulyObservableCollection<T> Collection { get; private set; }

		/// <summary>
		///     Changed item
		/// </summary>
		public T Item { get; private set; }

		/// <summary>
		///     Changed item property
		/// </summary>
		public string PropertyName { get; private set; }

		/// <summary>
		///     item index of collection
		/// </summary>
		public int Index
		{
			// Computed on each read; returns -1 once the item has left the collection and finds
			// only the first occurrence of a duplicate.
			get { return Collection.IndexOf(Item); }
		}
	}

	#endregion
}
