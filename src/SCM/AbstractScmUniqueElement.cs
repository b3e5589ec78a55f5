/*
 * Gives every new instance an id from a shared static counter starting at 1.
 */
namespace RalneRex.Collaborator.SCM
{
	public class AbstractScmUniqueElement
	{
		public AbstractScmUniqueElement()
		{
			_uniqueId = UNIQUE_ELEMENT_ID++;
		}

		public int UniqueId
		{
			get { return _uniqueId; }
		}


		protected static int UNIQUE_ELEMENT_ID = 1;
		private int _uniqueId;
	}
}
