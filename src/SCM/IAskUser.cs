namespace RalneRex.Collaborator.SCM
{
	/// <summary>
	/// Used by SCM code to ask for credentials when it needs them.
	/// </summary>
	public interface IAskUser
	{
        /**
         * Asks the user for a password (with a prompt message). If a password was 
         * entered the method returns <tt>true</tt> and sets the password parameter.
         * If the user cancels <tt>false</tt> is returned.
         * 
         * @param prompt
         * @param password
         * @return <tt>false</tt> if user chooses cancel
         */
        bool AskPassword(string prompt, out string password);
	}
}
