// Stand-in for the review server client library's command executor and download manager
// (RalneRex.Collaborator.Api): an addFiles request with its zip of contents is stored in the
// server's folder; stored contents are handed out as files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.ReviewService;

namespace RalneRex.Collaborator.Api
{
    public interface ICommandExecutor
    {
        /// <summary>
        /// Attaches the request's changelists to its review; the zip holds each content once,
        /// under its MD5. The task fails when the server refuses the request.
        /// </summary>
        Task<addFilesResult> PostMultipartRequest(addFiles request, string zipFilePath, IProgressMonitor progressMonitor);
    }

    public interface IDownloadManager
    {
        /// <summary>
        /// Where GetContent puts files; the temp folder when null or empty.
        /// </summary>
        void SetContentDirectory(string path);

        /// <summary>
        /// Returns the path of a local file with the version's content; the file does not exist
        /// when the server has no content for it.
        /// </summary>
        string GetContent(int reviewId, Json.Review.Version version);
    }

    internal sealed class CommandExecutor : ServiceBase, ICommandExecutor
    {
        public CommandExecutor(Server server) : base(server)
        {
        }

        public Task<addFilesResult> PostMultipartRequest(addFiles request, string zipFilePath, IProgressMonitor progressMonitor)
        {
            return Task.Run(() =>
            {
                addFilesResult result = null;
                if (!Do(login => result = AddFiles(login, request, zipFilePath, progressMonitor)))
                {
                    throw new InvalidOperationException(LastError);
                }
                return result;
            });
        }

