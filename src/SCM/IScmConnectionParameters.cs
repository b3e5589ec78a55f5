using System;
using System.Collections.Generic;

namespace RalneRex.Collaborator.SCM
{
    /// <summary>
    /// Up to five opaque configuration strings. Their meaning depends on the SCM system.
    /// </summary>
    public interface IScmConnectionParameters : IComparable<IScmConnectionParameters>
    {
        /**
         * Method getConfigA.
         * Each ScmServer supports different configuration criteria.  Each ScmSystem knows which config options it supports
         * by using configA, configB, and configC to pass various item.  The exact meaning varies from one SCM System type to
         * another, , as outlined below:
         * AccuRev   configA=host, configB=port, configC=null
         * MKS       configA=host, configB=port, configC=null
         * MVDM      configA=host, configB=port, configC=ccm database path
         * CVS       configA=CVSRoot, configB=null, configC=null
         * ClearCase configA=CCRC server, configB=null, configC=null
         * SVN       configC=null, configB=repo url, configC=display version
         * @return config A
         */
        string GetConfigA();

        /**
         * Method getConfigB.
         * @return config B
         */
        string GetConfigB();

        /**
         * Method getConfigC.
         * @return config C
         */
        string GetConfigC();

        /**
         * Method getConfigD.
         * @return config D
         */
        string GetConfigD();

        /**
         * Method getConfigE.
         * @return config E
         */
        string GetConfigE();

        /**
         * Method as a collection.
         * @return collection of the 5 configA through E strings
         */
        List<string> AsList();
    }
}
