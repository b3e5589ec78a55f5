/*
 * Lets a view model sit on top of a shared data model. Assigning BaseDataModel attaches this view
 * model as a client of it and, unless the constructor flag turns this off, starts an update;
 * disposal detaches it again. The view model updates only when the base conditions hold and the
 * data model exists and is not disposed, and every such check reports its outcome through
 * DoOnConnectionChanged. ReviewBaseViewModel narrows the data model to ReviewDataModel and sends
 * review edits to the server's review service.
 */
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Adapters.Interfaces;
using Json = RalneRex.Collaborator.Api.Json;

namespace RalneRex.Collaborator.SDK
{
  /// <summary>
  /// common base class for all view models
  /// </summary>
    public abstract class BaseViewModel : BaseDataModel, IBaseViewModel
    {
        #region fields
        private IBaseDataModel _baseDataModel;
        private bool _performUpdateOnSetDataModel;
        #endregion

        #region constructors and destructor
        public BaseViewModel(bool performUpdateOnSetDataModel)
        {
            _performUpdateOnSetDataModel = performUpdateOnSetDataModel;
        }

        /// <summary>
        /// The parameterless constructor updates as soon as a data model is assigned.
        /// </summary>
        public BaseViewModel() : this (true)
        {            
        }       

        /// <summary>
        /// Invalidates the shared data model first, then stops this model's timer and starts its
        /// own update.
        /// </summary>
        public override void Invalidate()
        {
            if (BaseDataModel != null)
            {
                BaseDataModel.Invalidate();
            }
            base.Invalidate();
        }

        protected override void DoDispose()
        {
            if (_baseDataModel != null)
            {
                // Detaching lets the shared model stop polling once no view model uses it.
                _baseDataModel.DetachClient();
                _baseDataModel = null;
            }
            base.DoDispose();
        }
        #endregion

        #region internal functionality
        protected virtual void DoOnConnectionChanged(bool isConnected)
        {
        }

        protected override bool CanBeginUpdate()
        {
            bool canBeginUpdate = base.CanBeginUpdate();
            if (canBeginUpdate)
            {
                if ((BaseDataModel == null) || BaseDataModel.IsDisposed)
                {
                    canBeginUpdate = false;
                }                
            }
            // Called on every check, not only when the result changes, and from the background
            // worker thread, because BeginUpdate runs inside DoWork.
            DoOnConnectionChanged(canBeginUpdate);
            return canBeginUpdate;
        }     
        #endregion
        #region public properties

        public IBaseDataModel BaseDataModel
        {
            get
            {
                return _baseDataModel;
            }
            set
            {
                if (_baseDataModel != null)
                {
                    // Set-once: any assignment after the first is ignored, so the model is
                    // attached and updated only once.
                    return; // Trying to change base data model for already created object
                }
                _baseDataModel = value;
                _baseDataModel.AttachClient();
                if (_performUpdateOnSetDataModel)
                {
                    PerformUpdate();
                }
            }
        }

        public object LockedObject
        {
            get; set;
        }

        #endregion
    }

    public class ReviewBaseViewModel : BaseViewModel
    {
        public ReviewBaseViewModel(bool performUpdateOnSetDataModel)
            : base(performUpdateOnSetDataModel)
        {
        }

        public virtual ReviewDataModel DataModel
        {
            get
            {
                return BaseDataModel as ReviewDataModel;
            }
            set
            {
                BaseDataModel = value;
            }
        }

        protected Json.ReviewService.editReview CreateEditReviewRequest()
        {            
            // Returns an empty request for callers to fill in before they pass it to
            // EditReviewData.
            return new Json.ReviewService.editReview();
        }

        protected bool EditReviewData(Json.ReviewService.editReview editReviewRequest, out string errorMessage)
        {
            var reviewService = Server.ReviewService;

            bool result = reviewService.EditReview(DataModel.ReviewId, editReviewRequest);
            // On failure the message is the service's LastError; on success it is an empty string.
            errorMessage = result ? string.Empty : reviewService.LastError;
            return result;
        }
    }
}