        private static addFilesResult AddFiles(Server.Login login, addFiles request, string zipFilePath, IProgressMonitor progressMonitor)
        {
            var result = new addFilesResult();
            using (var zip = ZipFile.OpenRead(zipFilePath))
            using (login.Folder.Lock())
            {
                var view = new ReviewView(login.Folder, login.User, login.Folder.GetReview(request.reviewId));
                var review = view.Review;
                string whyNot = view.WhyNotAllowedToChange();
                if (whyNot != null)
                {
                    throw new ServerException(whyNot);
                }
                foreach (var descriptor in request.changelists ?? new List<ChangelistDescriptor>())
                {
                    if (progressMonitor != null && progressMonitor.HasCanceled)
                    {
                        throw new ServerException("The upload was cancelled.");
                    }
                    if (!string.Equals(descriptor.zipName, Path.GetFileName(zipFilePath), StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ServerException(string.Format("The changelist refers to {0}, but {1} was sent.", descriptor.zipName, Path.GetFileName(zipFilePath)));
                    }
                    var changelist = new ChangelistRecord
                    {
                        id = login.Folder.NextId("item"),
                        scmToken = descriptor.scmToken,
                        scmConnectionParameters = descriptor.scmConnectionParameters ?? new List<string>(),
                        commitInfo = descriptor.commitInfo,
                        postCommit = request.postCommit,
                        uploaderId = login.User.id
                    };
                    foreach (var version in descriptor.versions ?? new List<VersionDescriptor>())
                    {
                        string path = string.IsNullOrEmpty(version.scmPath) ? version.localPath : version.scmPath;
                        if (request.skipIfExists && review.Versions.Any(v => !v.isBase && v.md5 == version.md5 &&
                            string.Equals(v.path, path, StringComparison.OrdinalIgnoreCase)))
                        {
                            continue;
                        }
                        var record = new VersionRecord
                        {
                            id = login.Folder.NextId("item"),
                            path = path,
                            localPath = version.localPath,
                            scmPath = version.scmPath,
                            scmVersionName = version.scmVersionName,
                            md5 = version.md5,
                            action = version.action,
                            source = version.source
                        };
                        Store(login.Folder, zip, version.md5, version.action == Json.Review.Action.DELETE);
                        if (version.baseVersion != null)
                        {
                            var previous = version.baseVersion;
                            var baseRecord = new VersionRecord
                            {
                                id = login.Folder.NextId("item"),
                                path = path,
                                localPath = previous.localPath,
                                scmPath = previous.scmPath,
                                scmVersionName = previous.scmVersionName,
                                md5 = previous.md5,
                                action = previous.action,
                                source = previous.source,
                                isBase = true
                            };
                            Store(login.Folder, zip, previous.md5, false);
                            changelist.versions.Add(baseRecord);
                            record.baseVersionId = baseRecord.id;
                        }
                        changelist.versions.Add(record);
                        result.Add(new ChangedFileDescriptor { versionId = record.id, path = path, md5 = record.md5 });
                    }
                    if (changelist.versions.Count > 0)
                    {
                        review.changelists.Add(changelist);
                    }
                }
                ReviewService.WakeOnUpload(review);
                login.Folder.SaveReview(review);
            }
            return result;
        }

        /// <summary>
        /// Keeps the zip entry named by the MD5 after checking that it has that MD5. A deleted
        /// file may come without content.
        /// </summary>
        private static void Store(ServerFolder folder, ZipArchive zip, string md5, bool optional)
        {
            var entry = zip.GetEntry(md5 ?? string.Empty);
            if (entry == null)
            {
                if (optional || File.Exists(folder.ContentPath(md5 ?? string.Empty)))
                {
                    return;
                }
                throw new ServerException(string.Format("The upload has no content {0}.", md5));
            }
            using (var hash = MD5.Create())
            using (var stream = entry.Open())
            {
                string actual = BitConverter.ToString(hash.ComputeHash(stream)).Replace("-", string.Empty).ToLowerInvariant();
                if (!string.Equals(actual, md5, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ServerException(string.Format("The content sent as {0} has MD5 {1}.", md5, actual));
                }
            }
            using (var stream = entry.Open())
            {
                folder.StoreContent(md5.ToLowerInvariant(), stream);
            }
        }
    }

    public class DownloadManager : IDownloadManager
    {
        private readonly Server _server;
        private string _contentDirectory;

        public DownloadManager(IServer server)
        {
            _server = (Server)server;
        }

        public void SetContentDirectory(string path)
        {
            _contentDirectory = path;
        }

        public string GetContent(int reviewId, Json.Review.Version version)
        {
            var login = _server.EnsureLoggedIn();
            string root = string.IsNullOrEmpty(_contentDirectory) ? Path.Combine(Path.GetTempPath(), "RalneRex", "Collaborator") : _contentDirectory;
            string target = Path.Combine(root, reviewId.ToString(), version.id.ToString(), Path.GetFileName(version.path ?? version.md5));
            string source = login.Folder.ContentPath(version.md5);
            if (File.Exists(source))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(source, target, true);
            }
            return target;
        }

        /// <summary>
        /// Writes review-<id>.zip into the folder for each review: its summary as review.json and
        /// every version's content under its version id and file name.
        /// </summary>
        public bool CreateArchive(List<int> reviewIds, string folder, ArchiveOption option)
        {
            var log = _server.ReviewService.Log;
            try
            {
                var login = _server.EnsureLoggedIn();
                foreach (int reviewId in reviewIds)
                {
                    var view = new ReviewView(login.Folder, login.User, login.Folder.GetReview(reviewId));
                    if (!view.IsTerminal && !login.Folder.Settings.archiveInAnyPhase)
                    {
                        throw new ServerException(string.Format("Review {0} is {1}; only closed reviews are archived.", reviewId, view.Review.phase));
                    }
                    string zipPath = Path.Combine(folder, string.Format("review-{0}.zip", reviewId));
                    File.Delete(zipPath);
                    using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
                    {
                        using (var writer = new StreamWriter(zip.CreateEntry("review.json").Open()))
                        {
                            writer.Write(JsonConvert.SerializeObject(view.Summary(), Formatting.Indented));
                        }
                        foreach (var version in view.Review.Versions)
                        {
                            string content = login.Folder.ContentPath(version.md5);
                            if (File.Exists(content))
                            {
                                zip.CreateEntryFromFile(content, string.Format("{0}/{1}", version.id, Path.GetFileName(version.path)));
                            }
                        }
                    }
                    log.LogInfoMessage(string.Format("Review {0} archived in {1} ({2})", reviewId, zipPath, option));
                }
                return true;
            }
            catch (Exception e) when (e is ServerException || e is IOException || e is UnauthorizedAccessException)
            {
                Server.Report(log, e.Message);
                return false;
            }
        }
    }
}
