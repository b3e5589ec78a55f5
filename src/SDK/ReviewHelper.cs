/*
 * Static helpers that reach review data through the Visual Studio review summary window manager
 * service and turn server defect data into table rows. CreateDefectItem combines a defect summary
 * with the matching defect log entry from the review's summary to fill in location, origin and
 * file, then adds date, state, state icon and custom fields. Other helpers read review names and
 * ids out of action item text, build custom field collections from the review template, and map
 * defect states to icon paths.
 */
using System;
using System.Collections.ObjectModel;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.User;
using RalneRex.Collaborator.VisualStudio.Utils;
using RalneRex.Collaborator.Api.Json.SystemAdmin;
using Microsoft.VisualStudio.Shell;
using Client = RalneRex.Collaborator.Api.Json.Client;

namespace RalneRex.Collaborator.SDK
{
    class ReviewHelper
    {
        #region public functions
        public static void OpenReviewEditor(int reviewId)
        {
            // Looks up the window manager as a global Visual Studio service on each call.
            var reviewSummaryWindowManager = Package.GetGlobalService(typeof(SReviewSummaryWindowManager)) as IReviewSummaryWindowManager;
            reviewSummaryWindowManager.OpenReviewEditor(reviewId);
        }

        public static ReviewDataModel GetReviewDataModel(int reviewId)
        {
            var reviewSummaryWindowManager = Package.GetGlobalService(typeof(SReviewSummaryWindowManager)) as IReviewSummaryWindowManager;
            return reviewSummaryWindowManager.GetReviewDataModel(reviewId);
        }

        public static DefectLogEntry GetDefectLogEntry(int reviewId, int defectId)
        {
            var reviewDataModel = GetReviewDataModel(reviewId);
            // Returns the first log entry for the defect, or null when none matches; reading
            // ReviewSummary may fetch from the server.
            return reviewDataModel.ReviewSummary.defectLogEntrys.Find(le => le.defectSummary.defectId == defectId);
        }

        static string GetShortDataString(DefectSummary defectSummary)
        {
            try
            {
                // DateTime.Parse uses the current culture; any failure returns the resource error
                // text instead of throwing.
                var creationDate = DateTime.Parse(defectSummary.creationDate);
                return creationDate.ToShortDateString();
            }
            catch (Exception)
            {
                return Resources.c_error_IncorrectDataFormat;
            }            
        }

        public static DefectTableItem CreateDefectItem(IDefectsViewModel viewModel, int reviewId, DefectSummary defectSummary)
        {
            var defectLogEntry = GetDefectLogEntry(reviewId, defectSummary.defectId);
            // 0 stands for no file location, in which case OpenInEditor does nothing.
            var fileId = (defectLogEntry != null) ? defectLogEntry.fileVersionId : 0;
            var defectTableItem = new DefectTableItem(viewModel, reviewId, fileId);
            if (defectLogEntry != null)
            {
                var locator = defectLogEntry.locator;
                defectTableItem.LineIndex = locator.lineNumber;
                // Location and origin are formatted from different locators against the same file
                // path.
                defectTableItem.Location = ApiUtils.GetLocationDisplayString(defectLogEntry.locator, defectLogEntry.filePath);
                defectTableItem.Origin = ApiUtils.GetLocationDisplayString(defectLogEntry.originLocator, defectLogEntry.filePath);
            }
            defectTableItem.Author = defectSummary.creator.fullName;
            defectTableItem.Date = GetShortDataString(defectSummary);
            defectTableItem.ExternalId = defectSummary.externalName;
            defectTableItem.Id = defectSummary.defectId;
            defectTableItem.State = ApiUtils.GetDefectState(defectSummary.state);
            defectTableItem.Text = defectSummary.text;
            defectTableItem.StateImage = GetDefectStateImage(defectSummary.state);
            defectTableItem.CustomFields = GetDefectCustomFields(reviewId, defectSummary);
            if (defectTableItem.State == Client.DefectState.DEFECT_STATE_REJECTED)
            {
                // Rejected defects show their external name next to the id, so id 7 with external
                // name "X" gives "7 (X)"; other states show the id alone.
                defectTableItem.IdToDisplay = string.Format("{0} ({1})", defectSummary.defectId, defectSummary.externalName);
            }
            else
            {
                defectTableItem.IdToDisplay = defectSummary.defectId.ToString();
            }
            return defectTableItem;
        }
        #endregion
        #region private functions
     

