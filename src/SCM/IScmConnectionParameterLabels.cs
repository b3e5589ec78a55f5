namespace RalneRex.Collaborator.SCM
{
	
	/**
	 * This interface describes whaqt each of the ConfigA-E parameters mean
	 */
	public interface IScmConnectionParameterLabels
	{
		/// <summary>
		/// Label A belongs with GetConfigA, and the same pairing holds from B to E.
		/// </summary>
		string getLabelA();
		string getLabelB();
		string getLabelC();
		string getLabelD();
		string getLabelE();
	}
}
