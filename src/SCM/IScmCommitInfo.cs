/*
 * Read-only commit details for a changelist or version: state, author, date, comment and atomic
 * transaction ID.
 */
using System;

namespace RalneRex.Collaborator.SCM
{
	
	public interface IScmCommitInfo
	{
        State getState();
        
        string getAuthor();
        
        DateTime getDate();
        
        string getComment();

        string getAtomicTransactionId();
	}
}
