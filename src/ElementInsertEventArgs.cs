/*
 * Carries one string for an element-insert notification, fixed at construction and exposed
 * read-only.
 */
namespace Zalnomex.Decipher.GUI
{
	public class ElementInsertEventArgs
	{
		#region " Constructor "

		public ElementInsertEventArgs(string elementValue)
		{
			_ElementValue = elementValue;
		}
		#endregion 

		#region " Attributes "

		private string _ElementValue = string.Empty;
		#endregion 

		#region " Properties "

		public string ElementValue
		{
			get
			{
				return _ElementValue;
			}
		}
		#endregion 
	}
}
