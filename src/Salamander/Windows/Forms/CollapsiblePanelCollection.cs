using System;
using System.Windows.Forms;

namespace Salamander.Windows.Forms
{
	/// <summary>
	/// Typed wrapper over CollectionBase. List is untyped, so panels are stored as object and cast
	/// back to CollapsiblePanel when read.
	/// </summary>
	public class CollapsiblePanelCollection : System.Collections.CollectionBase {
		public CollapsiblePanelCollection(){
		}
		#region Methods
		/// <summary>
		/// Add's a new CollapsiblePanel to the CollapsiblePanelCollection
		/// </summary>
		/// <param name="panel">A CollapsiblePanel Object</param>
		public void Add(CollapsiblePanel panel)
		{
			List.Add(panel);
		}

		/// <summary>
		/// Remove's a CollapsiblePanel from the CollapsiblePanelCollection
		/// </summary>
		/// <param name="index">The index of the item to remove</param>
		/// <exception cref="IndexOutOfRangeException">Thrown if the supplied index does not exist</exception>
		public void Remove(int index)
		{
			// Valid indices run from 0 to Count - 1. On an empty collection Count - 1 is -1, so
			// every index is rejected, and Remove throws the same exception type as Item.
			if (index > Count - 1 || index < 0)
			{
				throw new IndexOutOfRangeException("The supplied index is out of range");
			}
			else
			{
				List.RemoveAt(index);
			}
		}

		/// <summary>
		/// Retreives a given CollapsiblePanel from the CollapsiblePanelCollection
		/// </summary>
		/// <param name="index">The index of the item to obtain</param>
		/// <returns>A CollapsiblePanel at the specified index</returns>
		/// <exception cref="IndexOutOfRangeException">Thrown if the supplied index does not exist</exception>
		public CollapsiblePanel Item(int index)
		{
			//The Index has to be >= 0 and <= to the last index in the collection
			if (index > Count - 1 || index < 0) 
			{
				//Thrown an exception if the index is not within range
				throw new IndexOutOfRangeException("The supplied index is out of range");
			}
			else 
			{
				// The cast throws InvalidCastException if the stored object is not a
				// CollapsiblePanel.
				return (CollapsiblePanel)List[index];
			}
		}

		/// <summary>
		/// Inserts a CollapsiblePanel into the CollapsiblePanelCollection at the specified index
		/// </summary>
		/// <param name="index">The index where the CollapisblePanel is to go</param>
		/// <param name="panel">The CollapsiblePanel object to insert</param>
		public void Insert(int index, CollapsiblePanel panel)
		{
			// No range check here. An index equal to Count appends, and any index outside 0..Count
			// is left to List.Insert to reject.
			List.Insert(index,panel);
		}
		
		/// <summary>
		/// Copies this CollapsiblePanelCollection object to an array
		/// </summary>
		/// <param name="array">The target array</param>
		/// <param name="index">The index in the array where copying begins</param>
		public void CopyTo(Array array, int index)
		{
			List.CopyTo(array,index);
		}

		/// <summary>
		/// Returns the index of a given CollapsiblePanel in the CollapsiblePanelCollection
		/// </summary>
		/// <param name="panel">The CollapsiblePanel object to search for</param>
		/// <returns>An Integer representing the position within the CollapsiblePanelCollection</returns>
		public int IndexOf(CollapsiblePanel panel)
		{
			// Returns -1 when the panel is not in the collection.
			return List.IndexOf(panel);
		}
		#endregion

	}
}
