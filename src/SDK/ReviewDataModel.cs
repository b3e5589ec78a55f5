/*
 * Caches one review's summary and info, fetched from the server's review service. On the UI thread
 * a property returns its cached copy when one exists. A read from any other thread, such as a
 * background update, fetches again and replaces the cache, so background polling keeps the cache
 * current. Participants, phase, author role and the current user's role and state are derived from
 * the summary each time they are read. Invalidate clears both caches and the service's cache, then
 * forces an update.
 */
using System.Collections.Generic;
using System.Linq;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Adapters.Interfaces;
using Json = RalneRex.Collaborator.Api.Json;
using System.Runtime.CompilerServices;

namespace RalneRex.Collaborator.SDK
{
    /// <summary>
    /// A class for caching data from the API between the Windows
    /// </summary>
    public class ReviewDataModel : BaseDataModel
    {        
        /// <summary>
        /// 0 means no review; ReviewSummary and ReviewInfo then return null.
        /// </summary>
        private int _reviewId = 0;
        private IReviewService _reviewService;
        private Json.Review.ReviewSummary _reviewSummary;
        private Json.Review.ReviewInfo _reviewInfo;
        #region Constructors and Destructor
        public ReviewDataModel(int reviewId)
        {
            _reviewId = reviewId;
            _reviewService = Server.ReviewService;
            // Constructing any review model marks the shared server as connected.
            Server.Connected = true;
        }

        public override void Invalidate()
        {
            _reviewSummary = null;
            _reviewInfo = null;
            // Also clears the review service's own cached data before the forced update.
            _reviewService.InvalidateCachedData();
            base.Invalidate();
        }

        #endregion

        public int ReviewId
        {
            get
            {
                return _reviewId;
            }
        }

        public Json.Review.ReviewSummary ReviewSummary
        {
            get 
            {
                if (_reviewId == 0)
                {
                    return null;
                }
                // Off the UI thread the summary is always fetched again, even when cached; on the
                // UI thread it is fetched only when the cache is empty.
                if ((!IsMainThread) || (_reviewSummary == null))
                {
                    _reviewSummary = GetReviewSummary(_reviewId, true);
                }
                return _reviewSummary;
            }                
        }

        public List<Json.Review.ReviewParticipant> ReviewParticipants
        {
            get
            {
                List<Json.Review.ReviewParticipant> reviewParticipants = null;
                // Each ReviewSummary read off the UI thread fetches anew, so there this getter can
                // fetch twice.
                if ((_reviewId != 0) && (ReviewSummary != null))
                {
                    reviewParticipants = ReviewSummary.reviewParticipants;
                }
                // Never returns null: a missing review, summary or participant list yields an
                // empty list.
                if (reviewParticipants == null)
                {
                    reviewParticipants = new List<Json.Review.ReviewParticipant>();
                }
                return reviewParticipants;
            }
        }

        public Json.Review.ReviewInfo ReviewInfo
        {
            get
            {
                if (_reviewId == 0)
                {
                    return null;
                }
                if ((!IsMainThread) || (_reviewInfo == null))
                {
                    _reviewInfo = GetReviewInfo(_reviewId);
                }
                return _reviewInfo;
            }
        }

        public Json.Review.ReviewPhase ReviewPhase
        {
            get
            {
                if (ReviewSummary != null)
                {
                    return ReviewSummary.reviewMovingOn.phase;
                }
                // Used as the phase when there is no summary.
                return Json.Review.ReviewPhase.PHASE_ACTIVE;
            }
        }

        public bool IsAuthor
        {
            get
            {
                if (ReviewSummary != null)
                {
                    return ReviewSummary.reviewMovingOn.authorRole;
                }
                else
                {
                    return false;
                }
            }
        }

        public Json.Review.Role? UserRole
        {
            get
            {
                // Matches the participant whose user id equals the logged-in session's user id;
                // the result is null when that user is not a participant.
                var reviewParticipant = ReviewParticipants.Find(
                    rp => (rp.user.id == SessionInfo.UserId));
                if (reviewParticipant != null)
                {
                    return ApiUtils.GetRole(reviewParticipant.role.systemName);
                }
                return null;
            }
        }

        public Json.Client.AssignmentState? UserState
        {
            get
            {
                var reviewParticipant = ReviewParticipants.Find(
                    rp => (rp.user.id == SessionInfo.UserId));
                if (reviewParticipant != null)
                {
                    return ApiUtils.GetAssignmentState(reviewParticipant.assignmentState);
                }
                return null;
            }
        }

        public Json.Review.ReviewSummary GetReviewSummary(int reviewId, bool active)
        {
            return _reviewService.GetReviewSummary(reviewId, active);
        }

        public Json.Review.ReviewInfo GetReviewInfo(int reviewId)
        {
            return _reviewService.GetReviewInfo(reviewId);
        }

    }
}
