namespace Siemens.Welrator.Hmi.Utah.Recipe
{
	///////////////////////////////////////////////////////////////////////
	// Class KeyValueListItem
	///////////////////////////////////////////////////////////////////////
	/// <summary>
    /// KeyValueListItem
	/// Utility structure to use in the ViewTriggerEditor collection, so that we have the Id not only the DisplayText
	/// </summary>
	public class KeyValueListItem
	{
		/// <summary>
		/// The key is the id used to pick the item; the text is only what the list shows.
		/// </summary>
		private int myKey;		// will contain the 	objects valid (unique) id defined by the data manager
		private string myText;	// contains the text to be displayed

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key">The ID.</param>
        /// <param name="text">The display text.</param>
		public KeyValueListItem(int key, string text)
		{
			myKey = key;
			if (text != null)
			{
				myText = text;
			}
			else
			{
				// A null text is stored as an empty string, so ToString never returns null from
				// the constructor path. A null can still be set later through DisplayText.
				myText = "";
			}
		}

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>ID value.</value>
        public int Key
        {
            get
            {
                return myKey;
            }
            set
            {
                myKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the Display Text.
        /// </summary>
        /// <value>Display text value.</value>
        public string DisplayText
        {
            get
            {
                return myText;
            }
            set
            {
                myText = value;
            }
        }

        /// <summary>
        /// Returns the string representation of the object.
        /// </summary>
        /// <returns>String representation.</returns>
	    public override string ToString()
		{
			return myText;
		}
	}
}
