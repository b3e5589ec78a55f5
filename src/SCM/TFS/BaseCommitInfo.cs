using System;

namespace RalneRex.Collaborator.SCM.TFS
{
   /// <summary>
   /// Holds the fields common to changesets and shelvesets; the identifier is fixed at construction
   /// and the rest is set by subclasses.
   /// </summary>
   public class BaseCommitInfo : AbstractScmUniqueElement
   {
      /// <summary>
      /// Changeset identifier.
      /// </summary>
      private string _id;

      /// <summary>
      /// Changeset name.
      /// </summary>
      private string _name;

      /// <summary>
      /// Changeset author.
      /// </summary>
      private string _author;

      /// <summary>
      /// Changeset date.
      /// </summary>
      private DateTime _date;

      /// <summary>
      /// Changeset comment.
      /// </summary>
      private string _comment;

      /// <summary>
      /// Initializes a new instance of the <see cref="BaseCommitInfo"/> class.
      /// </summary>
      /// <param name="commitId">Revision identifier.</param>
      public BaseCommitInfo(string commitId)
      {
         _id = commitId;
      }

      /// <summary>
      /// Gets changeset identifier.
      /// </summary>
      public string Id 
      {
         get { return _id; }
      }

      /// <summary>
      /// Gets changeset name.
      /// </summary>
      public string Name 
      {
         get { return _name; }
         protected set { _name = value; }
      }

      /// <summary>
      /// Gets changeset displayable name. This is just a concatenation of name and identifier.
      /// </summary>
      public string DisplayName 
      {
         // For example, name "Fix" and id "42" give "Fix 42". The setter writes the name only, not
         // the identifier.
         get { return _name + " " + _id; }
         protected set { _name = value; }
      }

      /// <summary>
      /// Gets changeset authur name property value.
      /// </summary>
      public string Author
      {
         get { return _author; }
         protected set { _author = value; }
      }

      /// <summary>
      /// Gets changeset date property value.
      /// </summary>
      public DateTime Date
      {
         get { return _date; }
         protected set { _date = value; }
      }

      /// <summary>
      /// Gets changeset comment property value.
      /// </summary>
      public string Comment
      {
         get { return _comment; }
         protected set { _comment = value; }
      }
   }
}
