using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Log;
using System;
using System.Web;
using System.Windows.Forms;

namespace RalneRex.Collaborator.SCM.RTC
{
   public static class RtcUtils
   {

      private const string RTC_BROWSER_WINDOW_TOOL_PANE_CLASS_NAME = "com.ibm.team.process.ui.web.WebUIToolWindow";
      private const string RTC_BROWSER_WINDOW_TOOL_PANE_WINDOW_PROPERTY_NAME = "Window";
      private const string REVIEW_ID_URL_PARAMETER_NAME = "reviewId";

      /// <summary>
      /// Hooks the navigation of the web view inside a matching tool window so that review links
      /// can open in the IDE.
      /// </summary>
      public static void WindowEvents_WindowActivated(EnvDTE.Window GotFocus, EnvDTE.Window LostFocus)
      {
         try
         {
            // If the window is not a tool window then return
            if (GotFocus.Type != EnvDTE.vsWindowType.vsWindowTypeToolWindow)
            {
               return;
            }

            // Try to get the IVsUIShell service from the Package object 
            IVsUIShell vsShell = Package.GetGlobalService(typeof(SVsUIShell)) as IVsUIShell;

            // try to get the IVsWindowFrame startPage from the tool window object id.
            Guid guid = Guid.Parse(GotFocus.ObjectKind);
            IVsWindowFrame vsWindowFrame;
            int result = vsShell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fFindFirst, ref guid, out vsWindowFrame);

            // If the window frame is not found then return
            if (result != VSConstants.S_OK || vsWindowFrame == null)
            {
               return;
            }

            // Get the value of the window frame's DocView property
            object o;
            result = vsWindowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out o);

            // If the tool value is not found then return
            if (result != VSConstants.S_OK || o == null)
            {
               return;
            }

            // Reference the type of the tool value
            Type t = o.GetType();

            // If the type doesn't have the expected class name then return
            if (!t.FullName.Equals(RTC_BROWSER_WINDOW_TOOL_PANE_CLASS_NAME))
            {
               return;
            }

            // Get the Window property of the RTC web view tool window. Its first child control should be a WebBrowser control.
            System.Windows.Forms.UserControl control = t.GetProperty(RTC_BROWSER_WINDOW_TOOL_PANE_WINDOW_PROPERTY_NAME).GetValue(o) as System.Windows.Forms.UserControl;
            if (control.Controls.Count == 0)
            {
               return;
            }
            WebBrowser browser = control.Controls[0] as WebBrowser;
            // Removed first, so the handler is attached once however often the window is activated.
            browser.Navigating -= new WebBrowserNavigatingEventHandler(RTC_Browser_Navigating);
            browser.Navigating += new WebBrowserNavigatingEventHandler(RTC_Browser_Navigating);
         }
         catch (Exception)
         {
            // ignore all exceptions
         }
      }

      private static void RTC_Browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
      {
         try
         {
            Uri urlToBeNavigated = e.Url;
            Uri baseURL = new Uri(Server.Instance.SessionInfo.ServerURL);
            // Only URLs under the review server's base URL are handled; all other navigation goes
            // ahead unchanged.
            if (baseURL.IsBaseOf(urlToBeNavigated))
            {
               var ql = HttpUtility.ParseQueryString(urlToBeNavigated.Query);
               // Convert.ToInt32 gives 0 when the parameter is missing and throws when it is not
               // numeric; a throw is swallowed below.
               int reviewId = Convert.ToInt32(ql.Get(REVIEW_ID_URL_PARAMETER_NAME));

               // The frame that gets closed is the window active at navigation time, found again
               // by its object kind.
               EnvDTE.Window window = (Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE).ActiveWindow;
               if (window.Type != EnvDTE.vsWindowType.vsWindowTypeToolWindow)
               {
                  return;
               }

               // Try to get the IVsUIShell service from the Package object 
               IVsUIShell vsShell = Package.GetGlobalService(typeof(SVsUIShell)) as IVsUIShell;

               // try to get the IVsWindowFrame startPage from the tool window object id.
               Guid guid = Guid.Parse(window.ObjectKind);
               IVsWindowFrame vsWindowFrame;
               int result = vsShell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fFindFirst, ref guid, out vsWindowFrame);

               // If the window frame is not found then return
               if (result != VSConstants.S_OK || vsWindowFrame == null)
               {
                  return;
               }

               //Close the current (RTC) window
               vsWindowFrame.CloseFrame(0x10100);

               // Open the Collaborator editor
               CollaboratorPackage.Instance.OpenReviewEditor(reviewId);
            }
         }
         catch (Exception)
         {
            // ignore all exceptions
         }
      }
   }
}
