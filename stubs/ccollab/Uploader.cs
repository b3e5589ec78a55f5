// Stand-in for the command-line client's upload: a changeset read from the SCM is sent to the
// review server as one changelist through the client library's addFiles request and zip.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.ReviewService;
using Action = RalneRex.Collaborator.Api.Json.Review.Action;

namespace RalneRex.Collaborator.CommandLine
{
    /// <summary>
    /// One file of a changeset: its content after the change (null when deleted) and before it
    /// (null when added).
    /// </summary>
    internal sealed class FileChange
    {
        public Action Action { get; set; }
        public string LocalPath { get; set; }
        public string ScmPath { get; set; }
        public string VersionName { get; set; }
        public byte[] Content { get; set; }
        public string BaseVersionName { get; set; }
        public byte[] BaseContent { get; set; }
    }

    /// <summary>
    /// A commit, or the local changes of a working copy.
    /// </summary>
    internal sealed class Changeset
    {
        public ScmToken ScmToken { get; set; }
        public CommitInfo CommitInfo { get; set; }
        public Source Source { get; set; }
        public List<FileChange> Files { get; } = new List<FileChange>();
    }

    internal static class Uploader
    {
        /// <summary>
        /// Attaches the changeset to the review; "new" makes a review from the server's default
        /// template first, titled by the first line of the changeset's comment.
        /// </summary>
        public static void Upload(string review, Changeset changeset)
        {
            var reviewService = Server.Instance.ReviewService;
            int reviewId;
            if (review == "new")
            {
                var template = reviewService.GetDefaultTemplate(reviewService.GetAvailableTemplates());
                if (template == null)
                {
                    throw new CommandLineException("The server has no active review template.");
                }
                reviewId = reviewService.CreateReview(changeset.CommitInfo.comment.Split('\n')[0].Trim(), template.id);
                if (reviewId == 0)
                {
                    throw new CommandLineException("Unable to create a review.");
                }
                Console.WriteLine("Created review {0}.", reviewId);
            }
            else if (!int.TryParse(review, out reviewId))
            {
                throw new CommandLineException(string.Format("'{0}' is neither a review id nor 'new'.", review));
            }

            string zipPath = Path.Combine(Path.GetTempPath(), "ccollab-" + Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                var changelist = new ChangelistDescriptor
                {
                    scmToken = changeset.ScmToken,
                    scmConnectionParameters = new List<string>(),
                    zipName = Path.GetFileName(zipPath),
                    commitInfo = changeset.CommitInfo,
                    versions = new List<VersionDescriptor>()
                };
                var packed = new HashSet<string>();
                using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
                {
                    foreach (var file in changeset.Files)
                    {
                        var version = new VersionDescriptor
                        {
                            action = file.Action,
                            source = changeset.Source,
                            localPath = file.LocalPath,
                            scmPath = file.ScmPath,
                            scmVersionName = file.VersionName,
                            md5 = Pack(zip, packed, file.Content)
                        };
                        if (file.BaseContent != null)
                        {
                            version.baseVersion = new PreviousVersionDescriptor
                            {
                                source = Source.scm,
                                localPath = file.LocalPath,
                                scmPath = file.ScmPath,
                                scmVersionName = file.BaseVersionName,
                                md5 = Pack(zip, packed, file.BaseContent)
                            };
                        }
                        changelist.versions.Add(version);
                    }
                }
                var request = new addFiles { reviewId = reviewId, changelists = new List<ChangelistDescriptor> { changelist } };
                addFilesResult result = Server.Instance.CommandExecutor.PostMultipartRequest(request, zipPath, null).Result;
                Console.WriteLine("Attached {0} file(s) to review {1}.", result.Count, reviewId);
            }
            finally
            {
                File.Delete(zipPath);
            }
        }

        /// <summary>
        /// Adds the content to the zip under its MD5 unless it is there; a deleted file has no
        /// content and gets the MD5 of an empty one.
        /// </summary>
        private static string Pack(ZipArchive zip, HashSet<string> packed, byte[] content)
        {
            string md5;
            using (var hash = MD5.Create())
            {
                md5 = BitConverter.ToString(hash.ComputeHash(content ?? new byte[0])).Replace("-", string.Empty).ToLowerInvariant();
            }
            if (content != null && packed.Add(md5))
            {
                using (var stream = zip.CreateEntry(md5).Open())
                {
                    stream.Write(content, 0, content.Length);
                }
            }
            return md5;
        }
    }
}