        public static string GetReviewName(ActionItem actionItem)
        {
            var actionText = actionItem.text;
            // Skips the first colon and the character after it; if the first colon is at index 4,
            // the name starts at index 6.
            return actionText.Substring(actionText.IndexOf(':') + 2);
        }

        public static int GetReviewId(ActionItem actionItem)
        {
            var actionText = actionItem.text;
            // Starts reading ten characters past the first colon and stops at the next colon; a
            // first colon at index 6 starts the read at index 16. Substring throws
            // ArgumentOutOfRangeException if no colon follows, and Convert.ToInt32 throws
            // FormatException if the part is not a number.
            var reviewId = actionText.Substring(actionText.IndexOf(':') + 10);
            reviewId = reviewId.Substring(0, reviewId.IndexOf(':'));
            return Convert.ToInt32(reviewId);
        }
        #endregion
        //Methods for working with custom fields
        #region
        public static ObservableCollection<CustomFieldDescription> GetDefectCustomFields(int reviewId)
        {
            var reviewTemplate = GetReviewDataModel(reviewId).ReviewSummary.generalInfo.reviewTemplate;
            var customFields = new ObservableCollection<CustomFieldDescription>();

            foreach (CustomFieldSettings customField in reviewTemplate.defectCustomFields)
            {                
                // One entry per template field, with null values and null user.
                var currentCustomField = new CustomFieldDescription(customField, null, null);
                customFields.Add(currentCustomField);
            }
            
            return customFields;            
        }

        public static ObservableCollectionEx<CustomFieldDescription> GetDefectCustomFields(int reviewId, DefectSummary defectSummary)
        {
            var reviewTemplate = GetReviewDataModel(reviewId).ReviewSummary.generalInfo.reviewTemplate;
            var customFields = new ObservableCollectionEx<CustomFieldDescription>();

            // Returns an empty collection when the defect summary or the template is null.
            if (defectSummary != null && reviewTemplate != null)
            {
                foreach (CustomFieldSettings customField in reviewTemplate.defectCustomFields)
                {
                    // Matches values to template fields by title; fields the defect has no value
                    // for are left out.
                    CustomFieldSettingsTarget customFieldValue =
                        defectSummary.customFieldValue.Find(cfv => cfv.customFieldTitle == customField.title);
                    if (customFieldValue != null)
                    {
                        // The defect creator's login becomes the field's user.
                        var currentCustomField = new CustomFieldDescription(customField,
                            customFieldValue.customFieldValue, defectSummary.creator.login);
                        customFields.Add(currentCustomField);
                    }
                }
            }

            return customFields;  
        }
        #endregion


        public static string GetDefectStateImage(string defectStateString)
        {
            // WPF pack URI into this extension's defect icon resources.
            var pathPrefix = "pack://application:,,,/CollaboratorVSExtension;component/Resources/Defects/";

            switch (ApiUtils.GetDefectState(defectStateString))
            {
                case Client.DefectState.DEFECT_STATE_REJECTED:
                    {
                        return pathPrefix + "icon_bug_blue_16px.png";
                    }
                case Client.DefectState.DEFECT_STATE_FIXED:
                    {
                        return pathPrefix + "icon_bug_green_16px.png";
                    }
                case Client.DefectState.DEFECT_STATE_OPEN:
                    {
                        return pathPrefix + "icon_bug_red_16px.png";
                    }
            }

            // States without an icon get an empty path.
            return string.Empty;
        }
    }
}
