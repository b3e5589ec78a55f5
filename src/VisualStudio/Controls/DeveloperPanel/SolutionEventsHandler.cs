/*
 * Shell solution-event sink that rebuilds the solution file list and the developer panel's
 * solution items after a solution opens or closes, or after a project loads or opens. Every
 * callback returns 0, which is S_OK. The before and query callbacks do nothing and leave pfCancel
 * untouched, so they never block a close or unload.
 */
using EnvDTE;
using RalneRex.Collaborator.VisualStudio;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel
{
    class SolutionEventsHandler : IVsSolutionEvents
    {
        internal SolutionEventsHandler()
        {
        }

        /// <summary>
        /// The solution file list is rebuilt first, and only then does the developer panel update
        /// its solution items.
        /// </summary>
        private void UpdateSolutionManager()
        {
            SolutionFilesManager.Instance.Update(); 
            DeveloperPanelViewModel.Instance.UpdateSolutionItems();
        }

        /// <summary>
        /// Runs after the solution is gone, so the rebuilt list reflects the closed state.
        /// </summary>
        public int OnAfterCloseSolution(object pUnkReserved)
        {
            UpdateSolutionManager();
            return 0;
        }

        public int OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
        {
            UpdateSolutionManager();
            return 0;
        }

        public int OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
        {
            UpdateSolutionManager();
            return 0;
        }

        public int OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
        {
            UpdateSolutionManager();
            return 0;
        }

        public int OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
        {
            return 0;
        }

        public int OnBeforeCloseSolution(object pUnkReserved)
        {
            return 0;
        }

        public int OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
        {
            return 0;
        }

        public int OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
        {
            return 0;
        }

        public int OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
        {
            return 0;
        }

        public int OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
        {
            return 0;
        }
    }
}
